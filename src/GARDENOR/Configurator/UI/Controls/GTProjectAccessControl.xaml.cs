/*
 * Shows a project's usage entries in the PrjUsage list and keeps the selection in step with
 * tree-item change messages. Mouse-wheel input on the list is handed on to Scrolii.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTProjectAccessControl : UserControl
{
    private readonly GTPrjUsageViewModel _model;

    public GTProjectAccessControl(GTSimpleProjectDto p)
    {
        InitializeComponent();

        _model = new GTPrjUsageViewModel(p);

        PrjUsage.ItemsSource = _model;

        // After construction, every tree-item change message re-selects the matching entry in the
        // list.
        GTMessenger.Register<GTPrjTreeItemChangedMessage>(this, OpenSelected);
        GTMessenger.Send<GTHelpBrowseMessage>(new GTHelpBrowseMessage("orga_projects.html"));
    }

    private void OpenSelected(object recipient, GTPrjTreeItemChangedMessage message)
    {
        if (message == null) return;

        // If no entry's tree item has the sent id, FirstOrDefault yields null and the selection is
        // cleared.
        PrjUsage.SelectedItem = _model.FirstOrDefault(x => x.TreeItem.Id == message.SelectedId);
    }

    private void PrjUsage_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
        {
            RoutedEvent = MouseWheelEvent,
            Source = e.Source
        };

        // Marking the original handled stops the list from consuming the wheel. The copy keeps the
        // delta and source so Scrolii scrolls by the same amount.
        e.Handled = true;
        Scrolii?.RaiseEvent(e2);
    }
}
