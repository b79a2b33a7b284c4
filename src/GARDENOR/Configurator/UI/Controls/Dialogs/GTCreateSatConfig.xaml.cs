/*
 * Hosts a dialog for adding either an active or a passive satellite server configuration, with a
 * side help browser. The toggle switch decides which embedded editor is saved and which help page
 * is shown. DoSave saves the chosen editor's view model to a file, refreshes the shared server
 * resources and closes. The help expander is forced shut while the dialog is open; Close restores
 * its earlier state, hides the flyout and returns help to the overview page.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Shared.ViewModel.Controls;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using PostSharp.Aspects.Configuration;
using PostSharp.Patterns.Threading;
using Shared.Extensions;
using Shared.Messages;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

public partial class GTCreateSatConfig : GTGenericBrowserUserControl
{
    private readonly bool _baseExpanded;
    #region Construcors

    public GTCreateSatConfig()
    {
        InitializeComponent();
        // The help browser is handed to the base class before the first help page message is sent.
        Init(HelpBrowser);
        global::Shared.Messages.Impl.GTMessenger.Send(new global::Shared.Messages.GTHelpBrowseMessage("sat_act_add.html"));
        // Both editors are created up front with fresh view models, so switching between them
        // keeps each one's unsaved input.
        ActiveSatControl.Content = new GTActiveSatControl(new GTActiveSatConfigViewModel(), false);
        PassiveSatControl.Content = new GTPassiveSatControl(new GTPassiveSatConfigViewModel(), false);
        // The expander's state is remembered before collapsing so that Close can restore it.
        _baseExpanded = HelpExpander.IsExpanded;
        HelpExpander.IsExpanded = false;
    }
    #endregion

    #region Events
    private void Abort(object sender, RoutedEventArgs e)
    {
        Close();
    }
    #endregion

    #region Methods

    /// <summary>
    /// PostSharp's Dispatched aspect runs this on the UI thread, because it touches the expander.
    /// </summary>
    [Dispatched]
    private void Close()
    {
        HelpExpander.IsExpanded = _baseExpanded;
        global::Shared.Messages.Impl.GTMessenger.Send(
            new global::Shared.Messages.GTShowFlyout(global::Shared.Messages.GTShowFlyout.GTFlyoutPosition.Top, false));
        global::Shared.Messages.Impl.GTMessenger.Send(new global::Shared.Messages.GTHelpBrowseMessage("sat_act.html"));
    }

    private void DoSave(ContentControl control)
    {
        // If the content is not a UserControl, or its DataContext is not a server config view
        // model, the method returns without saving or any message.
        if (control.Content is not UserControl userControl)
        {
            return;
        }

        if (userControl.DataContext is not GTBaseServerConfigViewModel viewModel)
        {
            return;
        }

        // An empty server name shows an error and keeps the dialog open.
        if (viewModel.ServerName.IsEmpty())
        {
            global::Shared.Messages.Impl.GTMessenger.Send(
                new GTAskUserMessage("Global_Error", "SyncServer_SaveError_NoName", MessageDialogStyle.Affirmative, null, null) { IgnoreWebBrowser = true });

            return;
        }
        var resources = Ioc.Default.GetService<GTSyncServerResourceViewModel>();
        // The main server's name is passed along. It is null when the resource view model is not
        // registered or has no main server.
        var viewModelFileName = viewModel.SaveAsFile(resources?.MainServer?.TxtServername);
        // A null file name means the save failed. The error is shown and the dialog stays open.
        if (viewModelFileName is null)
        {
            global::Shared.Messages.Impl.GTMessenger.Send(
                new GTAskUserMessage("Global_Error", "SyncServer_SaveError", MessageDialogStyle.Affirmative, null, null) { IgnoreWebBrowser = true });
            return;
        }

        // The server list is reloaded before closing so that the new entry appears.
        resources?.FetchData(false);
        Close();
    }

    private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
    {
        // When collapsed, the column keeps a fixed 26-pixel strip.
        BrowserGrid.Width = new GridLength(26);
    }

    private void Expander_OnExpanded(object sender, RoutedEventArgs e)
    {
        BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
        // When expanded, the column takes a 5* share, capped at 450 pixels.
        BrowserGrid.MaxWidth = 450;
    }

    private void Save(object sender, RoutedEventArgs e)
    {
        // On selects the active editor and off selects the passive one, matching the help pages
        // sent in Switch_OnToggled.
        DoSave(Switch.IsOn ? ActiveSatControl : PassiveSatControl);
    }

    private void Switch_OnToggled(object sender, RoutedEventArgs e)
    {
        global::Shared.Messages.Impl.GTMessenger.Send(
            new global::Shared.Messages.GTHelpBrowseMessage(Switch.IsOn ? "sat_act_add.html" : "sat_pass_add.html"));
    }
    #endregion
}
