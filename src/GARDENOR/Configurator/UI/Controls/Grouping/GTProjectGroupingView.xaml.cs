/*
 * Filters and sorts a project list for groupings through a single collection view. The constructor
 * prepares the database contexts lazily, takes the view model from the data context, attaches the
 * filter and a four-level sort, subscribes to sort, reload and database-loaded messages, and then
 * loads once. Every refresh path ends in GroupChanged, which toggles the add and delete buttons
 * and re-runs the filter. Add, remove and save all act on the view model's current grouping.
 */
#nullable enable
using System;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.ValidationContext;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Shared.ViewModel.Controls;
using MahApps.Metro.Controls;
using Shared.DApp.Generic;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows.Data;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Shared.DB.DTO;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Grouping;

public partial class GTProjectGroupingView : GTUserControl
{
    /// <summary>
    /// Resolved on first access through the lazy wrapper taken from the context provider.
    /// </summary>
    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = null!;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = null!;
    private readonly GTProjectGroupingViewModel? _context;
    /// <summary>
    /// Default view of the project list's source; filter and sort live on it, so every binding to
    /// that source sees the same ordering.
    /// </summary>
    private readonly ICollectionView _cv;

    public GTProjectGroupingView() : base(-1, GTAccessGroupType.Standard)
    {
        _sutDbContextLazy = Context.GTContextProvider.LazyLoadContext.SutDbContext;
        _userDbContextLazy = Context.GTContextProvider.LazyLoadContext.UserDatabaseContext;
        InitializeComponent();
        // Read after InitializeComponent, once the data context declared in XAML exists; it is
        // null if that context has another type.
        _context = DataContext as GTProjectGroupingViewModel;

        _cv = CollectionViewSource.GetDefaultView(GtProjectList.ItemsSource);
        _cv.Filter          = GroupFilterFunc;
        // Sort keys apply in order: group position, then sort position, with project name and then
        // display name breaking ties.
        _cv.SortDescriptions.Add(new SortDescription(nameof(GTProjectGroup.GroupPos), ListSortDirection.Ascending));
        _cv.SortDescriptions.Add(new SortDescription(nameof(GTProjectGroup.SortPos), ListSortDirection.Ascending));
        _cv.SortDescriptions.Add(new SortDescription(nameof(GTProjectGroup.PrjName), ListSortDirection.Ascending));
        _cv.SortDescriptions.Add(new SortDescription(nameof(GTProjectGroup.DisplayName), ListSortDirection.Ascending));
        // Both refresh messages lead into GroupChanged.
        GTMessenger.Register<GTSortChangedMessage>(this, Refresh);
        GTMessenger.Register<GTReloadProjectGridMessage>(this, Refresh);
        GTMessenger.Register<GTDatabaseLoaded>(this, Reload);
        GTMessenger.Send(new GTHelpBrowseMessage("coll_proj.html"));
        // Runs the first load as though a database-loaded message had arrived; the message
        // argument is not used.
        Reload(this, null!);
    }


    public void GroupChanged()
    {
        // Add and delete appear only for custom groupings; a missing view model or grouping hides
        // them.
        AddButton.Visibility = _context?.CurrentGrouping?.GroupType is not GTProjectGrouping.Custom
            ? Visibility.Collapsed
            : Visibility.Visible;
        DeleteBtn.Visibility = _context?.CurrentGrouping?.GroupType is not GTProjectGrouping.Custom
            ? Visibility.Collapsed
            : Visibility.Visible;
        // Re-runs GroupFilterFunc and the sort over all items.
        _cv?.Refresh();
    }

    /// <summary>
    /// Ignores null; auto groupings hide the project list and switch help to the auto page, while
    /// other groupings show the list with the project help page.
    /// </summary>
    internal void DoFilter(GTProjectGroup? g)
    {
        if(g == null)
            return;

        PrjList.Visibility = g.GroupType == GTGroupType.ProjectAutoGrouping ? Visibility.Collapsed : Visibility.Visible;
        GTMessenger.Send(g.GroupType == GTGroupType.ProjectAutoGrouping
            ? new GTHelpBrowseMessage("coll_auto.html")
            : new GTHelpBrowseMessage("coll_proj.html"));
    }

    private void AddProject(object sender, RoutedEventArgs e)
    {
        // Opens the add-project dialog in the top flyout with a callback that refreshes this view;
        // it needs a loaded view model.
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true,
            new Controls.Dialogs.GTAddProjectToGrouping(_context!.CurrentGrouping, () => _cv.Refresh())));
    }

    private static bool FieldContains(string? fieldText, string filter)
    {
        return fieldText?.ToUpper().Contains(filter.ToUpper()) == true;
    }

    private void FilterProject(object sender, TextChangedEventArgs e)
    {
        // The filter reads the text box itself, so a text change only has to re-run it.
        _cv?.Refresh();
    }

    private bool GroupFilterFunc(object o)
    {
        // The view model's filter runs first and can reject an item; with no view model or no
        // filter function, every item moves on to the text check.
        if (_context?.FilterFunc?.Invoke(o) == false)
            return false;
        // Text filtering starts at three characters: "ab" keeps everything, while "abc" keeps
        // projects whose name or description contains it, ignoring case.
        if (FilterBox.Text.Length < 3)
            return true;
        var filter = FilterBox.Text;
        if (filter == "")
            return true;

        // While a text filter is active, items that are not generic projects are hidden.
        if (o is not IGTGenericProject data)
            return false;

        return FieldContains(data.Name, filter) || FieldContains(data.Description, filter);
    }

    /// <summary>
    /// Adapts the messenger handler signature to the shared refresh.
    /// </summary>
    private void Refresh(object recipient, GTSortChangedMessage obj)
    {
        Refresh();
    }

    private void Refresh(object recipient, GTReloadProjectGridMessage obj)
    {
        Refresh();
    }

    private void Refresh()
    {
        GroupChanged();
    }

    private void Reload(object recipient, GTDatabaseLoaded obj)
    {
        // Reloads projects into the view model before filtering again.
        _context?.LoadProjects();
        Refresh();
    }

    private void RemoveFromGrouping(object sender, RoutedEventArgs e)
    {
        // Needs both a selected project and a current grouping; otherwise it does nothing.
        if (_context?.SelectedPrj == null || _context.CurrentGrouping == null)
            return;
        SutDbContext.Db.RemoveProjFromGrouping(_context.CurrentGrouping, _context.SelectedPrj);
        // Re-runs the filter after the database change.
        _cv.Refresh();
    }

    /// <summary>
    /// Saves the current grouping; when the change comes from a color picker it also broadcasts a
    /// sort-changed message, which this view handles by refreshing.
    /// </summary>
    private void Save(object sender, object e)
    {
        var model = _context?.CurrentGrouping;
        if(model != null)
            SutDbContext.Db.SaveProjectGrouping(model);
        if(sender is ColorPicker)
            GTMessenger.Send(new GTSortChangedMessage());
    }
}
