/*
 * Shows the projects of the selected project group and starts one on double-click, middle-click or
 * Enter, checking the project's errors, sync state, Creo start key and license first. It also
 * keeps a stack of child-unit settings panels below the first visible current unit. The
 * constructor registers messenger handlers that drive the rest: group changes refresh the group
 * view, finished validation re-filters projects and restores a selection, personal-settings and
 * unit messages rebuild the child-unit panels, and language changes and renders rebuild the
 * settings and user menu entries. Project lists come from one GTFilteredProjects instance that is
 * the ListView's DataContext and is disposed in Dispose. Most handlers queue their work through
 * GTDispatcherHelper.CheckBeginInvokeOnUI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Core;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.Config.Model;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Starter.UI.Dialogs;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using Shared.Threading;
using Shared.Util;
using Shared.ViewModel;
using GTDisplayProjects = Api.Enums.SUT.GTDisplayProjects;
using SvgImage = SVGImage.SVG.SVGImage;

namespace GARDENOR.Starter.UI
{
    public partial class GTUserClient : Page, IDisposable
    {
        /// <summary>
        /// Shared lazily created contexts from GTContextProvider; the page reads them only through
        /// the private properties further down, so each is resolved on first use.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        /// <summary>
        /// Runs a 300 ms window after a single click; its tick stops the timer and clears
        /// _isDoubleClick.
        /// </summary>
        private readonly DispatcherTimer _clickTimer;
        /// <summary>
        /// Grouping view model from the IoC container; CheckSelection and CheckNewSelection read
        /// its ProjectGrouping list and may set its SelectedGroup.
        /// </summary>
        private readonly GTGroupingViewModel _groups;
        /// <summary>
        /// Default view over the group list, sorted by Pos then Name and filtered on ShowInApp in
        /// the constructor.
        /// </summary>
        private readonly CollectionView _gView;
        private readonly GTFilteredProjects _projectsSource;
        /// <summary>
        /// Stays null when PrjView.ItemsSource is not a ListCollectionView; SelectionChanged uses
        /// it null-conditionally.
        /// </summary>
        private readonly ListCollectionView _pView;
        private bool _isDoubleClick;
        /// <summary>
        /// Last project known to be selected; after the list is rebuilt it is looked up again by
        /// ProjectType and Id.
        /// </summary>
        private IGTGenericProject _selectedPrj;
        /// <summary>
        /// Name of the group whose projects are shown; an empty name, or one no longer in
        /// ProjectGrouping, makes CheckSelection run CheckNewSelection.
        /// </summary>
        private string _selectedPrjGroupName;

        public GTUserClient()
        {
            InitializeComponent();

            // 300 ms is how long a single click keeps the timer running before OnClickTimerTick
            // resets the double-click flag.
            _clickTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(300)
            };
            _clickTimer.Tick += OnClickTimerTick;

            // Each handler is registered with this page as recipient.
            GTMessenger.Register<GTLangChangedMessage>(this, ReloadMenuItems);
            GTMessenger.Register<GTPersonalSettingsChanged>(this, PersonalSettingsChanged);
            GTMessenger.Register<GARDENOR.Messages.GTLoadChildUnitSettings>(this, LoadChildUnitSettings);
            GTMessenger.Register<GARDENOR.Messages.GTReloadUnitsMessage>(this, ReloadChildUnits);
            GTMessenger.Register<GTRefreshViewMessage>(this, Refresh);
            // The filtered project source becomes the ListView's DataContext, so the handlers
            // below reach it by casting PrjView.DataContext.
            _projectsSource = new GTFilteredProjects();
            PrjView.DataContext = _projectsSource;
            // Each row shows the project with its favourite box, its error button and, while
            // selected, its customization UI (options, language, start key and the tool buttons).
            PrjView.ItemTemplate = (DataTemplate)new GARDENOR.Dict.GTCreoDict()["GTCreoProjectTemplate"];
            // Sorting is set up only when the ItemsSource is a ListCollectionView.
            if (PrjView.ItemsSource is ListCollectionView lcv)
            {
                _pView = lcv;
                foreach (SortDescription sortDescription in GARDENOR.Configurator.UI.GTProjectSortingHelper.ProjectSortDescriptions)
                {
                    _pView.SortDescriptions.Add(sortDescription);
                }

                // Live sorting re-sorts rows when one of the listed properties changes on an item,
                // without calling Refresh.
                _pView.IsLiveSorting = true;
                foreach (string dependantPropertyName in GARDENOR.Configurator.UI.GTProjectSortingHelper.LiveSortDescriptions)
                {
                    _pView.LiveSortingProperties.Add(dependantPropertyName);
                }
            }

            // Groups are shown by Pos, ties broken by Name.
            _gView = CollectionViewSource.GetDefaultView(GtGroups.ItemsSource) as CollectionView;
            _gView.SortDescriptions.Add(new SortDescription("Pos", ListSortDirection.Ascending));
            _gView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            // Hides groups whose ShowInApp is false; any item that is not a GTProjectGroupingDto
            // is hidden too, because the null-conditional yields null and falls back to false.
            _gView.Filter = o => (o as GTProjectGroupingDto)?.ShowInApp ?? false;
            GTMessenger.Register<GTProjectGroupingChanged>(this, RefreshGroups);
            GTMessenger.Register<GTProjectValidationFinished>(this, ProjectValidationFinished);
            _groups = Ioc.Default.GetService<GTGroupingViewModel>();

            GTMessenger.Register<GTAppStatusChangedMessage>(this, AfterAppStatusChanged);

            // The same resource menu is opened by hand in OnMiddleClick on a right press.
            PrjView.ContextMenu = (ContextMenu)Resources["ProjectContextMenu"];

            PrjView.Focus();

            // Counts units that are not locked and that the user's group membership allows. With
            // one such unit or none the constructor ends here and restores no last-used units; for
            // example, a user in exactly one unlocked unit skips the rest.
            int unitCount = SutDbContext.Db.GetAllUnits().Count(x => x.BlnLocked != GTYesNo.Yes && x.UserIsInGroup());
            if (unitCount <= 1)
            {
                return;
            }

            // Restores the last-used units and, if any is visible, sends a settings message for
            // the first visible one so PersonalSettingsChanged builds its child panels. Any
            // exception clears the current units and opens the multi-unit switch dialog in a top
            // flyout instead.
            try
            {
                ReLoadLastUnits();

                if (Globals.CurrentUnits.Any(x => x.IsVisible))
                {
                    GTMessenger.Send(new GTPersonalSettingsChanged(Globals.CurrentUnits.First(x => x.IsVisible)));
                }
            }
            catch
            {
                Globals.CurrentUnits.ClearUnits();
                GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTMultiUnitSwitchDialog(true), null));
            }
        }

        /// <summary>
        /// Dispose(false) returns at once, so the finalizer does no work and only an explicit
        /// Dispose releases the project source; any exception here is swallowed.
        /// </summary>
        ~GTUserClient()
        {
            try
            {
                Dispose(false);
            }
            catch
            {
                // ignored
            }
        }

        private GTAppContext AppContext => GTContextProvider.AppContext;
        private GTGlobals Globals => _globalsLazy.Value;
        private GTStarterContext StarterContext => _starterContextLazy.Value;
        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        private GTUserContext UserContext => _userContextLazy.Value;

        protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;
        private GTValidationContext ValidationContext => _validationContextLazy.Value;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit path (disposing true) disposes the filtered project source.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            _projectsSource?.Dispose();
        }

        /// <summary>
        /// Every render calls UpdateUserIcon, which queues a fresh build of the settings menu item
        /// and the user menu item.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            UpdateUserIcon();
        }

        /// <summary>
        /// Rebuilds the child-unit panels from scratch: it clears them, then walks down the tree
        /// one level per loop pass. Each pass builds a GTChildUnitsViewModel for parentId and
        /// level, stops if it has no entries, adds a panel, and continues with the children of that
        /// model's current unit. Example: starting at parent 10 and level 2 with current unit 15
        /// whose Level is 2, the next pass uses parent 15 and level 3.
        /// </summary>
        private void AddChildUnit(long parentId, int level)
        {
            ChildUnits.Children.Clear();

            while (true)
            {
                GTChildUnitsViewModel childUnitVm = new(parentId, level);
                if (childUnitVm.Count == 0)
                {
                    break;
                }

                ChildUnits.Children.Add(new GTStarterChildUnitSettings(childUnitVm));
                // Children of the current unit; an empty list when the current unit or its Unit is
                // null.
                var units = childUnitVm.CurrentUnit?.Unit?.GetChildren(childUnitVm.CurrentUnit.IntId)
                                       .Select(x => x.Unit)
                                       .ToList()
                            ?? new List<GTUnitDto>(0);
                // The walk ends at a unit without children or when the model has no current unit.
                if (!units.Any() || childUnitVm.CurrentUnit == null)
                {
                    break;
                }

                parentId = childUnitVm.CurrentUnit.IntId;
                // Takes the level from the unit when it is known, otherwise keeps the loop's
                // level, then goes one deeper.
                level = childUnitVm.CurrentUnit.Unit?.Level ?? level;
                level++;
            }
        }

        /// <summary>
        /// App status can change between full and education mode, so the version images are updated
        /// on the UI thread.
        /// </summary>
        private void AfterAppStatusChanged(object recipient, GTAppStatusChangedMessage msg)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(SetVisibilityOfSeImg);
        }

        /// <summary>
        /// Chooses a group and project when no valid group is known: the first group by default,
        /// replaced by the group of the last started project when that group still exists. It then
        /// loads that group's projects and selects the last started project, or the first row when
        /// there is none or it cannot be found.
        /// </summary>
        private void CheckNewSelection()
        {
            // Indexes the first group directly; CheckSelection only calls this after checking that
            // ProjectGrouping is not empty.
            _selectedPrjGroupName = _groups.ProjectGrouping[0]?.Name ?? string.Empty;
            GtGroups.SelectedIndex = 0;

            GTTblProjectStarts lastStartedPrj = UserDbContext.Db.GetLastStartedProject();
            // With no last started project the comparison is against null, so no group matches and
            // the first group stays selected.
            GTProjectGroupingDto group = _groups.ProjectGrouping.FirstOrDefault(x => x.IntId == lastStartedPrj?.PrjGroupId);
            if (group != null)
            {
                _groups.SelectedGroup = group;
                _selectedPrjGroupName = group.Name;
            }

            (PrjView.DataContext as GTFilteredProjects)?.GetProjectsForGroup(_selectedPrjGroupName);

            // With no rows nothing is selected and _selectedPrj keeps its previous value.
            if (PrjView.Items.Count <= 0)
            {
                return;
            }

            if (lastStartedPrj != null)
            {
                try
                {
                    if (PrjView.DataContext is not GTFilteredProjects dc)
                    {
                        return;
                    }

                    // First throws when no project in the registry has the stored Pid and type,
                    // and the explicit throw covers a source that is not a GTProjectRegistry; both
                    // land in the catch, which selects the first row.
                    IGTGenericProject startedProject = (dc.FilteredProjects.Source as GTProjectRegistry ?? throw new InvalidOperationException()).First(x => x.Id == lastStartedPrj.Pid && x.ProjectType == lastStartedPrj.ProjectType);

                    PrjView.SelectedItem = startedProject;
                }
                catch
                {
                    PrjView.SelectedIndex = 0;
                }
            }
            else
            {
                PrjView.SelectedIndex = 0;
            }

            // Records whatever ended up selected, or null when that item is not a project.
            _selectedPrj = PrjView.SelectedItem as IGTGenericProject;
        }

        /// <summary>
        /// Restores a sensible selection after the project list changes; ProjectValidationFinished
        /// starts it on a task and it queues its body back onto the UI thread. An unknown or empty
        /// group name leads to CheckNewSelection, otherwise the previous project is searched again.
        /// Only when _selectedPrj is still null afterwards is the first row selected.
        /// </summary>
        private void CheckSelection()
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (_groups.ProjectGrouping.Count == 0)
                {
                    return;
                }

                // Group names are compared ignoring case.
                if (_selectedPrjGroupName.IsEmpty() || !_groups.ProjectGrouping.Any(x => x.Name.Equals(_selectedPrjGroupName, StringComparison.OrdinalIgnoreCase)))
                {
                    CheckNewSelection();
                }
                else if (_selectedPrj != null)
                {
                    SearchOldSelection();
                }

                // _selectedPrj stays set even when SearchOldSelection found no matching row, so
                // the first-row fallback below does not run in that case.
                if (_selectedPrj != null)
                {
                    return;
                }

                PrjView.SelectedIndex = 0;
                _selectedPrj = PrjView.SelectedItem as IGTGenericProject;
            });
        }

        /// <summary>
        /// Removes child panels starting at index obj.Level, disposing each
        /// GTStarterChildUnitSettings it removes; the bound is re-read on each pass, so it moves as
        /// the list shrinks. A child of another type is removed without disposal and ends the loop.
        /// </summary>
        private void ClearChildren(GTPersonalSettingsChanged obj)
        {
            for (int i = obj.Level; i < ChildUnits.Children.Count - obj.Level; i++)
            {
                if (ChildUnits.Children[i] is not GTStarterChildUnitSettings child)
                {
                    ChildUnits.Children.RemoveAt(i);
                    break;
                }

                ChildUnits.Children.RemoveAt(i);

                child.Dispose();
            }
        }

        /// <summary>
        /// Builds the settings entry of the main menu with a white 20 by 20 SVG icon, translated
        /// label and tooltip, the keys of those texts, and the tag "SettingsMenu", then hands it to
        /// the main view model. UpdateUserIcon calls this on every render and language change.
        /// </summary>
        private static void DoUpdateSettingsMenu(GTStarterMainViewModel mainVm)
        {
            GTStarterMainViewModel mainVmCopy = mainVm;
            GTMenuIconItem settingsMenuItem = new()
            {
                Icon = new SvgImage
                {
                    Source = "GARDENOR;component/Icons/gardenor_menu_settings_stroke.svg",
                    Width = 20,
                    Height = 20,
                    OverrideColor = Color.FromRgb(255, 255, 255)
                },
                Label = "Menu_Settings".GetTranslation(),
                ToolTip = "Menu_Settings_Tooltip".GetTranslation(),
                LabelLangKey = "Menu_Settings",
                ToolTipLangKey = "Menu_Settings_Tooltip",
                Ui = new GTStarterSettingsMenu(mainVmCopy),
                Tag = "SettingsMenu"
            };
            mainVmCopy.AddSettingMenu(settingsMenuItem);
        }

        /// <summary>
        /// Looks for a picture named after the lower-cased login, first in the Creo user config
        /// directory and then in the user folder. A picture found gives an image menu item;
        /// otherwise an item with a white SVG user icon is added, and its GTUserMenuItem gets an
        /// empty image path.
        /// </summary>
        private void DoUpdateUserIcon(GTStarterMainViewModel mainVm)
        {
            string customUserDirPath = ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>()?.UserConfigDir;
            string userName = GTAppUtil.GetUserName().ToLower();
            // The list starts with the lower-cased login; GetUserNameToDisplay appends the short
            // name, the name and the full name in that order.
            List<string> listToShow = [userName];
            string userNameToDisplay = GetUserNameToDisplay(listToShow);
            string userImageFilePath = SearchImage(customUserDirPath, userName);

            if (userImageFilePath.IsEmpty())
            {
                userImageFilePath = SearchImage(GTAppUtil.GetUserFolder(), userName);

                if (userImageFilePath.IsEmpty())
                {
                    GTMenuIconItem userImageItem1 = new()
                    {
                        Icon = new SvgImage
                        {
                            Source = "GARDENOR;component/Icons/gardenor_starter_menu_user_stroke.svg",
                            Width = 20,
                            Height = 20,
                            OverrideColor = Color.FromRgb(255, 255, 255)
                        },
                        Label = userNameToDisplay,
                        ToolTip = "Menu_User_Tooltip_Tip".GetTranslation(),
                        ToolTipLangKey = "Menu_User_Tooltip_Tip",
                        Ui = new GTUserMenuItem(listToShow, userImageFilePath)
                    };
                    mainVm.AddUserImage(userImageItem1);
                    return;
                }
            }

            GTMenuImageItem userImageItem = new()
            {
                Label = userNameToDisplay,
                Glyph = userImageFilePath,
                ListToShow = listToShow,
                ToolTip = "Menu_User_Tooltip".GetTranslation(),
                ToolTipLangKey = "Menu_User_Tooltip",
                Ui = new GTUserMenuItem(listToShow, userImageFilePath)
            };
            mainVm.AddUserImage(userImageItem);
        }

        /// <summary>
        /// Each of the three names comes from the current user or, when there is none, from the
        /// shadow user found by the Windows owner SID. Any name still empty falls back to the
        /// trimmed value of the database user entry for the login. The full name wins, then the
        /// name, then the short name, and the raw login is used when all three are empty. Example:
        /// no current user and a failing shadow lookup, with a database full name of "  A B ",
        /// returns "A B".
        /// </summary>
        private string GetUserNameToDisplay(List<string> listToShow)
        {
            GTUserEntity dbUserInfo = SutDbContext.Db.GetUserByName(GTAppUtil.GetUserName());
            string contextUserName = string.Empty;
            string contextUserFullName = string.Empty;
            string contextUserAlternateName1 = string.Empty;

            if (UserContext.CurrentUser == null)
            {
                try
                {
                    // Any failure here, including a missing shadow user, is swallowed and leaves
                    // all three names empty.
                    GTShadowUserEntity shadowUser = SutDbContext.Db.GetShadowUser(WindowsIdentity.GetCurrent().Owner?.ToString());

                    contextUserName = shadowUser.TxtSutAlias;
                    contextUserFullName = shadowUser.TxtSutAliasLong;
                    contextUserAlternateName1 = shadowUser.TxtSutAliasShort;
                }
                catch
                {
                    // ignored
                }
            }
            else
            {
                contextUserName = UserContext.CurrentUser.Name;
                contextUserFullName = UserContext.CurrentUser.FullName;
                contextUserAlternateName1 = UserContext.CurrentUser.AlternateUserName1;
            }

            string userName = !contextUserName.IsEmpty() ? contextUserName : dbUserInfo?.TxtSutAlias?.Trim();
            string userFullName = !contextUserFullName.IsEmpty() ? contextUserFullName : dbUserInfo?.TxtSutAliasLong?.Trim();
            string userShortName = !contextUserAlternateName1.IsEmpty() ? contextUserAlternateName1 : dbUserInfo?.TxtSutAliasShort?.Trim();

            // These values may be null when neither source has them.
            listToShow.Add(userShortName);
            listToShow.Add(userName);
            listToShow.Add(userFullName);

            if (!userFullName.IsEmpty())
            {
                return userFullName;
            }

            if (!userName.IsEmpty())
            {
                return userName;
            }

            if (userShortName.IsEmpty())
            {
                return GTAppUtil.GetUserName();
            }

            return userShortName;
        }

        /// <summary>
        /// Commits a pending row edit when the group grid unloads; any exception is ignored.
        /// </summary>
        private void GtGroups_OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as DataGrid)?.CommitEdit(DataGridEditingUnit.Row, true);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Clears every selectable of the selected project's model for Creo, SolidWorks and
        /// Inventor projects; other project types are left as they are.
        /// </summary>
        private void InternalDeselect_Click(object sender, RoutedEventArgs e)
        {
            if (PrjView?.SelectedItem is GTCreoProject cModel)
            {
                cModel.Model?.SetAllSelectables(false);
                return;
            }

            if (PrjView?.SelectedItem is GTSolidWorksProject swModel)
            {
                swModel.Model?.SetAllSelectables(false);
                return;
            }

            if (PrjView?.SelectedItem is GTInventorProject iModel)
            {
                iModel.Model?.SetAllSelectables(false);
            }
        }

        /// <summary>
        /// Sets every selectable of the selected project's model for the same three project types
        /// as InternalDeselect_Click.
        /// </summary>
        private void InternalSelect_Click(object sender, RoutedEventArgs e)
        {
            if (PrjView?.SelectedItem is GTCreoProject cModel)
            {
                cModel.Model?.SetAllSelectables(true);
                return;
            }

            if (PrjView?.SelectedItem is GTSolidWorksProject swModel)
            {
                swModel.Model?.SetAllSelectables(true);
                return;
            }

            if (PrjView?.SelectedItem is GTInventorProject iModel)
            {
                iModel.Model?.SetAllSelectables(true);
            }
        }

        /// <summary>
        /// Skips the rebuild when there is already one panel fewer than there are visible units;
        /// for example, with 3 visible units and 2 panels nothing changes.
        /// </summary>
        private void LoadChildUnitSettings(object obj, GARDENOR.Messages.GTLoadChildUnitSettings message)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (ChildUnits.Children.Count == Globals.CurrentUnits.Count(x => x.IsVisible) - 1)
                {
                    return;
                }

                ReloadAllChildUnits();
            });
        }

        /// <summary>
        /// Runs for a selection change in a ListView whose selected item is a project: it records
        /// that project and shows its InformationUi in the right flyout.
        /// </summary>
        private void LoadPrjInfo(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ListView { SelectedItem: IGTGenericProject projectInfo })
            {
                return;
            }

            PrjView.Focus();
            _selectedPrj = PrjView.SelectedItem as IGTGenericProject;
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Right, false, projectInfo.InformationUi));
        }

        /// <summary>
        /// Ends the single-click window started in PrjView_PreviewMouseLeftButtonDown.
        /// </summary>
        private void OnClickTimerTick(object sender, EventArgs e)
        {
            _clickTimer.Stop();
            _isDoubleClick = false;
        }

        /// <summary>
        /// With mouse arguments, the clicked element's DataContext must be a project and the button
        /// left or middle; invalid projects are refused when the display setting is Deactivated,
        /// and otherwise the clicked project is selected. Null arguments, as sent by
        /// PrjView_KeyDown, skip that part and use the current selection.
        /// </summary>
        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                if ((e.OriginalSource as FrameworkElement)?.DataContext is not IGTGenericProject projectInfo)
                {
                    return;
                }

                if (e.ChangedButton != MouseButton.Left && e.ChangedButton != MouseButton.Middle)
                {
                    return;
                }

                if (projectInfo.HasErrors)
                {
                    if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>()?.DisplayInvalidProjects == GTDisplayProjects.Deactivated)
                    {
                        return;
                    }
                }

                PrjView.SelectedItem = projectInfo;
            }

            IGTGenericProject projectInfo2 = (IGTGenericProject)PrjView.SelectedItem;
            if (projectInfo2 == null)
            {
                return;
            }

            // The same display check runs again because the keyboard path did not go through the
            // one above.
            if (projectInfo2.HasErrors)
            {
                if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>()?.DisplayInvalidProjects == GTDisplayProjects.Deactivated)
                {
                    return;
                }
            }

            // Stores the Id of the group the project is started from, or null when no group is
            // selected.
            projectInfo2.CurrentSelectedPrjGroup = (GtGroups.SelectedItem as GTProjectGroupingDto)?.IntId;

            // A running sync only shows a message; the project is not started.
            if (projectInfo2.IsSyncRunning)
            {
                MessageBox.Show("Please be patient!", "Sync is running");
            }
            else
            {
                if (projectInfo2.HasErrors)
                {
                    MessageBox.Show("The project cannot be started, please check Error tab.", "Project cannot be started!");
                    return;
                }

                // A license context is created for each start, but a license is checked out only
                // for Creo projects when the app is not in education mode; Start gets the context
                // in every case.
                GTStarterAppLicenseContext licCtx = new();

                if (!AppContext.AppStatus.Contains(GTAppStates.Education))
                {
                    if (projectInfo2 is GTCreoProject creoPrj)
                    {
                        // A start key is required only when more than one is offered and none with
                        // a PsfKey is chosen; a list of exactly one key passes without a
                        // selection.
                        if ((creoPrj.Model.AppViewModel.SelectedStartKey?.PsfKey).IsEmpty() && creoPrj.Model.AppViewModel.StartKeyList.Count > 1)
                        {
                            MessageBox.Show("Please choose a startkey.", "Project cannot be started!");
                            return;
                        }

                        StarterContext.LicenseManager.CheckOutLicense(licCtx);
                    }
                }
                // The telemetry event with name, type and release is sent before Start runs.
                Globals.TelemetryProxy.SendStoryLine("Project_Started", $"name: {projectInfo2.PrjName} type: {projectInfo2.ProjectType.GetDisplayNameAttribute()} version: {projectInfo2.Release}");
                projectInfo2.Start(licCtx);
            }
        }

        /// <summary>
        /// A middle press starts the project through OnDoubleClick; a right press opens the project
        /// context menu. A middle press then reaches the right-button check and returns there.
        /// </summary>
        private void OnMiddleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed)
            {
                OnDoubleClick(sender, e);
            }

            if (e.ChangedButton != MouseButton.Right || e.ButtonState != MouseButtonState.Pressed)
            {
                return;
            }

            ContextMenu cm = (ContextMenu)Resources["ProjectContextMenu"];
            cm.IsOpen = true;
            return;
        }

        /// <summary>
        /// Removes panels from the changed level on and rebuilds below the changed unit at the next
        /// level. When the first current unit is visible and the changed unit has no children, or
        /// there are at most level+1 panels left, it rebuilds below that first unit instead.
        /// AddChildUnit clears all panels before it adds new ones.
        /// </summary>
        private void PersonalSettingsChanged(object recipient, GTPersonalSettingsChanged obj)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                ClearChildren(obj);

                IEnumerable<GTTreeViewUnitItemDto> units = obj.Unit.GetChildren(obj.Id);
                long id = obj.Id;
                int level = obj.Level;

                if (Globals.CurrentUnits[0].IsVisible)
                {
                    if (!units.Any() || ChildUnits.Children.Count <= level + 1)
                    {
                        id = Globals.CurrentUnits[0].IntId;
                        level = Globals.CurrentUnits[0].Unit.Level;
                    }
                }

                AddChildUnit(id, level + 1);

                // Forces the content area to redraw and lay out again at once after the panel list
                // changed.
                ClientContent.InvalidateVisual();
                ClientContent.UpdateLayout();
            });
        }

        private void PrjView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Null arguments make OnDoubleClick start the project that is already selected.
                OnDoubleClick(sender, null);
            }
        }

        /// <summary>
        /// A second click within the system's double-click time starts the project; a single click
        /// opens the 300 ms window that resets _isDoubleClick.
        /// </summary>
        private void PrjView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                _isDoubleClick = true;
                _clickTimer.Stop();
                OnDoubleClick(sender, e);
            }
            else
            {
                _isDoubleClick = false;
                _clickTimer.Start();
            }
        }

        /// <summary>
        /// Re-filters the projects by the selected group's Id and type, using -1 and Custom when no
        /// group is selected, then starts CheckSelection on a task. UpdateUserIcon runs outside the
        /// queued block, since it does its own dispatching.
        /// </summary>
        private void ProjectValidationFinished(object recipient, GTProjectValidationFinished msg)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                long id = (GtGroups?.SelectedItem as GTProjectGroupingDto)?.IntId ?? -1;
                GTProjectGrouping groupType = (GtGroups?.SelectedItem as GTProjectGroupingDto)?.GroupType ?? GTProjectGrouping.Custom;
                (PrjView?.DataContext as GTFilteredProjects)?.GetProjectsForGroup(id, groupType);
                Task.Factory.StartNew(CheckSelection);
            });

            UpdateUserIcon();
        }

        /// <summary>
        /// Refreshes the custom groups of every project in the sorted view, then re-runs
        /// SelectionChanged with GtGroups as sender so the group's project list is loaded again.
        /// </summary>
        private void Refresh(object recipient, GTRefreshViewMessage message)
        {
            foreach (object item in _pView)
            {
                if (item is IGTGenericProject project)
                {
                    project.RefreshCustomGroups();
                }
            }

            SelectionChanged(GtGroups, null);
        }

        /// <summary>
        /// Refreshing re-runs the group sort and the ShowInApp filter.
        /// </summary>
        private void RefreshGroups(object recipient, GTProjectGroupingChanged e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _gView.Refresh();
            });
        }

        /// <summary>
        /// Rebuilds the child panels below the first visible unit at its level plus one, but only
        /// when at least two units remain from the first visible one on. Example: [hidden, A
        /// visible, B] leaves [A, B], so the panels below A are rebuilt.
        /// </summary>
        private void ReloadAllChildUnits()
        {
            IEnumerable<GTTreeViewUnitItemDto> visibleUnits = Globals.CurrentUnits.SkipWhile(x => !x.IsVisible);

            if (Globals.CurrentUnits == null || visibleUnits.Count() < 2)
            {
                return;
            }

            GTTreeViewUnitItemDto childUnit = Globals.CurrentUnits.First(x => x.IsVisible);
            AddChildUnit(childUnit.IntId, childUnit.Unit.Level + 1);
            ClientContent.InvalidateVisual();
            ClientContent.UpdateLayout();
        }

        private void ReloadChildUnits(object recipient, GARDENOR.Messages.GTReloadUnitsMessage message)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(ReloadAllChildUnits);
        }

        /// <summary>
        /// Puts each last-used unit, loaded by its stored Id and level, into the current units,
        /// replacing any existing entry; exceptions reach the catch in the constructor.
        /// </summary>
        private void ReLoadLastUnits()
        {
            foreach (GTTblLastUnits lastUsedUnit in GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.LastUsedUnit())
            {
                GTTreeViewUnitItemDto unit = SutDbContext.Db.GetChildUnit(lastUsedUnit.UnitId, lastUsedUnit.Level);
                Globals.CurrentUnits.AddOrReplace(unit);
            }
        }

        /// <summary>
        /// Menu texts are translated when the items are built, so a language change rebuilds them.
        /// </summary>
        private void ReloadMenuItems(object obj, GTLangChangedMessage message)
        {
            UpdateUserIcon();
        }

        /// <summary>
        /// Returns the first existing file named after the user, trying svg, png, jpg and gif in
        /// that order, or an empty string when the directory is empty or no file exists. Example:
        /// with both the png and the jpg present, the png path is returned.
        /// </summary>
        private static string SearchImage(string dir, string userName)
        {
            if (dir.IsEmpty())
            {
                return string.Empty;
            }

            if (File.Exists(GTFileUtil.PathCombine(dir, userName + ".svg")))
            {
                return GTFileUtil.PathCombine(dir, userName + ".svg");
            }
            if (File.Exists(GTFileUtil.PathCombine(dir, userName + ".png")))
            {
                return GTFileUtil.PathCombine(dir, userName + ".png");
            }

            if (File.Exists(GTFileUtil.PathCombine(dir, userName + ".jpg")))
            {
                return GTFileUtil.PathCombine(dir, userName + ".jpg");
            }

            return File.Exists(GTFileUtil.PathCombine(dir, userName + ".gif")) ? GTFileUtil.PathCombine(dir, userName + ".gif") : string.Empty;
        }

        /// <summary>
        /// Matches by ProjectType and Id rather than by reference; without a match the selection is
        /// left unchanged.
        /// </summary>
        private void SearchOldSelection()
        {
            foreach (object item in PrjView.Items)
            {
                if (item is IGTGenericProject prj && prj.ProjectType == _selectedPrj.ProjectType && prj.Id == _selectedPrj.Id)
                {
                    PrjView.SelectedItem = prj;
                    break;
                }
            }
        }

        /// <summary>
        /// A selected group sets the current project collection name for validation, loads that
        /// group's projects and refreshes the sorted view. With no group the Id becomes -1, the
        /// type Custom and the collection name empty, and the right flyout is sent null content.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GTProjectGroupingDto prj = (sender as ListView)?.SelectedItem as GTProjectGroupingDto;
            long id = prj?.IntId ?? -1;
            ValidationContext.CurrentProjectCollection = prj?.Name ?? string.Empty;
            (PrjView?.DataContext as GTFilteredProjects)?.GetProjectsForGroup(id, prj?.GroupType ?? GTProjectGrouping.Custom);
            _pView?.Refresh();

            if (prj == null)
            {
                GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Right, false, null, null));
            }
        }

        /// <summary>
        /// Education mode shows the student edition image; any other status shows the full version
        /// image.
        /// </summary>
        private void SetVisibilityOfSeImg()
        {
            if (AppContext.AppStatus.Contains(GTAppStates.Education))
            {
                FullVersion.Visibility = Visibility.Collapsed;
                StudentEdition.Visibility = Visibility.Visible;
            }
            else
            {
                FullVersion.Visibility = Visibility.Visible;
                StudentEdition.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Does nothing unless the main view model is the starter's; otherwise it queues the
        /// rebuild of the settings menu item and then the user menu item on the UI thread.
        /// </summary>
        private void UpdateUserIcon()
        {
            GTAbstractMainViewModel mainVm = Ioc.Default.GetService<GTAbstractMainViewModel>();
            if (mainVm is not GTStarterMainViewModel starterMainVm)
            {
                return;
            }

            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                DoUpdateSettingsMenu(starterMainVm);
                DoUpdateUserIcon(starterMainVm);
            });
        }
    }
}
