/*
 * Hosts the project-grouping page. The user picks a grouping from a sorted list, the matching grid
 * view is shown, and custom groupings can be created or deleted. The constructor adds two fixed
 * group-type entries and registers for database-loaded and sort-changed messages. It then sorts
 * the list by Pos then Name, forces an initial selection, and loads a GTProjectGroupingView into
 * the Datagrid host. Selection handlers sync the current grouping into the context and set the
 * create and delete buttons from the edit-mode view model's IsEnabled. Creating a grouping passes
 * through an advanced-extension check, deleting asks the user first, and each database load
 * refetches data and swaps in a fresh view.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;

using GARDENOR.Configurator.UI.Controls.Grouping;
using GARDENOR.Context;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.ViewModel.Controls;
using GARDENOR.ViewModel;

using MahApps.Metro.Controls.Dialogs;

using NLog;

using Shared;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

/// <summary>
///     Interaction logic for GTGroupingUi.xaml
/// </summary>
public partial class GTGroupingUi : GTGenericBrowserPage
{
    /// <summary>
    /// Uses the App type name as the logger name; RefreshView writes the list order to it.
    /// </summary>
    private static readonly NLog.Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// Taken from ProjectGrouping's DataContext; if that is not a GTProjectGroupingViewModel this
    /// stays null, and both selection handlers then return early.
    /// </summary>
    private readonly GTProjectGroupingViewModel _context;
    /// <summary>
    /// Resolved here and again lazily in the selection handlers if it is still null.
    /// </summary>
    private GTEditModeViewModel _editModel;
    /// <summary>
    /// Replaced by a new instance on every database load; handlers use null-conditional calls
    /// because it is unset until late in the constructor.
    /// </summary>
    private GTProjectGroupingView _view;
    /// <summary>
    /// Holds the custom and automatic group-type entries; both use position 1 and differ only in
    /// title and GTGroupType.
    /// </summary>
    private readonly GTGroupViewModel _allUserGroupTypes;

    /// <summary>
    ///     Instantiates a new object of type <see cref="GTGroupingUi" />.
    /// </summary>
    public GTGroupingUi()
    {
        _allUserGroupTypes = new GTGroupViewModel();
        InitializeComponent();
        GTContextProvider
            .LazyLoadContext
            .Globals
            .Value
            .TelemetryProxy
            .SendStoryLine("ProjectCollections_Click", "");

        // Each database load triggers FetchData, which rebuilds the grid view.
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
        Init(HelpBrowser);

        _editModel = Ioc.Default.GetService<GTEditModeViewModel>();
        _allUserGroupTypes
            .Add(new GTProjectGroup(GTLangUtil.GetTranslation("Groups_CustomProjectGroup_Title"),
                1,
                true,
                null,
                GTGroupType.ProjectGrouping));
        _allUserGroupTypes
            .Add(new GTProjectGroup(GTLangUtil.GetTranslation("Groups_AutoProjectGroup_Title"),
                1,
                true,
                null,
                GTGroupType.ProjectAutoGrouping));

        GTMessenger.Register<GTSortChangedMessage>(this, RefreshView);
        // An as-cast, so a DataContext of another type leaves _context null rather than throwing.
        _context = ProjectGrouping.DataContext as GTProjectGroupingViewModel;
        var view = (CollectionView)CollectionViewSource.GetDefaultView(ProjectGroupingList
            .ItemsSource);
        // With these two keys, groups are ordered by Pos, and ties are broken by Name; for example
        // Pos 1 "B" and Pos 1 "A" list as A then B.
        view.SortDescriptions.Add(new SortDescription("Pos", ListSortDirection.Ascending));
        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

        // Going to -1 before 0 makes sure a SelectionChanged event is raised even when index 0 was
        // already selected. _view is still null here, so GroupChanged is skipped until the view
        // exists.
        ProjectGroupingList.SelectedIndex = -1;
        ProjectGroupingList.SelectedIndex = 0;
        GTMessenger.Send(new GTReloadProjectGridMessage());

        ProjectGrouping.Visibility = Visibility.Visible;
        // Created only after the initial selection, so the view starts from the grouping chosen
        // above.
        _view = new GTProjectGroupingView();
        Datagrid.Content = _view; // Load the view
        Datagrid.Visibility = Visibility.Visible;
    }


    private void ChangeGroup(object sender, SelectionChangedEventArgs e)
    {
        // Ignores deselections and any selected item that is not a GTProjectGroup.
        if (_context is null || e.AddedItems.Count == 0 || e.AddedItems[0] is not GTProjectGroup)
        {
            return;
        }

        _editModel ??= Ioc.Default.GetService<GTEditModeViewModel>();
        CreateCustomProjectGroupBtn.IsEnabled = _editModel.IsEnabled;
        // Falls back to the first project group when none is current, then writes the result back
        // so both properties point to the same grouping.
        _context.CurrentGrouping = _context.CurrentProjectGrouping ?? _context.ProjectGroups[0];
        _context.CurrentProjectGrouping = _context.CurrentGrouping;
        // Delete is allowed only for a custom grouping while edit mode is enabled.
        CustomPrjGroupDeleteBtn.IsEnabled = _context.CurrentGrouping?.GroupType == GTProjectGrouping.Custom
                                            && _editModel.IsEnabled;
        _view?.GroupChanged();
    }


    private void CheckAdvExt(MessageDialogResult ret)
    {
        // Callback for the extension check; anything other than an affirmative result leaves the
        // groupings unchanged.
        if (ret != MessageDialogResult.Affirmative)
        {
            return;
        }

        // Resolves the view model from the container rather than using _context, and creates the
        // grouping only if one is registered.
        Ioc.Default
            .GetService<GTProjectGroupingViewModel>()?.CreateNew();
        CustomPrjGroupDeleteBtn.IsEnabled = _editModel.IsEnabled;
        GTMessenger.Send(new GTReloadProjectGridMessage());
    }


    private void CreateCustomProjectGroup(object sender, RoutedEventArgs e)
    {
        // Runs the license check with these translation keys and hands the dialog result to
        // CheckAdvExt.
        GTContextProvider.LazyLoadContext
            .StarterContext
            .Value
            .CheckAdvancedExtensions("Global_Lic_Warning",
                "Global_Lic_Warning_CustomGroup",
                CheckAdvExt);
    }

    private void DeleteCustomProjectGroup(object sender, RoutedEventArgs e)
    {
        // Captured before the dialog opens, so the delete acts on the grouping that was current at
        // click time.
        var group = Ioc.Default
            .GetService<GTProjectGroupingViewModel>()?.CurrentGrouping;
        GTMessenger.Send(new GTAskUserMessage("PrjGroup_Delete_Ask",
            "PrjGroup_Delete_Text",
            null,
            group?.Name ?? string.Empty,
            MessageDialogStyle.AffirmativeAndNegative,
            ret =>
                {
                    if (ret != MessageDialogResult.Affirmative)
                    {
                        return;
                    }

                    // Deletes through the context first, then removes the entry from the list's
                    // collection when ItemsSource is that collection type.
                    _context.OnDelete(group);

                    if (ProjectGroupingList.ItemsSource
                        is GTContextBasedObservableCollection<GTProjectGroupingDto> collection)
                    {
                        collection.Remove(group);
                    }

                    // Moves the selection to the first entry after the removal.
                    ProjectGroupingList.SelectedIndex = 0;

                    if (ProjectGroupingList.SelectedItem
                        is not GTProjectGroupingDto groupType)
                    {
                        return;
                    }

                    // Disables delete when the newly selected grouping is not custom; a custom one
                    // leaves the button as it was.
                    switch (groupType.GroupType)
                    {
                        case not GTProjectGrouping.Custom:
                            CustomPrjGroupDeleteBtn.IsEnabled = false;
                            return;
                    }
                },
            GTAskUserMessage.YesNoDialogSettings));
    }

    private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
    {
        // Collapsed, the help browser column shrinks to a fixed 26 pixels.
        BrowserGrid.Width = new GridLength(26);
    }

    private void Expander_OnExpanded(object sender, RoutedEventArgs e)
    {
        // Expanded, the column takes a 5-star share of the width, capped at 450 pixels.
        BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
        BrowserGrid.MaxWidth = 450;
    }

    private void FetchData(object recipient, GTDatabaseLoaded obj)
    {
        _context.FetchData();
        // A new view replaces the old one so it is built from the freshly fetched data.
        _view = new GTProjectGroupingView();
        Datagrid.Content = _view; // Load the view
        Datagrid.Visibility = Visibility.Visible;
        GTMessenger.Send(new GTReloadProjectGridMessage());
    }


    private void OnAllGroupTypeFocused(object sender, MouseButtonEventArgs e)
    {
        if (sender is not ContentControl control)
        {
            return;
        }

        // The clicked control's DataContext is the group-type entry used to filter the view.
        var grp = (GTProjectGroup)control.DataContext;

        // Selects the first grouping and reloads the grid before applying the type filter.
        ProjectGroupingList.SelectedIndex = 0;
        GTMessenger.Send(new GTReloadProjectGridMessage());
        _view?.DoFilter(grp);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        Dispose(true);
    }

    private void ProjectGroupingList_OnSelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        if (_context is null)
        {
            return;
        }

        _view?.GroupChanged();
        _editModel ??= Ioc.Default.GetService<GTEditModeViewModel>();
        // Buttons are checked for null before use, since the handler can run when they are not yet
        // assigned.
        if (CustomPrjGroupDeleteBtn != null)
        {
            CustomPrjGroupDeleteBtn.IsEnabled =
                _context.CurrentGrouping?.GroupType == GTProjectGrouping.Custom
                && _editModel.IsEnabled;
        }

        // The create button is updated only when the current grouping has a group type.
        if (CreateCustomProjectGroupBtn != null
            && _context.CurrentGrouping?.GroupType is not null)
        {
            CreateCustomProjectGroupBtn.IsEnabled = _editModel.IsEnabled;
        }
    }

    private void RefreshView(object recipient, GTSortChangedMessage obj)
    {
        RefreshView();
    }

    private void RefreshView()
    {
        var view = CollectionViewSource.GetDefaultView(ProjectGroupingList.ItemsSource);
        // Refreshing re-applies the Pos/Name sort after a sort change.
        view.Refresh();

        Logger.Debug(
            "-----------------------------------------------------------------------------------------------------------");

        // Logs each group's name and position between separator lines, giving the order after the
        // refresh.
        foreach (var item in ProjectGroupingList
                     .ItemsSource
                     .Cast<object>()
                     .Select(o => o as GTProjectGroupingDto))
        {
            Logger.Debug("Group Key {0} Position {1}", item.Name, item.Pos);
        }

        Logger.Debug(
            "-----------------------------------------------------------------------------------------------------------");
    }
}
