/*
 * Lists projects that are not restricted and adds the selected ones to the root of the project
 * tree through the SUT database context. Each selected project is marked with
 * SetProjectRestriction(true) before AddPrjToRoot is called. Afterwards, the container's
 * draggable-project and project-tree view models are refreshed. The candidate list is held in
 * _prjs and rebuilt by a fresh query on every load. Both Save and Apply add the projects; Apply
 * then reloads, and Save then closes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Context;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

/// <summary>
///     Interaction logic for GTAddProjectToOrgChart.xaml
/// </summary>
public partial class GTAddProjectToOrgChart : UserControl
{
    /// <summary>
    /// LoadProjects replaces this collection and rebinds it to ProjectGrid, so selection state
    /// lives on the items of the current collection.
    /// </summary>
    private ObservableCollection<GARDENOR.Shared.DB.DTO.GTSimpleProjectDto> _prjs;

    /// <summary>
    /// The contexts come from GTContextProvider as Lazy values, so each is created only on its
    /// first access.
    /// </summary>
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    public GTAddProjectToOrgChart()
    {
        InitializeComponent();

        var currentSearch = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTCurrentSearchViewModel>();
        if (currentSearch != null) currentSearch.ProjectSearch = string.Empty;
        // LoadProjects must run before ChangeSelectionState, because _prjs stays null until it is
        // loaded and the selection check reads it.
        LoadProjects();
        ChangeSelectionState(null, null);
    }

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    private void AddPrjs()
    {
        // The selection is copied before the loop, so the collection's enumeration is not affected
        // while projects are added.
        var selectedPrjs = _prjs.Where(x => x.IsSelected).ToList();
        foreach (var prj in selectedPrjs)
        {
            // The restriction flag is set before the add, on the same DTO that is passed to
            // AddPrjToRoot.
            prj.SetProjectRestriction(true);
            SutDbContext.Db.AddPrjToRoot(prj);
        }

        ChangeSelectionState(null, null);
        // Both view models come from the container, and each refresh is skipped when that view
        // model is not registered.
        CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTDraggableProjectViewModel>()?.Fetch();
        CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTPrjTreeViewModel>()?.Reload();
    }

    private void Apply(object sender, RoutedEventArgs e)
    {
        AddPrjs();
        // A fresh GetAllProjectsNotRestricted query builds a new collection, so any selection left
        // in the old one is discarded.
        LoadProjects();
    }

    private void ChangeSelectionState(object sender, RoutedEventArgs e)
    {
        // Each button is enabled only while at least one loaded project is selected.
        SaveButton.IsEnabled = _prjs.Any(x => x.IsSelected);
        ApplyButton.IsEnabled = _prjs.Any(x => x.IsSelected);
    }

    /// <summary>
    /// Unlike the grouping dialog, this one has no close callback. It only clears the shared
    /// project search and sends the flyout message.
    /// </summary>
    private void Close(object sender, RoutedEventArgs e)
    {
        var currentSearch = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTCurrentSearchViewModel>();
        if (currentSearch != null) currentSearch.ProjectSearch = string.Empty;
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
    }

    private static bool FieldContains(string? fieldText, string filter)
    {
        // A null field never matches, and the comparison ignores case by upper-casing both
        // strings.
        return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
    }

    private void FilterProjects(object sender, TextChangedEventArgs e)
    {
        var itemsSource = ProjectGrid?.ItemsSource;
        if (itemsSource is null) return;

        var filterView = CollectionViewSource.GetDefaultView(itemsSource);
        // Fewer than three characters clears the filter, so typing "ab" still shows all projects.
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
            filterView.Filter = o =>
            {
                // Only Name and Comment are searched, and items of any other type are hidden.
                if (o is not GARDENOR.Shared.DB.DTO.GTSimpleProjectDto entryDto) return false;

                return FieldContains(entryDto.Name, filterText)
                       || FieldContains(entryDto.Comment, filterText);
            };
        }
    }

    private void LoadProjects()
    {
        _prjs = new ObservableCollection<GARDENOR.Shared.DB.DTO.GTSimpleProjectDto>(SutDbContext.Db.GetAllProjectsNotRestricted());
        // Assigning a new collection replaces ProjectGrid's item source, so a filter set earlier
        // on the old collection's view no longer applies.
        ProjectGrid.ItemsSource = _prjs;
    }

    private void Save(object sender, RoutedEventArgs e)
    {
        // Adds and then closes without reloading, since the dialog is being hidden.
        AddPrjs();
        Close(sender, e);
    }
}
