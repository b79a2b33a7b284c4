/*
 * Browses, creates, copies and deletes CAD projects grouped by application. The constructor fills
 * the group list, sorted by Pos and then Name, with one GTProjectGroup per project kind. Each
 * group carries the creator used for new and copied projects, and the constructor selects the
 * first group. Selecting a group stores its name in _selectedGroup, which LoadProjects passes to
 * the GTFilteredProjects view model to fill the project list. Selecting a project stores it in
 * _currentSelectedProject and shows its ConfigArea. Copy and delete use the store that matches the
 * project's runtime type, then broadcast GTProjectChangedMessage, which this page also receives
 * and handles by reloading its list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using App_AutoCad.DApp.AutoCad.Enums;
using App_CED.Database;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.Database;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Core;
using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.FreeStyle;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ValidationContext;
using MahApps.Metro.Controls.Dialogs;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using GTCreoAppId = Api.Enums.SUT.GTCreoAppId;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaction logic for GTProjectUi.xaml
    /// </summary>
    public partial class GTProjectUi : GTGenericBrowserPage
    {
        /// <summary>
        /// The project whose config area is shown; cleared only indirectly, and copy and delete
        /// do nothing while it is null.
        /// </summary>
        private IGTGenericProject _currentSelectedProject;

        /// <summary>
        /// Backing collection for GtGroups, filled by the constructor.
        /// </summary>
        private readonly GARDENOR.ViewModel.GTGroupViewModel _groups = new();
        /// <summary>
        /// Each context is created only on first access through its property; the SUT context
        /// serves the free-style (default) branch of copy and delete.
        /// </summary>
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;



        /// <summary>
        /// Name of the selected group, passed to GetProjectsForGroup; after a group change with
        /// nothing selected it is an empty string.
        /// </summary>
        private string _selectedGroup;
        /// <summary>
        /// Set once the project view's sort descriptions are installed, so later LoadProjects calls
        /// only refresh the view instead of rebuilding the sort.
        /// </summary>
        private bool _sortIsInit;

        #region Setup

        public GTProjectUi()
        {
            InitializeComponent();

            GTContextProvider.LazyLoadContext.Globals.Value.TelemetryProxy.SendStoryLine("Projects_Click", "");
            Init(HelpBrowser);

            // The page is its own recipient for project changes, so copy and delete reach
            // LoadProjects through this registration; both registrations are removed on unload.
            GTMessenger.Register<GTProjectChangedMessage>(this, LoadProjects);
            GTMessenger.Register<GTSortChangedMessage>(this, RefreshView);
            GtGroups.ItemsSource = _groups;

            // One view model instance serves both the grid and the filter box, so filter input
            // acts on the same object whose projects are listed; LoadProjects reaches it through
            // GtProjectList.DataContext.
            var viewModel = new GTFilteredProjects();
            GtProjectGrid.DataContext = viewModel;
            FilterBox.DataContext = viewModel;

            // Sorting by Pos, then Name, orders groups by the numbers assigned below rather than
            // by insertion order; Name only breaks ties.
            CollectionViewSource.GetDefaultView(GtGroups.ItemsSource).SortDescriptions.Add(new SortDescription("Pos", ListSortDirection.Ascending));
            CollectionViewSource.GetDefaultView(GtGroups.ItemsSource).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            foreach (GTCreoAppId groups in Enum.GetValues(typeof(GTCreoAppId)))
            {
                // Each Creo app id becomes a group whose Pos is the enum's numeric value, with a
                // creator looked up per id.
                _groups.Add(new GTProjectGroup(GTEnumHelperUtil.GetStringAttribute(groups), (int)groups, true, GTProjectEnumHelper.GetProjectCreator(groups), GTGroupType.Project));
            }
            
            _groups.Add(new GTProjectGroup("Creo Elements/Direct Modeling", 10, true, new GTModelingProjectCreator(), GTGroupType.Project));
            _groups.Add(new GTProjectGroup("SolidWorks", 12, true, new GTSolidWorksProjectCreator(), GTGroupType.Project));
            _groups.Add(new GTProjectGroup("Inventor", 14, true, new GTInventorProjectCreator(), GTGroupType.Project));

            foreach (GTAutoCadAppId autocadGroups in Enum.GetValues(typeof(GTAutoCadAppId)))
            {
                // AutoCad groups are placed from 16 upward by enum value, e.g. a value of 2 gives
                // Pos 18; each group gets its own GTAutoCadProjectCreator.
                _groups.Add(new GTProjectGroup(GTEnumHelperUtil.GetStringAttribute(autocadGroups), 16 + (int)autocadGroups, true, new GTAutoCadProjectCreator(), GTGroupType.Project));
            }

            _groups.Add(new GTProjectGroup("Apps", 20, true, new GTFreeStyleProjectCreator(), GTGroupType.Project));


            // Guard for an empty list; otherwise index 0 of the sorted view, the group with the
            // lowest Pos, becomes the selection.
            if (GtGroups.Items.Count <= 0)
            {
                return;
            }

            GtGroups.SelectedIndex = 0;
            _selectedGroup = ((GTProjectGroup)GtGroups.SelectedItem).Name;
        }
        
        #endregion Setup

        #region Actions

        /// <summary>
        /// Handler for GTProjectChangedMessage: rebuilds the list for the current group and
        /// refreshes the sorted view.
        /// </summary>
        private void LoadProjects(object recipient, GTProjectChangedMessage obj)
        {
            LoadProjects();
            RefreshView();
        }

        private void CopyProjectAction(object sender, RoutedEventArgs e)
        {
            // The selected group supplies the creator; with no group selected, copy stays null and
            // the selection below is cleared.
            var creator = GtGroups.SelectedItem as GTProjectGroup;

            if (_currentSelectedProject == null)
                return;

            // The project is read again by key from the store matching its runtime type before
            // copying; any type not listed falls to the free-style store in the SUT database.
            var copy = _currentSelectedProject switch
            {
                GTCreoProject creoProject => creator?.Creator.Copy(new GTCreoDatabase().GetProjectById(_currentSelectedProject.GetKey())),
                GTModelingProject modelingProject => creator?.Creator.Copy(new GTCedDatabase().GetProjectById(_currentSelectedProject.GetKey())),
                GTSolidWorksProject solidworksProject => creator?.Creator.Copy(new GTSolidWorksDatabase().GetProjectById(_currentSelectedProject.GetKey())),
                GTInventorProject inventorProject => creator?.Creator.Copy(new GTInventorDatabase().GetProjectById(_currentSelectedProject.GetKey())),
                GTAutoCadProject autocadProject => creator?.Creator.Copy(new GTAutoCadDatabase().GetProjectById(_currentSelectedProject.GetKey())),
                _ => creator?.Creator.Copy(SutDbContext.Db.GetFreeStyleProjectById(_currentSelectedProject.GetKey())),
            };


            // Sent before the copy is selected; this page's own handler reloads the list in
            // response.
            GTMessenger.Send(new GTProjectChangedMessage());
            var newCopiedProject = copy;
            _currentSelectedProject = newCopiedProject;
            GtProjectList.SelectedItem = newCopiedProject;
        }

        private void CreateNewProjectAction(object sender, RoutedEventArgs e)
        {
            var creator = GtGroups.SelectedItem as GTProjectGroup;

            // CreateNew receives the group itself; this method neither reloads the list nor
            // changes the selection.
            creator?.Creator.CreateNew(creator);
        }

        private void DeleteProjectAction(object sender, RoutedEventArgs e)
        {
            if (_currentSelectedProject == null)
                return;

            // Asks for confirmation, showing the project's display name; all deleting happens in
            // the callback.
            GTMessenger.Send(new GTAskUserMessage("Delete_Project", "Delete_Project_Permanent", null, _currentSelectedProject.DisplayName,
                MessageDialogStyle.AffirmativeAndNegative, result =>
                {
                    if (result != MessageDialogResult.Affirmative)
                        return;

                    // The switch reads _currentSelectedProject when the dialog answers, not when
                    // the button was clicked. If the selection changed in between, the newly
                    // selected project is deleted. Each branch deletes by key from the matching
                    // store, then removes the project from GTProjectRegistry when one is
                    // registered in Ioc.Default.
                    switch (_currentSelectedProject)
                    {
                        case GTCreoProject creoProject:
                            new GTCreoDatabase().DeleteProjectById(_currentSelectedProject.GetKey());
                            Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_currentSelectedProject);
                            break;

                        case GTModelingProject modelingProject:
                            new GTCedDatabase().DeleteProjectById(_currentSelectedProject.GetKey());
                            Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_currentSelectedProject);
                            break;

                        case GTSolidWorksProject solidworksProject:
                            new GTSolidWorksDatabase().DeleteProjectById(_currentSelectedProject.GetKey());
                            Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_currentSelectedProject);
                            break;

                        case GTInventorProject inventorProject:
                            new GTInventorDatabase().DeleteProjectById(_currentSelectedProject.GetKey());
                            Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_currentSelectedProject);
                            break;

                        case GTAutoCadProject autoCadProject:
                            new GTAutoCadDatabase().DeleteProjectById(_currentSelectedProject.GetKey());
                            Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_currentSelectedProject);
                            break;

                        default:
                            SutDbContext.Db.DeleteFreeStyleProjectById(_currentSelectedProject.GetKey());
                            Ioc.Default.GetService<GTProjectRegistry>()?.RemoveId(_currentSelectedProject);
                            break;
                    }

                    // Triggers LoadProjects on this page, so the deleted project leaves the list.
                    GTMessenger.Send(new GTProjectChangedMessage());
                },
                GTAskUserMessage.OkCancelDialogSettings));
        }

        private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            // When collapsed, the help browser column shrinks to a fixed width of 26.
            BrowserGrid.Width = new GridLength(26);
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            // When expanded, it takes 5 star shares of the available width, capped at 450.
            BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
            BrowserGrid.MaxWidth = 450;
        }

        private void GTProjectUi_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unregistering stops messages from reaching a page that is no longer shown; the view
            // model is disposed before the page itself.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                GTMessenger.Unregister<GTProjectChangedMessage>(this);
                GTMessenger.Unregister<GTSortChangedMessage>(this);

                ((GtProjectList.DataContext as GTFilteredProjects))?.Dispose();
                Dispose(true);
            });
        }

        private void LoadProjectData()
        {
            // Shows the selected project's own config view, or clears the area when nothing is
            // selected.
            GtConfigArea.Content = _currentSelectedProject?.ConfigArea;
        }

        private void LoadProjects()
        {
            // The old config area is cleared first, so it never shows a project from the previous
            // list.
            GtConfigArea.Content = null;
            (GtProjectList.DataContext as GTFilteredProjects)?.GetProjectsForGroup(_selectedGroup, false);
            GtProjectList.ItemsSource = (GtProjectList.DataContext as GTFilteredProjects)?.AllProjects;

            // With no selection the first project is picked; this may raise
            // OnProjectSelectionChanged.
            if (GtProjectList.SelectedIndex == -1)
            {
                GtProjectList.SelectedIndex = 0;
            }

            // Stops when the view model produced no list, leaving the current project unchanged.
            if (GtProjectList.ItemsSource == null)
            {
                return;
            }

            // The current project follows whatever the list now has selected, which can be null
            // for an empty list.
            _currentSelectedProject = (IGTGenericProject)GtProjectList.SelectedItem;
            LoadProjectData();

            // After the first run the sort descriptions already exist, so a refresh reapplies them
            // to the reloaded items.
            if (_sortIsInit)
            {
                CollectionViewSource.GetDefaultView(GtProjectList.ItemsSource).Refresh();
                return;
            }

            // First run: replaces any sort on the project view with the shared descriptions from
            // GTProjectSortingHelper.
            var view = CollectionViewSource.GetDefaultView(GtProjectList.ItemsSource) as CollectionView;
            view.SortDescriptions.Clear();
            foreach (var sortDescription in GTProjectSortingHelper.PrjSortDescriptions)
            {
                view.SortDescriptions.Add(sortDescription);
            }

            _sortIsInit = true;
            RefreshView();
        }

        private void OnGroupFocused(object sender, SelectionChangedEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Falls back to an empty name when no group is selected, so the view model is then
                // asked for an empty group name.
                _selectedGroup = (GtGroups.SelectedItem as GTProjectGroup)?.Name ?? "";
                GtConfigArea.Content = null;
                LoadProjects();
                RefreshView();
            });
        }

        private void OnProjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // No added item while a project is current means the selection was emptied, as
                // happens when the list is reloaded. The project is then looked up by key and
                // reselected, so the choice survives reloads.
                if (_currentSelectedProject != null && e.AddedItems.Count == 0)
                {
                    var itemCollection = (e.OriginalSource as ListView)?.Items;

                    // When found, the reselection raises this handler again with an added item, so
                    // nothing more is done here.
                    if (itemCollection != null && SearchSelectedItem(itemCollection))
                    {
                        return;
                    }
                }

                // Reached for ordinary selections and when the old project is no longer in the
                // list.
                SetCurrentSelectedItem(e);
            });
        }

        private void RefreshView(object recipient, GTSortChangedMessage obj)
        {
            RefreshView();
        }

        private void RefreshView()
        {
            var view = CollectionViewSource.GetDefaultView(GtProjectList.ItemsSource);
            view?.Refresh();
        }

        private void Resort(object sender, RoutedEventArgs e)
        {
            // This page only asks; resetting is left to a handler of GTResetProjectSort, and the
            // page refreshes when GTSortChangedMessage arrives.
            GTMessenger.Send(new GTAskUserMessage("Ask_Sorting_Projects_Title", "Ask_Sorting_Projects_Msg", MessageDialogStyle.AffirmativeAndNegative, result =>
            {
                if (result != MessageDialogResult.Affirmative)
                    return;

                GTMessenger.Send(new GTResetProjectSort());
            }, GTAskUserMessage.OkCancelDialogSettings));
        }

        #endregion Actions

        #region MVVM

        private bool SearchSelectedItem(IEnumerable itemCollection)
        {
            try
            {
                // First throws when no item has the current key; the catch turns that into false,
                // so the caller falls through to a normal selection update.
                var currentSelectedItem = itemCollection
                    .Cast<object>()
                    .First(item =>
                    (item as IGTGenericProject)?.GetKey() == _currentSelectedProject.GetKey());

                GtProjectList.SelectedItem = currentSelectedItem;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void SetCurrentSelectedItem(SelectionChangedEventArgs e)
        {
            // Switching away from a current project reloads the project list for the group first.
            if (_currentSelectedProject != null && e.RemovedItems.Count > 0)
            {
                LoadProjects();
            }

            // An empty list keeps the previous current project.
            if (GtProjectList.Items.Count <= 0)
            {
                return;
            }

            // A non-project item yields null, which clears the config area.
            _currentSelectedProject = GtProjectList.SelectedItem as IGTGenericProject;
            LoadProjectData();
            RefreshView();
        }

        #endregion MVVM
    }
}
