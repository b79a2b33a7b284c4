/*
 * Manages the main sync server shown by GTSyncServerResourceViewModel. The constructor sets the
 * help page, asks the view model to fetch its data, and makes webApi read-only unless the main
 * server has a TxtPath. Each handler reads MainServer from the DataContext again and returns when
 * it is missing. Restart and stop go through InvokeServiceMethod, which calls a SignalR hub on the
 * server and reports the outcome with GTAskUserMessage. Stopping first asks the user to confirm,
 * with StopMain as the dialog callback.
 */
using NLog;
using System.Windows.Controls;
using System;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.Shared.UI.Generics;
using Microsoft.AspNetCore.SignalR.Client;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Threading.Tasks;
using SystemIO = System.IO;

namespace GARDENOR.Configurator.UI.Controls.SyncServers;

public partial class GTMainSyncServerControl : GTUserControl
{
    // ReSharper disable once InconsistentNaming
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// The database contexts are held as Lazy values, so each one is created on its first access,
    /// such as Save reaching SutDbContext.
    /// </summary>
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy;
    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy;
    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public GTMainSyncServerControl() : base(1)
    {
        _sutDbContextLazy = LazyLoadContext.SutDbContext;
        _userDbContextLazy = LazyLoadContext.UserDatabaseContext;
        InitializeComponent();
        GTMessenger.Send(new GTHelpBrowseMessage("sat_main.html"));
        (DataContext as GTSyncServerResourceViewModel)?.FetchData(true);
        // webApi stays editable only when the main server has a TxtPath, the same condition that
        // Save requires.
        if ((DataContext as GTSyncServerResourceViewModel)?.MainServer?.TxtPath != null)
        {
            return;
        }

        webApi.IsReadOnly = true;
    }

    private void EditServerConfig(object sender, RoutedEventArgs e)
    {
        var main = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if (main == null) return;
        GTMessenger.Send(new GTShowFlyout(
            GTShowFlyout.GTFlyoutPosition.Top,
            true,
            new GARDENOR.Configurator.UI.Controls.Dialogs.GTEditMainServerConfig(main.TxtServername),
            null));
    }

    private async Task InvokeServiceMethod(GTSyncServerDto mainServer, string methodName)
    {
        var uri = mainServer.RestBase;
        if (uri.IsEmpty())
        {
            uri = "http://" + mainServer.TxtServername + ":8092";
        }

        try
        {
            // A new hub connection is built for each call: it is started, the named method is
            // invoked with the server name, and the connection is stopped.
            var con = new HubConnectionBuilder()
                .WithUrl($"{uri}/main")
                .Build();

            await con.StartAsync();
            await con
                .InvokeAsync(methodName, mainServer.TxtServername);
            await con.StopAsync();
           
            // The message keys are built from the method name, so "Restart" gives
            // SyncServer_Success_Restart and SyncServer_Main_MethodSuccess_Restart.
            GTMessenger.Send(new GTAskUserMessage(
                "SyncServer_Success_" + methodName,
                "SyncServer_Main_MethodSuccess_" + methodName,
                MessageDialogStyle.Affirmative));
        }
        catch (Exception ex)
        {
            Logger.Error("Could not {0} main server. Error: {1}", methodName.ToLower(), ex);
            // Any failure in connecting, invoking or stopping ends here. The lower-cased method
            // name and the exception message are passed as arguments for the error text.
            GTMessenger.Send(new GTAskUserMessage(
                "Global_Error",
                "SyncServer_Main_MethodError",
                null,
                new object[] { methodName.ToLower(), ex.Message },
                MessageDialogStyle.Affirmative));
        }
    }

    private void OpenFile(object sender, MouseButtonEventArgs e)
    {
        // Only double clicks open a file, and single clicks are left unhandled.
        if (e.ClickCount != 2) return;
        // The click must come from a TextBlock with non-null text, and that text is taken as the
        // file name.
        if (e.OriginalSource is not TextBlock { Text: { } s }) return;
        if (s.IsEmpty()) return;
        var main = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if (main?.TxtServername.IsEmpty() ?? true) return;
        // Builds a UNC path to the server's conf share, e.g. server "srv01" and file "app.conf"
        // give \\srv01\GTSTARTER\installdepot\gardenor-service-latest\conf\app.conf.
        var path = $"\\\\{main.TxtServername}\\GTSTARTER\\installdepot\\gardenor-service-latest\\conf\\{s}";

        try
        {
            // The quoted path is first opened through the shell with its default application. If
            // that throws, the same path is opened in Notepad, and a second failure is only
            // logged.
            var psi = new ProcessStartInfo
            {
                FileName = $"\"{path}\"",
                UseShellExecute = true
            };
            Process.Start(psi);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
            var psi = new ProcessStartInfo("%windir%\\system32\\notepad.exe")
            {
                Arguments = $"\"{path}\""
            };
            try
            {
                Process.Start(psi);
            }
            catch (Exception ez)
            {
                Logger.Debug(ez);
            }
        }

        // The event is marked handled once the launch has been attempted, even when both attempts
        // fail.
        e.Handled = true;
    }

    private void RestartMainServer(object sender, RoutedEventArgs e)
    {
        var main = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if (main == null) return;
        // The task is not awaited. InvokeServiceMethod catches its own exceptions and reports
        // them.
        _ = InvokeServiceMethod(main, "Restart");
    }

    private void RestoreServerConfig(object sender, RoutedEventArgs e)
    {
        var main = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if (main == null) return;
        main.RestoreConfigFile(main.TxtServername);
    }

    private void Save(object sender, RoutedEventArgs e)
    {
        var main = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if (main?.TxtPath == null) return;
        SutDbContext.Db.SaveSyncServer(main);
    }

    /// <summary>
    /// StopMain runs as the confirmation dialog's callback, and only an Affirmative result stops
    /// the server.
    /// </summary>
    private void StopMain(MessageDialogResult obj)
    {
        if (obj != MessageDialogResult.Affirmative) return;
        var main = (DataContext as GTSyncServerResourceViewModel)?.MainServer;
        if (main == null) return;
        _ = InvokeServiceMethod(main, "Stop");
    }
    private void StopMainServer(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTAskUserMessage(
            "Global_Warning_Title",
            "SyncServer_Main_Stop_Message",
            MessageDialogStyle.AffirmativeAndNegative,
            StopMain,
            GTAskUserMessage.YesNoDialogSettings));
    }
}
