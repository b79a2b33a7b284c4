/*
 * Shows the members of one group in a list that can be filtered by text, and can optionally be
 * edited. The constructor subscribes to GTDatabaseLoaded, picks a view model, binds it as the list
 * source and fetches the entries for the group id. Fetch and the message handler both refetch
 * through LoadUserGroup on the UI dispatcher. A read-only grid collapses itself whenever its model
 * holds no entries. AddUser and Delete act on whichever group id was stored last.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Configurator.UI.Controls.Dialogs;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.DB.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTNamedUserGrid : UserControl
{
    private readonly bool _isEditable;
    private readonly GTUserGroupEntryViewModel? _model;
    private long _groupId;

    public GTNamedUserGrid(long groupId, bool editable)
    {
        InitializeComponent();
        GTMessenger.Register<GTDatabaseLoaded>(this, LoadUserGroup);
        UserList.IsEnabled = editable;
        AddButton.Visibility = editable ? Visibility.Visible : Visibility.Hidden;
        // An editable grid takes the view model from the Ioc container, and a read-only grid
        // builds its own. GetService returns null when nothing is registered, which is why every
        // later use goes through ?.
        _model = editable ? Ioc.Default.GetService<GTUserGroupEntryViewModel>() : (new GTUserGroupEntryViewModel());
        UserList.ItemsSource = _model;
        _groupId = groupId;
        _isEditable = editable;
        _model?.FetchNamedUserGroupsEntries(_groupId);
        if (!_isEditable)
        {
            // If the model is null, the lifted comparison is false, so the grid collapses just as
            // it does for zero entries.
            Visibility = _model?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public void Fetch(long groupId)
    {
        // The id is stored before reloading, so later adds, deletes and message-driven reloads use
        // the new group.
        _groupId = groupId;
        LoadUserGroup();
    }

    private void AddUser(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTAddNamedUserControl(_groupId), null));
    }

    private void Delete(object sender, RoutedEventArgs e)
    {
        // A Tag of "0" is ignored. Any other Tag goes to long.Parse, which throws if the text is
        // not a number.
        if (sender is Button { Tag: not null } button && button.Tag.ToString() != "0")
        {
            // Removal always passes GTAccessGroupType.Role as the group type.
            _model?.OnRemoveUserFromGroup(long.Parse(((Button)sender).Tag.ToString()), _groupId, GTAccessGroupType.Role);
        }
    }

    private static bool FieldContains(string? fieldText, string filter)
    {
        // Both sides are upper-cased, so "ann" matches "Anna". A null field counts as no match.
        return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
    }

    private void FilterUser(object sender, TextChangedEventArgs e)
    {
        var uList = UserList?.ItemsSource;
        if (uList == null) return;
        var collectionView = CollectionViewSource.GetDefaultView(uList);
        // With fewer than three characters the filter is cleared, so typing "an" still shows every
        // entry.
        if (FilterBox.Text.Length < 3)
        {
            collectionView.Filter = null;
            return;
        }

        var filter = FilterBox.Text;
        if (filter == "")
        {
            collectionView.Filter = null;
            return;
        }

        // An entry stays visible if any of its five text fields contains the filter. Items that
        // are not GTSimpleGroupEntryDto are hidden.
        collectionView.Filter = o =>
        {
            if (o is not GTSimpleGroupEntryDto userEntry)
            {
                return false;
            }

            return
                FieldContains(
                    userEntry.Name, filter) ||
                FieldContains(
                    userEntry.Email, filter) ||
                FieldContains(
                    userEntry.Alias, filter) ||
                FieldContains(
                    userEntry.AliasLong, filter) ||
                FieldContains(
                    userEntry.AliasShort, filter);
        };
    }

    /// <summary>
    /// The optional parameters let Fetch call this directly. When a GTDatabaseLoaded message
    /// arrives, obj is set and the reload is skipped while the control is not loaded.
    /// </summary>
    private void LoadUserGroup(object? recipient = null, GTDatabaseLoaded? obj = null)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            if (obj != null && IsLoaded == false)
            {
                return;
            }

            _model?.FetchNamedUserGroupsEntries(_groupId);
            if (!_isEditable)
            {
                Visibility = _model?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        });
    }
}
