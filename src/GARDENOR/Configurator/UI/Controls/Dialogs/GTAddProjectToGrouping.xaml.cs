/*
 * Lists projects that are not yet in a given project grouping and adds the selected ones to it.
 * Apply adds the projects and reloads the candidates while the dialog stays open. Save adds them
 * and then closes. After an add, a GTReloadProjectGridMessage is broadcast so other views can
 * reload their project grids. Close clears the shared project search, hides the top flyout and
 * finally invokes the caller's callback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ViewModel;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

/// <summary>
///     Interaction logic for GTAddProjectToGrouping.xaml
/// </summary>
public partial class GTAddProjectToGrouping : UserControl
{
    private readonly GTProjectGroupingDto _group;
    /// <summary>
    /// The caller supplies this callback, and Close invokes it as its last step, after the search
    /// reset and the flyout message.
    /// </summary>
    private readonly Action _onClose;

    public GTAddProjectToGrouping(GTProjectGroupingDto group, Action onClose)
    {
        InitializeComponent();
        _group = group;
        _onClose = onClose;
        GroupMember = new GTProjectGroupEntryViewModel();

        GroupMemberControl.ItemsSource = GroupMember;
        var currentSearch = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTCurrentSearchViewModel>();
        if (currentSearch != null) currentSearch.ProjectSearch = string.Empty;
        LoadProjects();
        ChangeSelectionState(null, null);
    }

    internal GTProjectGroupEntryViewModel GroupMember { get; }

    /// <summary>
    /// Each selected project is passed with its id and ProjectType to OnAddProjectToGrouping for
    /// _group. Then the buttons are recomputed and the reload message is sent.
    /// </summary>
    private void AddUsers()
    {
        // ToList snapshots the selection before the add calls run.
        foreach (var project in GroupMember.Where(x => x.IsSelected)
                     .ToList()) GTProjectGroupEntryViewModel.OnAddProjectToGrouping(project.Id, project.ProjectType, _group);
        ChangeSelectionState(null, null);
        GTMessenger.Send<GTReloadProjectGridMessage>();
    }

    private void Apply(object sender, RoutedEventArgs e)
    {
        AddUsers();
        // Reloading through LoadAllProjectsNotInGrouping drops the projects just added from the
        // candidate list.
        LoadProjects();
    }

    private void ChangeSelectionState(object sender, RoutedEventArgs e)
    {
        // A button is enabled only while at least one project is selected, so an empty list leaves
        // both disabled.
        SaveButton.IsEnabled = GroupMember.Any(x => x.IsSelected);
        ApplyButton.IsEnabled = GroupMember.Any(x => x.IsSelected);
    }

    private void Close(object sender, RoutedEventArgs e)
    {
        var currentSearch = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTCurrentSearchViewModel>();
        if (currentSearch != null) currentSearch.ProjectSearch = string.Empty;
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
        _onClose();
    }

    private static bool FieldContains(string? fieldText, string filter)
    {
        // The test is case-insensitive through upper-casing, and a null field counts as no match.
        return fieldText?.ToUpper().Contains(filter.ToUpper()) ?? false;
    }

    private void FilterProjects(object sender, TextChangedEventArgs e)
    {
        var itemsSource = GroupMemberControl?.ItemsSource;
        if (itemsSource is null) return;

        var filterView = CollectionViewSource.GetDefaultView(itemsSource);
        // Filtering starts at three characters; shorter text shows every project.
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
            // Only Name and Comment are searched, and items of any other type are hidden.
            filterView.Filter = o =>
            {
                if (o is not GARDENOR.Shared.DB.DTO.GTSimpleProjectDto entryDto) return false;

                return FieldContains(entryDto.Name, filterText)
                       || FieldContains(entryDto.Comment, filterText);
            };
        }
    }

    private void LoadProjects()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => { GroupMember.LoadAllProjectsNotInGrouping(_group); });
    }

    private void Save(object sender, RoutedEventArgs e)
    {
        // The list is not reloaded here because the dialog closes right away.
        AddUsers();
        Close(sender, e);
    }
}
