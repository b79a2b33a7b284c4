/*
 * Dialog code-behind that lists named computers not yet in a given group and adds the ticked ones
 * to that group. The constructor stores the group id, binds the list, clears the shared computer
 * search text, loads candidates and sets button state. Adding writes each selected entry to the
 * group, refreshes the group entries view model and reloads the list so added computers drop out.
 * Closing clears the search again, hides the top flyout and refreshes the group entries.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

public partial class GTAddNamedComputerControl
{
    /// <summary>
    /// Candidate computers and the list's items source; the selection flags on its entries drive
    /// both adding and button state.
    /// </summary>
    internal GTUserGroupEntryViewModel GroupMember { get; }

    /// <summary>
    /// Target group for every add, fixed for the life of the dialog.
    /// </summary>
    private readonly long _groupId;

    public GTAddNamedComputerControl(long groupId)
    {
        InitializeComponent();
        _groupId = groupId;
        GroupMember = new GTUserGroupEntryViewModel();
        GroupMemberControl.ItemsSource = GroupMember;
        var searchViewModel = Ioc.Default.GetService<GTCurrentSearchViewModel>();
        if (searchViewModel is not null)
            searchViewModel.ComputerUserSearch = string.Empty;
        LoadComputerGroup();
        // Sets the starting button state; the handler ignores both arguments, so nulls are fine.
        ChangeSelectionState(null,null);
    }

    private void AddComputer(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // Takes a snapshot of the selected entries before the group writes run.
            foreach (var item in GroupMember.Where(x => x.IsSelected).ToList())
            {
                GTUserGroupEntryViewModel.OnAddNamedComputerToGroup(item.Id, _groupId);
                // Updates the local entry too, so it shows the new group before the reload.
                item.GroupId = _groupId;
            }
            var instance = Ioc.Default.GetService<GTComputerGroupEntryViewModel>();
            instance?.FetchNamedComputerGroupsEntries(_groupId);

            // The reload fetches only computers outside the group, so the ones just added
            // disappear; buttons are then recomputed.
            LoadComputerGroup();
            ChangeSelectionState(null,null);
        });
    }

    private void ChangeSelectionState(object? sender, RoutedEventArgs? e)
    {
        // Save and Apply are enabled only while at least one entry is selected.
        SaveButton.IsEnabled = GroupMember.Any(x => x.IsSelected);
        ApplyButton.IsEnabled = GroupMember.Any(x => x.IsSelected);
    }

    private void Close(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            var searchViewModel = Ioc.Default.GetService<GTCurrentSearchViewModel>();
            if (searchViewModel is not null)
                searchViewModel.ComputerUserSearch = string.Empty;
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null));
            var instance = Ioc.Default.GetService<GTComputerGroupEntryViewModel>();
            instance?.FetchNamedComputerGroupsEntries(_groupId);
        });
    }

    /// <summary>
    /// Case-insensitive substring test that upper-cases both sides; a null field never matches,
    /// e.g. "Pc-07" matches the filter "pc-0".
    /// </summary>
    private static bool FieldContains(string? fieldText, string filter)
    {
        return fieldText?.ToUpper().Contains(filter.ToUpper()) == true;
    }

    private void FilterComputer(object sender, TextChangedEventArgs e)
    {
        var source = GroupMemberControl?.ItemsSource;
        if (source == null)
            return;
        var cv = CollectionViewSource.GetDefaultView(source);
        // Filters shorter than three characters clear filtering, so "ab" shows every entry and
        // "abc" starts matching.
        if (FilterBox.Text.Length < 3)
        {
            cv.Filter = null;
            return;
        }
        var filter = FilterBox.Text;
        if (filter == "")
        {
            cv.Filter = null;
        }
        else
        {
            cv.Filter = o =>
            {
                // While a filter is active, items that are not group entry DTOs are hidden; a
                // match on name, comment or group name keeps an item.
                if (o is not GTSimpleGroupEntryDto data)
                    return false;

                return FieldContains(data.Name, filter) || FieldContains(data.Comment, filter)
                                                        || FieldContains(data.GroupName, filter);
            };
        }
    }

    private void LoadComputerGroup()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => { GroupMember.LoadAllNamedComputerNotInGroup(_groupId); });
    }

    /// <summary>
    /// Adds the selection and then closes; both steps go through the UI dispatcher helper.
    /// </summary>
    private void Save(object sender, RoutedEventArgs e)
    {
        AddComputer(sender,e);
        Close(sender, e);
    }
}
