/*
 * Presents the project registry as a filtered, sortable WPF collection view and lets users reorder
 * projects in it by drag and drop. The constructor wraps the registry in a CollectionViewSource
 * whose Filter event runs ApplyFilter; the Filter, GroupingId and SearchString setters refresh the
 * view so that every project is filtered again. ApplyFilter chooses between group-name matching in
 * admin mode and grouping-membership rules that depend on the hidden flag and the system setting
 * for invalid projects. Drop and ResetSortOrder renumber SortPos on the visible projects, hand
 * each value to a sortable view model, and then send GTSortChangedMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CommunityToolkit.Mvvm.DependencyInjection;
using Api.Enums.SUT;
using Database.Model.Templates.System;
using GongSolutions.Wpf.DragDrop;
using GARDENOR.Configurator.UI;
using GARDENOR.Core;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.ViewModel;


namespace GARDENOR.Shared.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTFilteredProjects : GTBindableBaseNoValidation, IDropTarget, IDisposable
    {
        private readonly GTGroupingViewModel _groupingViewModel;
        private readonly GTProjectRegistry _projects;
        /// <summary>
        /// Group name that a project's group must equal, used only in admin mode.
        /// </summary>
        private string _filter;
        private long _groupingId;
        
        /// <summary>
        /// Set only by the GetProjectsForGroup overloads; ApplyFilter reads it to decide whether
        /// hidden projects pass.
        /// </summary>
        private bool _showHidden;
        private CollectionViewSource _filteredProjects;
        private GTProjectGrouping _groupingType;
        private IGTGenericProject _selectedProject;

        /// <summary>
        /// Narrows the admin-mode results once it has three or more characters.
        /// </summary>
        private string _searchString;

        public GTFilteredProjects()
        {
            _groupingViewModel = Ioc.Default.GetService<GTGroupingViewModel>();
            _projects = Ioc.Default.GetService<GTProjectRegistry>();
            // ApplyFilter is attached only here, to this CollectionViewSource instance.
            _filteredProjects = new CollectionViewSource { Source = _projects };
            _filteredProjects.Filter += ApplyFilter;
            // A GTResetProjectSort message rebuilds the sort order alphabetically through
            // ResetSortOrder.
            GTMessenger.Register<GTResetProjectSort>(this, ResetSortOrder);
        }
        
        public ICollectionView AllProjects
        {
            // Enumerating this view yields only the projects ApplyFilter accepted, in the current
            // sort order.
            get { return FilteredProjects.View; }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                // The refresh runs ApplyFilter on every item again, even when the value is
                // unchanged.
                OnFilterChanged();
            }
        }

        public CollectionViewSource FilteredProjects
        {
            get
            {
                return _filteredProjects;
            }
            set
            {
                _filteredProjects = value;
            }
        }
        
        public long GroupingId
        {
            get
            {
                return _groupingId;
            }
            set
            {
                _groupingId = value;
                OnFilterChanged();
            }
        }
        public GTProjectGrouping GroupingType
        {
            get { return _groupingType; }
            // This setter does not refresh, so a new value only takes effect at the next refresh.
            set { _groupingType = value; }
        }
        
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                SetProperty(ref _searchString, value);
                // The refresh comes after the value is stored because ApplyFilter reads
                // SearchString.
                AllProjects.Refresh();
            }
        }

        public IGTGenericProject SelectedProject
        {
            get
            {
                return _selectedProject;
            }
            set
            {
                _selectedProject = value;
            }
        }
        
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        

        
        public void DragEnter(IDropInfo dropInfo)
        {
            // nothing
        }

        public void DragOver(IDropInfo dropInfo)
        {
            // Any drag over the list shows an insert marker and a move effect, whatever data is
            // dragged.
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            dropInfo.Effects =  DragDropEffects.Move;
        }

        public void DragLeave(IDropInfo dropInfo)
        {
            // nothing
        }

        public void Drop(IDropInfo dropInfo)
        {
            // Drops of anything that is not a project are ignored.
            if (!(dropInfo.Data is IGTGenericProject draggedProject)) 
                return;
            
            // Relies on SortPos matching the dragged item's index in the view: removing the item
            // shifts the later items up by one, so with SortPos 1 and InsertIndex 4 the item lands
            // at index 3.
            var insertIndex = dropInfo.InsertIndex > draggedProject.SortPos 
                ? dropInfo.InsertIndex - 1 
                : dropInfo.InsertIndex;

            // Snapshot of the visible projects in view order; the as cast gives null for items
            // that are not projects.
            var allProjectList = AllProjects
                .Cast<object>()
                .Select(o => o as IGTGenericProject).ToList();
            
            allProjectList.Remove(draggedProject);
            // A value of -1 puts the item first; an index past the end appends it, because
            // List.Insert throws for an index greater than Count (a list of 5 with index 7 falls
            // back to Add).
            if (insertIndex == -1)
            {
                allProjectList.Insert(0, draggedProject);
            }
            else if (insertIndex > allProjectList.Count)
            {
                allProjectList.Add(draggedProject);
            }
            else
            {
                allProjectList.Insert(insertIndex, draggedProject);
            }

            // A single sortable view model is reused, loaded with FetchData for each project
            // before that project's SortPos is assigned.
            var sortable = draggedProject.GetNewSortableViewModel();
            foreach (var prj in AllProjects.Cast<object>()
                         .Select(prj => prj as IGTGenericProject).ToList())
            {
                // Each visible project gets its index in the reordered list, so positions run from
                // 0 to n-1; projects the filter hides are not renumbered.
                prj.SortPos = allProjectList.IndexOf(prj);
                sortable.FetchData(prj.Id);
                sortable.SortPos = prj.SortPos;
            }

            // Sent only after every visible position has been updated.
            GTMessenger.Send<GTSortChangedMessage>();
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released.
            if(disposing)
            {
                ReleaseUnmanagedResources();
            }
        }
        
        public void GetProjectsForGroup(string text, bool showHidden = false)
        {
            // The flag is set before Filter because the Filter setter already refreshes the view;
            // the explicit refresh runs the filter a second time.
            _showHidden = showHidden;
            Filter = text;
            FilteredProjects.View.Refresh();
        }

        /// <summary>
        /// GroupingId is assigned after the hidden flag and the grouping type because its setter
        /// refreshes the view.
        /// </summary>
        public void GetProjectsForGroup(long groupingId, GTProjectGrouping groupType, bool showHidden = false)
        {
            _showHidden = showHidden;
            GroupingType = groupType;
            GroupingId = groupingId;
            
            // Runs after the GroupingId setter has refreshed the view, so only the projects
            // accepted for the new grouping receive the grouping id, cast to int.
            foreach (var project in AllProjects.Cast<object>().Select(prj => prj as IGTGenericProject))
            {
                project.StarterGroupPos = (int) groupingId;
                project.StarterGroupPos = (int) groupingId;
            }
        }

        private void ApplyFilter(object sender, FilterEventArgs e)
        {
           
            // Direct cast: any item in the source that is not an IGTGenericProject throws
            // InvalidCastException here.
            var prj = (IGTGenericProject) e.Item;
            // Unknown, Favorite and Custom groupings show projects of every default grouping; any
            // other grouping only shows projects whose default grouping matches it.
            var displayAll = GroupingType == GTProjectGrouping.Unknown ||
                             GroupingType == GTProjectGrouping.Favorite || GroupingType == GTProjectGrouping.Custom
                             || prj.GetDefaultGrouping() == GroupingType;
            // With no standard system environment, the setting counts as Inherit and the
            // error-excluding branches below apply.
            var showInvalidProjects = 
                ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>() == null
                ? GTDisplayProjects.Inherit 
                : ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DisplayInvalidProjects;
            // In admin mode only the group name and the search string count; grouping id, hidden
            // state and errors are ignored.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                e.Accepted = prj.GetGroup()?.Name == Filter;
                if (SearchString?.Length >= 3)
                {
                    // there is a search string, so only projects with matching names stay visible
                    if (e.Accepted)
                    {
                        // string.Contains is ordinal and case-sensitive; a two-character search
                        // such as "ab" does not narrow the list.
                        e.Accepted = prj.Name.Contains(SearchString);
                    }
                }
            }
            else if (showInvalidProjects != GTDisplayProjects.Inherit && _showHidden)
            {
                // With a setting other than Inherit and hidden projects shown, projects with
                // errors and hidden projects both pass.
                e.Accepted = 
                    displayAll && 
                    _groupingViewModel.CheckProjectBelongsToGroup(GroupingId, prj.Id, prj.ProjectType);
            } else if (showInvalidProjects != GTDisplayProjects.Inherit && !_showHidden)
            {
                // With a setting other than Inherit, projects with errors still pass, but hidden
                // ones are dropped.
                e.Accepted = 
                    displayAll && 
                    _groupingViewModel.CheckProjectBelongsToGroup(GroupingId, prj.Id, prj.ProjectType) &&
                    !prj.IsHidden;
            }
            else if (_showHidden)
            {
                // With Inherit and hidden projects shown, only projects with errors are dropped.
                e.Accepted = 
                    displayAll && 
                    _groupingViewModel.CheckProjectBelongsToGroup(GroupingId, prj.Id, prj.ProjectType) &&
                    !prj.HasErrors;
            }
            else
            {
                // With Inherit and no hidden projects, both projects with errors and hidden
                // projects are dropped.
                e.Accepted = 
                    displayAll && 
                    _groupingViewModel.CheckProjectBelongsToGroup(GroupingId, prj.Id, prj.ProjectType) &&
                    !prj.HasErrors && 
                    !prj.IsHidden;
            }
        }

        
        private void OnFilterChanged()
        {
            FilteredProjects.View.Refresh();
        }

        private void ReleaseUnmanagedResources()
        {
            // The handler is removed through the UI dispatcher because CollectionViewSource is a
            // DependencyObject; any exception there is swallowed.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                try
                {
                    FilteredProjects.Filter -= ApplyFilter;
                }
                catch
                {
                    // ignored
                }
            });
        }

        private void  ResetSortOrder(object recipient, GTResetProjectSort obj)
        {
            // The two project sort descriptions are removed before the new positions are computed,
            // and all sort descriptions are replaced below.
            AllProjects.SortDescriptions.Remove(GTProjectSortingHelper.ProjectSortDescriptions[0]);
            AllProjects.SortDescriptions.Remove(GTProjectSortingHelper.ProjectSortDescriptions[1]);
            var sortNo = 0;
            // Orders by DisplayName, then PrjName, so "Beta" and "Alpha" get positions 1 and 0.
            var prjSorted = AllProjects.Cast<object>()
                .Select(prj => prj as IGTGenericProject).OrderBy(x => x.DisplayName).ThenBy(x => x.PrjName);
            foreach (var prj in prjSorted)
            {
                // Each project gets its own sortable view model, loaded by id, and the same number
                // is written to it and to the project.
                var srt = prj.GetNewSortableViewModel();
                srt.FetchData(prj.Id);
                srt.SortPos = sortNo;
                prj.SortPos = sortNo;
                sortNo++;
            }

            // DeferRefresh combines the clear and the adds into a single refresh when the block
            // ends.
            using (AllProjects.DeferRefresh())
            {
                AllProjects.SortDescriptions.Clear();
                foreach (var sortDesc in GTProjectSortingHelper.PrjSortDescriptions)
                {
                    AllProjects.SortDescriptions.Add(sortDesc);
                }
            }

            // The sort-change message goes out through the UI dispatcher helper.
            GTDispatcherHelper.CheckBeginInvokeOnUI(GTMessenger.Send<GTSortChangedMessage>);
        }
    }
}
