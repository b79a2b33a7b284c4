/*
 * Hosts the Creo configuration page for one access-group entry. The constructor has the base class
 * build the five tab controls together with a view model, then sets its own GTCreoViewModel as
 * DataContext and subscribes to GTDatabaseLoaded, so that view model reloads for Id and Type
 * whenever that message arrives. AddContentToTabs moves the base class's view collections into the
 * five docks. Browse turns the selected tab into a help-page message.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.ViewModel;

namespace GARDENOR.Configurator.UI;

public partial class GTCreoControl : GTAdminUserControl
{
    public GTCreoControl(long id, GTAccessGroupType type, string name, GTTreeViewUnitItem item) : base(id, type)
    {
        InitializeComponent();

        AddContentToTabs<GTCreoApplicationControl, GTCreoCleanupControl, GTCreoStartControl, GTCreoWriteControl,
            GTCreoInstallControl, GTCreoViewModel>(name, item);

        // FetchData casts DataContext to GTCreoViewModel, so setting any other type here makes the
        // database-loaded refresh do nothing.
        DataContext = new GTCreoViewModel();

        // FetchData has optional parameters, so it fits the messenger's (recipient, message)
        // handler and can also be called with no arguments.
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
        
        // GetService returns null when no GTPsfGroupViewModel is registered, and the
        // null-conditional call then skips the fetch.
        var psfGroupViewModel = Ioc.Default.GetService<GTPsfGroupViewModel>();
        psfGroupViewModel?.Fetch(Id, Type);

    }

    protected override void AddContentToTabs()
    {
        // Clearing all five docks first lets this run again without adding each view a second
        // time.
        ApplicationDock.Children.Clear();
        CleanupDock.Children.Clear();
        StartDock.Children.Clear();
        WriteDock.Children.Clear();
        InstallDock.Children.Clear();

        foreach (var view in ApplicationDockViews)
        {
            ApplicationDock.Children.Add(view);
        }

        foreach (var view in CleanupDockViews)
        {
            CleanupDock.Children.Add(view);
        }

        foreach (var view in StartDockViews)
        {
            StartDock.Children.Add(view);
        }

        foreach (var view in WriteDockViews)
        {
            WriteDock.Children.Add(view);
        }

        foreach (var view in InstallDockViews)
        {
            InstallDock.Children.Add(view);
        }
    }

    private void Browse(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not TabControl tabControl)
        {
            return;
        }

        // SelectedIndex is -1 when no tab is selected. That index, and any index above 4, falls to
        // default and sends no help message.
        switch (tabControl.SelectedIndex)
        {
            default:
                return;
            case 0:
                GTMessenger.Send(new GTHelpBrowseMessage("config_creo_app.html"));
                break;
            case 1:
                GTMessenger.Send(new GTHelpBrowseMessage("config_creo_start.html"));
                break;
            case 2:
                GTMessenger.Send(new GTHelpBrowseMessage("config_creo_cleanup.html"));
                break;
            case 3:
                GTMessenger.Send(new GTHelpBrowseMessage("config_creo_write.html"));
                break;
            case 4:
                GTMessenger.Send(new GTHelpBrowseMessage("config_creo_install.html"));
                break;
        }
    }
    /// <summary>
    /// The explicit DataContext cast means only a GTCreoViewModel is refreshed; any other context
    /// is ignored.
    /// </summary>
    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCreoViewModel)?.FetchData(Id, Type);
    }
}
