/*
 * Shows the write settings of a GTCreoViewModel supplied by the caller. It reloads them for Id and
 * Type on construction and on every GTDatabaseLoaded message. It also asks the registered
 * GTPsfGroupViewModel, if any, to fetch for the same Id and Type, and provides grid handlers and a
 * tab-to-help-page mapping.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.ViewModel;

namespace GARDENOR.Configurator.UI;

/// <summary>
///     Interaction logic for GTCreoWriteControl.xaml
/// </summary>
public partial class GTCreoWriteControl : GTUserControl
{
    public GTCreoWriteControl(long id, GTAccessGroupType type, string name, GTCreoViewModel model) : base(id, type)
    {
        InitializeComponent();

        DataContext = model;

        
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        // GetService yields null when the group model is not registered, and the fetch is then
        // skipped.
        var psfGroupViewModel = Ioc.Default.GetService<GTPsfGroupViewModel>();
        psfGroupViewModel?.Fetch(Id, Type);

        NameBlock.Header = name;

        FetchData();
    }

    private void Browse(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not TabControl tabControl)
        {
            return;
        }

        // Index -1, which means no selection, and indexes above 4 send nothing. Indexes 0 to 4
        // each map to one help page.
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
    /// Commits the current row edit of the DataGrid that raised the event.
    /// </summary>
    private void CancelEdit(object sender, RoutedEventArgs e)
    {
        (sender as DataGrid)!.CommitEdit(DataGridEditingUnit.Row, true);
    }

    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCreoViewModel)?.FetchData(Id, Type);
    }

    /// <summary>
    /// Every selection change is undone immediately, so no cell stays selected.
    /// </summary>
    private void LicGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        (sender as DataGrid)?.UnselectAllCells();
    }
}
