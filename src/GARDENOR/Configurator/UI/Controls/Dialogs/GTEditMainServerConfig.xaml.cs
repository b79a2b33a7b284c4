/*
 * Edits a main server configuration in a top flyout next to a help browser. The constructor points
 * help at the config page, gets GTMainServerConfigViewModel from the IoC container and loads the
 * named server's file. It then remembers the help expander's state and collapses it. Close
 * reverses this: it restores the expander, hides the flyout and points help back at the main page.
 */
using GARDENOR.Shared.ViewModel.Controls;
using PostSharp.Patterns.Threading;
using Shared.Messages;
using Shared.Messages.Impl;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.Configurator.UI.Controls.Dialogs
{
  /// <summary>
  /// Interaction logic for GTEditMainServerConfig.xaml
  /// </summary>
  public partial class GTEditMainServerConfig : GTGenericBrowserUserControl
  {
    private readonly bool _baseExpanded;
    private readonly GTMainServerConfigViewModel _model;

    public GTEditMainServerConfig(String serverName)
    {
        InitializeComponent();
        
        Init(this.HelpBrowser);

        GTMessenger.Send(new GTHelpBrowseMessage("sat_main_config.html"));

        _model = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTMainServerConfigViewModel>();
        // If no view model is registered, _model stays null and nothing is read.
        _model?.DoReadConfigFile(serverName);

        this._baseExpanded = this.HelpExpander.IsExpanded;
        this.HelpExpander.IsExpanded = false;
    }


    private void Abort(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// The PostSharp [Dispatched] aspect runs Close on the control's dispatcher thread.
    /// </summary>
    [Dispatched]
    private void Close()
    {
        this.HelpExpander.IsExpanded = this._baseExpanded;
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null));
        GTMessenger.Send(new GTHelpBrowseMessage("sat_main.html"));
    }

    private void DeletePushItem(object sender, RoutedEventArgs e)
    {
        if (!(sender is Button owner))
            return;
        if (!(owner.DataContext is GTWhiteListItem dataContext))
            return;
        _model.PushList.Remove(dataContext);
    }

    private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
    {
      // When collapsed, the help column shrinks to a fixed 26-pixel strip; when expanded, it takes
      // a 5* share capped at 450.
      BrowserGrid.Width = new GridLength(26.0);
    }

    private void Expander_OnExpanded(object sender, RoutedEventArgs e)
    {
      BrowserGrid.Width = new GridLength(5.0, GridUnitType.Star);
      BrowserGrid.MaxWidth = 450.0;
    }
    private void PushList_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (!(sender is TextBox owner))
            return;
        if (!(owner.DataContext is GTWhiteListItem dataContext))
            return;
        dataContext.IsSelected = true;
        // This keeps one blank row at the end of the list. Once no row is unselected, an empty one
        // is added: typing into the only blank row selects it, and a new blank row appears.
        if (_model.PushList.Any<GTWhiteListItem>(item => !item.IsSelected))
            return;
        _model.PushList.Add(new GTWhiteListItem(""));
    }

    private void Save(object sender, RoutedEventArgs e)
    {
      if (!(base.DataContext is GTMainServerConfigViewModel dataContext))
        return;
      // A null result from SaveAsFile keeps the dialog open.
      if (dataContext.SaveAsFile(dataContext.ServerName) != null)
        Close();
    }
  }
}
