/*
 * Lists named users who are not yet members of one group and lets the user tick some and add them
 * to it. The group id given to the constructor drives both the loading of candidates and every add
 * call. The constructor clears the shared named-user search text, loads the candidates and then
 * sets the button state. Save runs the add step and then Close, which hides the top flyout and
 * asks the container's shared group view model to refetch that group's entries.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

/// <summary>
///     Interaction logic for GTAddNamedUserControl.xaml
/// </summary>
public partial class GTAddNamedUserControl : UserControl
{
    /// <summary>
    /// Every add targets this group, and the candidate list holds users outside it. It is fixed for
    /// the dialog's lifetime.
    /// </summary>
    private readonly long _groupId;

    public GTAddNamedUserControl(long groupId)
    {
        InitializeComponent();
        _groupId = groupId;
        GroupMember = new GTUserGroupEntryViewModel();

        // GroupMember is both the data holder and the grid's item source, so FilterUser filters
        // the default view of this same instance.
        GroupMemberControl.ItemsSource = GroupMember;
        var currentSearch = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTCurrentSearchViewModel>();
        // The search view model comes from the container, so the reset is skipped when no instance
        // is registered.
        if (currentSearch != null) currentSearch.NamedUserSearch = string.Empty;
        LoadUserGroup();
        // Both arguments can be null because the handler reads neither of them.
        ChangeSelectionState(null, null);
    }

    internal GTUserGroupEntryViewModel GroupMember { get; }

    /// <summary>
    /// Each selected entry is registered with the group through the static OnAddNamedUserToGroup
    /// and gets its local GroupId set. After that, the shared group view model refetches, the
    /// candidate list reloads and the buttons are recomputed.
    /// </summary>
    private void AddUsers(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // The selection is copied to a list first, so the loop works on a fixed set of
            // entries.
            var selectedUsers = GroupMember.Where(x => x.IsSelected).ToList();
            foreach (var named in selectedUsers)
            {
                GTUserGroupEntryViewModel.OnAddNamedUserToGroup(named.Id, _groupId);
                named.GroupId = _groupId;
            }
        });
        // This refreshes the separate container-resolved view model, not GroupMember, so views
        // bound to it can show the new members. It is skipped when none is registered.
        CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.FetchNamedUserGroupsEntries(_groupId);
        LoadUserGroup();
        ChangeSelectionState(null, null);
    }

    /// <summary>
    /// Both buttons follow one rule: they are enabled only while at least one entry is selected.
    /// With an empty list, both are disabled.
    /// </summary>
    private void ChangeSelectionState(object sender, RoutedEventArgs e)
    {
        SaveButton.IsEnabled = GroupMember.Any(x => x.IsSelected);
        ApplyButton.IsEnabled = GroupMember.Any(x => x.IsSelected);
    }

    private void Close(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            var currentSearch = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTCurrentSearchViewModel>();
            if (currentSearch != null) currentSearch.NamedUserSearch = string.Empty;
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
            CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.FetchNamedUserGroupsEntries(_groupId);
        });
    }

    /// <summary>
    /// Both sides are upper-cased for a case-insensitive substring test, and a null field yields
    /// false. For example, "Smith" matches the filter "mit".
    /// </summary>
    private static bool FieldContains(string? fieldText, string filter)
    {
        return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
    }

    private void FilterUser(object sender, TextChangedEventArgs e)
    {
        var itemsSource = GroupMemberControl?.ItemsSource;
        if (itemsSource is null) return;

        var filterView = CollectionViewSource.GetDefaultView(itemsSource);
        // Text shorter than three characters removes the filter so that every entry shows. For
        // example, "ab" shows all entries, while "abc" filters them.
        if (FilterBox.Text.Length < 3)
        {
            filterView.Filter = null;
            return;
        }

        var filterText = FilterBox.Text;
        if (filterText == "")
        {
            filterView.Filter = null;
        }
        else
        {
            // Items that are not GTSimpleGroupEntryDto are hidden. The others stay visible if any
            // of name, email, alias, comment or group name contains the text.
            filterView.Filter = o =>
            {
                if (o is not GTSimpleGroupEntryDto entryDto) return false;

                return FieldContains(entryDto.Name, filterText)
                       || FieldContains(entryDto.Email, filterText)
                       || FieldContains(entryDto.Alias, filterText)
                       || FieldContains(entryDto.Comment, filterText)
                       || FieldContains(entryDto.GroupName, filterText);
            };
        }
    }

    private void LoadUserGroup()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => { GroupMember.LoadAllNamedUsersNotInGroup(_groupId); });
    }

    /// <summary>
    /// The add step runs first, and the dialog closes afterwards.
    /// </summary>
    private void Save(object sender, RoutedEventArgs e)
    {
        AddUsers(sender, e);
        Close(sender, e);
    }
}
