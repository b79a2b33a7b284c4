/*
 * Hosts the application, cleanup, start and write tabs for one entry and creates its own
 * GTCedViewModel. It passes name and item to the generic AddContentToTabs call and fills its four
 * docks from the base view collections in the override. It refetches data on construction and on
 * each GTDatabaseLoaded message. Switching tabs sends a help-page message for the selected tab.
 */
using System.Windows.Controls;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

public partial class GTCedControl : GTAdminUserControl
{
    public GTCedControl(long id, GTAccessGroupType type, string name, GTTreeViewUnitItem item) : base(id, type)
    {
        InitializeComponent();

        DataContext = new GTCedViewModel();
        this.AddContentToTabs<GTCedApplicationControl, GTCedCleanupControl, GTCedStartControl, GTCedWriteControl,
            GTCedWriteControl, GTCedViewModel
        >(name, item);

        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        FetchData();
    }

    protected override void AddContentToTabs()
    {
        // Clearing every dock first means a repeated call replaces the views instead of adding
        // duplicates.
        StartDock.Children.Clear();
        ApplicationDock.Children.Clear();
        CleanupDock.Children.Clear();
        WriteDock.Children.Clear();

        foreach (var view in ApplicationDockViews)
            ApplicationDock.Children.Add(view);
        foreach (var view in CleanupDockViews)
            CleanupDock.Children.Add(view);
        foreach (var view in StartDockViews)
            StartDock.Children.Add(view);
        foreach (var view in WriteDockViews)
            WriteDock.Children.Add(view);
    }

    private void Browse(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not TabControl tab)
            return;

        // Help pages follow tab order: 0 application, 1 start, 2 cleanup, 3 write. Any other
        // index, such as -1 when nothing is selected, sends no message.
        switch (tab.SelectedIndex)
        {
            default:
                break;
            case 0:
                GTMessenger.Send(new GTHelpBrowseMessage("config_ced_app.html"));
                break;
            case 1:
                GTMessenger.Send(new GTHelpBrowseMessage("config_ced_start.html"));
                break;
            case 2:
                GTMessenger.Send(new GTHelpBrowseMessage("config_ced_cleanup.html"));
                break;
            case 3:
                GTMessenger.Send(new GTHelpBrowseMessage("config_creo_write.html"));
                break;
        }
    }

    /// <summary>
    /// Reloads for this control's Id and Type, and does nothing if DataContext is not a
    /// GTCedViewModel.
    /// </summary>
    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCedViewModel)?.FetchData(Id, Type);
    }
}
