/*
 * Manages the satellite servers listed under the main sync server held by the view model's
 * MainServer. Selecting a satellite reads its config file, subscribes to each config item's
 * changes and shows an editor, and those changes then trigger a background save to file. The row
 * buttons delete or stop a satellite after the user confirms, or restart, sync or restore it.
 * Restart, stop and sync make a SignalR hub call to the main server, and the outcome is reported
 * in a dialog. Messages that signal a new config or a loaded database refresh the data.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.AspNetCore.SignalR.Client;
using PostSharp.Patterns.Threading;
using Shared.Extensions;
using Shared.DB.Enums;
using Shared.Messages;
using GARDENOR.Configurator.UI.Controls.Dialogs;
using Shared.Messages.Impl;
using GARDENOR.Messages;
using GARDENOR.Shared.ViewModel.Controls;
using GARDENOR.ViewModel;

namespace GARDENOR.Configurator.UI.Controls.SyncServers;

public partial class GTSatSyncServerControl
{
#region Private Fields

    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

#endregion Private Fields

    public GTSatSyncServerControl() : base(1, GTAccessGroupType.Standard) {
        InitializeComponent();

        GTMessenger.Send(new GTHelpBrowseMessage("sat_act.html"));
        // A new satellite config reloads only the satellite configs, while a database load reloads
        // everything.
        GTMessenger.Register<GTNewSyncServerConfigMessage>(this, FetchSatConfigs);
        GTMessenger.Register<GTDatabaseLoaded>(this, Reload);
        // The data is loaded right away, with a null message, so the list is filled before any
        // message arrives.
        Reload(this, null);
    }

    private void AddSatConfig(object sender, RoutedEventArgs e) {
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTCreateSatConfig()));
    }

    private void DeleteSat(object sender, RoutedEventArgs e) {
        if(sender is not Button b) return;
        var item = b.DataContext;
        if(item is not GTSatServer sat) return;
        if(DataContext is not GTSyncServerResourceViewModel viewModel) return;
        var mainServer = viewModel.MainServer;
        if(mainServer == null) return;

        // The title and text keys depend on IsActive. The callback removes the satellite from the
        // list, clears the editor and deletes it through the main server.
        GTMessenger.Send<GTAskUserMessage>(new GTAskUserMessage(
            sat.IsActive ? "Global_Warning_Title" : "Global_Delete",
            sat.IsActive ? "SyncServer_Active_Delete_Warning" : "SyncServer_Passive_Delete_Warning",
            "",
            sat.SyncServerDto.TxtServername,
            MessageDialogStyle.AffirmativeAndNegative,
            ret => {
                // Any result other than Negative goes ahead with the delete.
                if (ret == MessageDialogResult.Negative) return;
                viewModel.SatServer.Remove(sat);
                SatContent.Content = null;
                sat.SyncServerDto.DeleteSatellite(mainServer, sat.IsActive);
            }, dialogSettings: GTAskUserMessage.YesNoDialogSettings));
    }

    /// <summary>
    /// PostSharp's Background aspect runs this on a background thread, so OnChanged returns without
    /// waiting for the file write.
    /// </summary>
    [Background]
    private void DoSave(GTSatServer sat, GTSyncServerResourceViewModel model) {
        sat.SatConfig.SaveAsFile(model.MainServer.TxtServername);
    }

    private void FetchSatConfigs(object recipient, GTNewSyncServerConfigMessage message) {
        if(DataContext is not GTSyncServerResourceViewModel viewModel) return;
        viewModel.FetchSatelliteConfigs(false);
    }

    private async Task InvokeServiceMethod(string serverName, string methodName, string endpoint = "satellite") {
        var mainServer = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if(mainServer == null) return;

        var restBase = mainServer.RestBase;
        if(restBase.IsEmpty()) restBase = "http://" + mainServer.TxtServername + ":8092";

        try {
            var connection = new HubConnectionBuilder().WithUrl(restBase + "/" + endpoint).Build();
            await connection.StartAsync();
            await connection.InvokeAsync(methodName, serverName);
            await connection.StopAsync();
            // The dialog keys are built from the method name, e.g. "SyncServer_Success_Restart".
            GTMessenger.Send<GTAskUserMessage>(new GTAskUserMessage("SyncServer_Success_" + methodName, "SyncServer_Sat_MethodSuccess_" + methodName,
                MessageDialogStyle.Affirmative, null, null));
        }
        catch(Exception ex) {
            // Any failure to build, start, invoke or stop the connection ends up here. The error
            // is logged and the user sees an error dialog with the lowercased method name and the
            // exception message.
            Logger.Error("Could not {0} satellite. Error: {1}", methodName.ToLower(), ex);
            GTMessenger.Send<GTAskUserMessage>(new GTAskUserMessage("Global_Error", "SyncServer_Sat_MethodError", null,
                new object[] { methodName.ToLower(), ex.Message }, MessageDialogStyle.Affirmative, null, null));
        }
    }

    private void OnChanged(object sender, PropertyChangedEventArgs e) {
        // Notifications for the Changed flag itself are ignored, so only other property changes
        // can lead to a save.
        if(e.PropertyName == "Changed") return;
        if(DataContext is not GTSyncServerResourceViewModel viewModel) return;
        if(Satellites.SelectedItem is not GTSatServer sat) return;
        // Because && binds tighter than ||, the save is skipped while a read is running, or when
        // neither any item nor the config as a whole is marked Changed.
        if(sat.SatConfig.ReadRunning || sat.SatConfig.All(x => !x.Changed) && !sat.SatConfig.Changed) return;

        DoSave(sat, viewModel);
    }

    private void OnSatSelected(object sender, SelectionChangedEventArgs e) {
        if(DataContext is not GTSyncServerResourceViewModel viewModel) return;
        if(Satellites.SelectedItem is not GTSatServer sat) {
            Splitter.Visibility = Visibility.Collapsed;
            return;
        }

        // If MainServer is null, null is passed on as the server name.
        sat.SatConfig.ReadConfigFile(viewModel.MainServer?.TxtServername);
        foreach(GTSyncServerConfigItem item in sat.SatConfig) {
            // The handler is removed before it is added, so selecting the same satellite again
            // leaves one subscription per item and not two.
            WeakEventManager<GTSyncServerConfigItem, PropertyChangedEventArgs>.RemoveHandler(item, "PropertyChanged", OnChanged);
            WeakEventManager<GTSyncServerConfigItem, PropertyChangedEventArgs>.AddHandler(item, "PropertyChanged", OnChanged);
        }

        SatContent.Content = new GTEditSatConfig(sat);
        Splitter.Visibility = Visibility.Visible;
    }

    private void OpenFile(object sender, MouseButtonEventArgs e) {
        // Only double clicks open a file.
        if(e.ClickCount != 2) return;
        if(e.OriginalSource is not TextBlock textBlock || textBlock.Text.IsEmpty()) return;
        var mainServer = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if(mainServer == null || mainServer.TxtServername.IsEmpty()) return;

        // For server "srv1" and text "app.conf" this gives
        // \\srv1\GTSTARTER\installdepot\gardenor-service-latest\conf\app.conf.
        var path = $"\\\\{mainServer.TxtServername}\\GTSTARTER\\installdepot\\gardenor-service-latest\\conf\\{textBlock.Text}";
        try {
            // The shell opens the quoted path with its associated program. If that throws, Notepad
            // is tried, and if that also throws the error is only logged.
            Process.Start(new ProcessStartInfo { FileName = "\"" + path + "\"", UseShellExecute = true });
        }
        catch(Exception ex) {
            Logger.Debug(ex);
            try {
                Process.Start(new ProcessStartInfo(Environment.ExpandEnvironmentVariables("%windir%\\system32\\notepad.exe")) { Arguments = "\"" + path + "\"" });
            }
            catch(Exception ex2) {
                Logger.Debug(ex2);
            }
        }

        // Every double click that gets this far is marked handled, whether or not a program
        // opened.
        e.Handled = true;
    }

    private void Refresh(object sender, RoutedEventArgs e) {
        Reload(this, null);
    }

    private void Reload(object recipient, GTDatabaseLoaded message) {
        (DataContext as GTSyncServerResourceViewModel)?.FetchData(false);
        LastUpdate.Text = $"{DateTime.Now}";
    }

    private void RestartSat(object sender, RoutedEventArgs e) {
        if(sender is not Button b) return;
        if(b.DataContext is not GTSatServer satServer) return;

        // The task is not awaited, so the click handler returns at once; InvokeServiceMethod
        // reports its own errors.
        InvokeServiceMethod(satServer.SyncServerDto.TxtServername, "Restart", "satellite").ConfigureAwait(false);
    }

    private void RestoreSatConfig(object sender, RoutedEventArgs e) {
        if(sender is not Button b) return;
        if(b.DataContext is not GTSatServer satServer) return;
        if (DataContext is not GTSyncServerResourceViewModel viewModel) return;
        if (viewModel.MainServer == null) return;

        // The config file is restored using the main server's name.
        satServer.SyncServerDto.RestoreConfigFile(viewModel.MainServer.TxtServername);
    }

    private void StopSat(object sender, RoutedEventArgs e) {
        if(sender is not Button b) return;
        var item = b.DataContext;
        if(item is not GTSatServer sat) return;
        
        GTMessenger.Send<GTAskUserMessage>(new GTAskUserMessage("Global_Warning_Title", "SyncServer_Sat_Stop_Message",
            null, sat.SyncServerDto.TxtServername, MessageDialogStyle.AffirmativeAndNegative, result => {
                // Only an Affirmative result stops the satellite, while the delete dialog goes
                // ahead on anything except Negative.
                if (result != MessageDialogResult.Affirmative) return;
                InvokeServiceMethod(sat.SyncServerDto.TxtServername, "Stop", "satellite").ConfigureAwait(false);
            }, dialogSettings: GTAskUserMessage.YesNoDialogSettings));
    }

    private void SyncSat(object sender, RoutedEventArgs e) {
        if(sender is not Button b) return;
        if(b.DataContext is not GTSatServer satServer) return;

        // An active satellite calls "SyncSat" on the "satellite" endpoint, and a passive one calls
        // "SyncSatShare" on the "main" endpoint.
        InvokeServiceMethod(satServer.SyncServerDto.TxtServername, satServer.IsActive? "SyncSat" : "SyncSatShare", satServer.IsActive? "satellite" : "main").ConfigureAwait(false);
    }
}
