/*
 * Hosts one project's Creo information view: a tabbed WPF control whose panels are filled with
 * GTConfigUC controls, one for each configuration layer of the GTCreoInfoViewModel (global, search
 * mode, project, project search mode, user folder, private and per-unit). The constructor builds
 * these panels, hides tabs the current user's rights do not allow, then chooses the opening tab:
 * errors first, then warnings, then the index remembered for the project by GTSelectedInfoHelper,
 * else the first visible tab. The unit config-pro panels are rebuilt whenever UnitCproViewModel
 * raises CollectionChanged, through a weak handler added in the constructor and removed on
 * Unloaded. The remaining handlers open folders or the start key file on double-click, toggle all
 * selectables, append config files to a chosen path and pass mouse-wheel scrolling on to the outer
 * scroller.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI.Starter;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Starter.UI;
using GARDENOR.ValidationContext;
using Microsoft.Win32;
using NLog;
using Shared;
using Shared.Threading;
using Shared.Util;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    /// <summary>
    /// Interaction logic for GTCreoInformation.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry
    public partial class GTCreoInformation : UserControl
    {
        /// <summary>
        /// Named after the application type string rather than this control, so errors logged here
        /// go to the application's logger.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        /// <summary>
        /// Also set as DataContext in the constructor; every handler below reads the project and
        /// the config view models through this field.
        /// </summary>
        private readonly GTCreoInfoViewModel _viewModel;

        /// <summary>
        /// Globals and UserContext are resolved only on first access through the Lazy instances
        /// from GTContextProvider.
        /// </summary>
        private GTGlobals Globals => _globalsLazy.Value;
        private GTUserContext? UserContext => _userContextLazy.Value;
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTUserContext?> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;

        public GTCreoInformation(GTCreoInfoViewModel model)
        {
            // Must run first: the named elements filled below (GlobalCsups, UnitCpros, InfoTab and
            // so on) come from the XAML and are not available before it.
            InitializeComponent();

            _viewModel = model;
            DataContext = _viewModel;

            //fix get images for env, if folder was deleted
            GTAppUtil.CheckNewUserOrEnvImages("parametric");

            // Each GTConfigUC gets its view model, a string key for its layer and the user's
            // CanDisableConfigs right.
            var configControl = new GTConfigUC(_viewModel.GlobalCsupViewModel, "Creo_Information_GlobalConfigSups",
                UserContext.UserRights.CanDisableConfigs);
            GlobalCsups.Content = configControl;

            var searchControl = new GTConfigUC(_viewModel.SearchModeCsupViewModel,
                "Creo_Information_SearchModeConfigSups", UserContext.UserRights.CanDisableConfigs);
            SearchModeCsups.Content = searchControl;

            var projectControl = new GTConfigUC(_viewModel.ProjectCsupViewModel,
                "Creo_Information_ProjectConfigSups",
                UserContext.UserRights.CanDisableConfigs);
            // Fills the unit sup panels once; unlike the unit config-pro panels, they are not
            // rebuilt when a collection changes.
            AddUnitsCSups();
            ProjectConfigSups.Content = projectControl;

            var projectSearchControl = new GTConfigUC(_viewModel.PrjSearchModeCsupViewModel,
                "Creo_Information_ProjectSearchModeConfigSups",
                UserContext.UserRights.CanDisableConfigs);
            ProjectSearchModeCsups.Content = projectSearchControl;

            var configCproControl = new GTConfigUC(_viewModel.GlobalCproViewModel, "Creo_Information_GlobalConfigs",
                UserContext.UserRights.CanDisableConfigs);
            GlobalCpros.Content = configCproControl;

            var searchCproControl = new GTConfigUC(_viewModel.SearchModeCproViewModel, "Creo_Information_SearchModeConfig",
                UserContext.UserRights.CanDisableConfigs);
            SearchModeCpros.Content = searchCproControl;
            AddUnitsCPros();

            var projectCproControl = new GTConfigUC(_viewModel.ProjectCproViewModel, "Creo_Information_ProjectConfigs",
                UserContext.UserRights.CanDisableConfigs);
            ProjectConfigs.Content = projectCproControl;

            var projectSearchCproControl = new GTConfigUC(_viewModel.PrjSearchModeCproViewModel, "Creo_Information_ProjectSearchModeConfig",
                UserContext.UserRights.CanDisableConfigs);
            ProjectSearchModeCpros.Content = projectSearchCproControl;

            // The user-folder and user search-mode panels are filled only with the advanced
            // extension license; without it their hosts stay empty.
            if (Globals.HasAdvExtLic)
            {
                var userCproControl = new GTConfigUC(_viewModel.UserFolderCproViewModel, "Creo_Information_UserServerConfigs",
                    UserContext.UserRights.CanDisableConfigs);
                UserFolderCpros.Content = userCproControl;

                var userSearchModeCproControl = new GTConfigUC(_viewModel.UserSearchmodeCproViewModel, "Creo_Information_SearchModeConfig",
                    UserContext.UserRights.CanDisableConfigs);
                UserSearchModeCpros.Content = userSearchModeCproControl;
            }

            // The private-config control is the only one created here with a fourth argument,
            // true.
            var privateCproControl = new GTConfigUC(_viewModel.PrivateCproViewModel, "Creo_Information_UserConfigs",
                UserContext.UserRights.CanDisableConfigs, true);
            PrivateCpros.Content = privateCproControl;

            var usedTkNamesControl = new GTConfigTkName(_viewModel.TkNames, _viewModel.TkTextNames, _viewModel.TkAppDataNames, _viewModel.TkAltPathNames);
            UsedTkNames.Content = usedTkNamesControl;

            var licControl = new GTLicenseContent(_viewModel);
            LicenseContent.Content = licControl;

            var configUiControl = new GTSaveRestoreUserConfig(_viewModel);
            CustomizationUiContent.Content = configUiControl;
            
            // The license tab stays visible if the user may either borrow or see licenses.
            if (!UserContext.UserRights.CanBorrowLicenses && !UserContext.UserRights.CanSeeLicenses)
            {
                LicTab.Visibility = Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeProjectInformation)
            {
                InfoTab.Visibility = Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeUserCustomUi)
            {
                UiTab.Visibility = Visibility.Collapsed;
            }

            // With no selectable config view models at all, the selectables tab is hidden.
            if (model.SelectableConfigProViewModelAll.Count == 0)
            {
                Selectables.Visibility = Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeProjectInformation)
            {
                InfoTab.Visibility = Visibility.Collapsed;
            }

            // A weak handler, so the dictionary does not keep this control alive; it is removed
            // again in GTCreoInformation_OnUnloaded.
            WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.AddHandler(_viewModel.UnitCproViewModel, nameof(_viewModel.UnitCproViewModel.CollectionChanged), AddUnitsCPros);
            // GetService can return null when no helper is registered; the lookup below allows for
            // that.
            var selectedInfoHelper = Ioc.Default.GetService<GTSelectedInfoHelper>();

            // The project is held weakly; if it is gone, the constructor stops here with no save
            // control and no tab selection.
            if (!model.Prj.TryGetTarget(out var prj))
            {
                return;
            }
            var saveControl = new GTSaveCustomPrjControl(prj);
            SaveContent.Content = saveControl;

            //if there are errors, select first errors tab, else select tab from prev. prj
            if (model.HasErrors)
            {
                // Index 0 is the errors tab and index 1 the warnings tab; errors take priority
                // over warnings.
                model.SelectedIndex = 0;
                return;
            }
            // if there are warnings, select warnings tab
            if (model.HasWarnings)
            {
                model.SelectedIndex = 1;
                return;
            }

            var index = 0;
            // found is a nullable bool: null when there is no helper, false when the project has
            // no remembered index. Only true reuses the index, e.g. a remembered 4 reopens the
            // selectables tab.
            var found = selectedInfoHelper?.TryGetValue(prj, out index);
            if (found is true)
            {
                model.SelectedIndex = index;
                return;
            }
            
            // Reached only with no errors, no warnings and no remembered index.
            SelectFirstVisibleTab(model);
        }

        /// <summary>
        /// Rebuilds the license tab through GTDispatcherHelper.CheckBeginInvokeOnUI, creating it
        /// from the current DataContext; if the DataContext is not a GTCreoInfoViewModel, the
        /// control receives null.
        /// </summary>
        public void SetNewLicenseContext()
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var licControl = new GTLicenseContent(DataContext as GTCreoInfoViewModel);
                LicenseContent.Content = licControl;
            });
        }

        /// <summary>
        /// Handler for UnitCproViewModel.CollectionChanged; the rebuild is passed to
        /// GTDispatcherHelper.CheckBeginInvokeOnUI instead of touching the panels directly.
        /// </summary>
        private void AddUnitsCPros(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(AddUnitsCPros);
        }

        /// <summary>
        /// Builds one path per current unit, the units folder combined with the unit's
        /// TxtConfigPath, and adds a control only for paths that are keys of the view-model
        /// dictionary, in CurrentUnits order. When units are not used, it returns before clearing,
        /// so the panels keep their earlier content.
        /// </summary>
        private void AddUnitsCPros()
        {
            if (!Globals.UseUnits())
            {
                return;
            }

            // Clearing first keeps repeated rebuilds from stacking duplicate controls.
            UnitCpros.Children.Clear();
            var paths = Globals.CurrentUnits.Select(x => x.Unit).Select(unit =>
                    GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("parametric", null), unit.TxtConfigPath)).Where(path => _viewModel.UnitCproViewModel.ContainsKey(path))
                .ToList();
            foreach (var path in paths)
            {
                var unitControl = new GTConfigUC(_viewModel.UnitCproViewModel[path],
                    "Creo_Information_UnitConfigs",
                    UserContext.UserRights.CanDisableConfigs);
                UnitCpros.Children.Add(unitControl);
            }


            UnitSearchModeCpros.Children.Clear();
            // Search-mode entries are keyed by the same unit path with a further "PDM" segment,
            // e.g. units folder, TxtConfigPath "A", then "PDM", instead of units folder and "A".
            var paths2 = Globals.CurrentUnits.Select(x => x.Unit).Select(unit =>
                GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("parametric", null), unit.TxtConfigPath, "PDM")).Where(path => _viewModel.UnitSearchmodeCproViewModel.ContainsKey(path)).ToList();

            foreach (var path in paths2)
            {
                var unitControl = new GTConfigUC(_viewModel.UnitSearchmodeCproViewModel[path],
                    "Creo_Information_UnitSearchModeConfig",
                    UserContext.UserRights.CanDisableConfigs);
                UnitSearchModeCpros.Children.Add(unitControl);
            }
        }

        /// <summary>
        /// Same path-building and filtering as AddUnitsCPros, but for UnitCsupViewModel and
        /// UnitSearchModeCsupViewModel, with their own key strings.
        /// </summary>
        private void AddUnitsCSups()
        {
            if (!Globals.UseUnits())
            {
                return;
            }

            UnitCsups.Children.Clear();
            var unitsPaths = Globals.CurrentUnits.Select(x => x.Unit).Select(unit =>
                GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("parametric", null), unit.TxtConfigPath)).Where(path => _viewModel.UnitCsupViewModel.ContainsKey(path)).ToList();
            foreach (var path in unitsPaths)
            {
                var unitControl = new GTConfigUC(_viewModel.UnitCsupViewModel[path], "Creo_Information_UnitSupConfigs", UserContext.UserRights.CanDisableConfigs);
                UnitCsups.Children.Add(unitControl);
            }


            UnitSearchModeCsups.Children.Clear();
            var paths = Globals.CurrentUnits.Select(x => x.Unit).Select(unit =>
                GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("parametric", null), unit.TxtConfigPath, "PDM")).Where(path => _viewModel.UnitSearchModeCsupViewModel.ContainsKey(path)).ToList();

            foreach (var path in paths)
            {
                var unitControl = new GTConfigUC(_viewModel.UnitSearchModeCsupViewModel[path], "Creo_Information_UnitSupSearchModeConfig", UserContext.UserRights.CanDisableConfigs);
                UnitSearchModeCsups.Children.Add(unitControl);
            }
        }

        /// <summary>
        /// Asks for a target file and hands it to the project's App.AppendConfigFiles; for a
        /// project named Pump the suggested name is config_Pump.pro. Cancelling the dialog, or a
        /// project that is gone, writes nothing.
        /// </summary>
        private void AppendConfigPro(object sender, RoutedEventArgs e)
        {
            if (!_viewModel.Prj.TryGetTarget(out var prj))
            {
                return;
            }
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Creo Parametric (*.pro)|*.pro",
                Title = "Save config.pro",
                FileName = "config_" + prj.PrjName + ".pro"
            };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            var path = saveFileDialog.FileName;
            prj.App.AppendConfigFiles(prj, path);
        }

        /// <summary>
        /// scroll tabelle, statt der X-achse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Raises a fresh MouseWheelEvent with the same device, timestamp, delta and source on
            // Scrolii. Marking the original as handled stops the grid from consuming the wheel, so
            // the surrounding scroller moves instead.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };
            e.Handled = true;
            Scrolii?.RaiseEvent(eventArg);
        }

        /// <summary>
        /// Tolerates a collected project or a null Model; in either case nothing is changed.
        /// </summary>
        private void DeselectAll(object sender, RoutedEventArgs e)
        {
            _viewModel.Prj.TryGetTarget(out var prj);
            prj?.Model?.SetAllSelectables(false);
        }
        
        private void GTCreoInformation_OnUnloaded(object? sender, RoutedEventArgs e)
        {
            // Undoes the registration from the constructor so the dictionary's weak handler list
            // drops this control.
            WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.RemoveHandler(_viewModel.UnitCproViewModel, nameof(_viewModel.UnitCproViewModel.CollectionChanged), AddUnitsCPros);
        }

        /// <summary>
        /// Reacts only to double-clicks on a TextBlock. Its Tag chooses how its Text becomes a
        /// path: "project" looks up the project folder by name, "data" combines it with the data
        /// folder, and any other tag passes the text to App.ResolveSetting.
        /// </summary>
        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }
            var txt = sender as TextBlock;
            if (txt == null)
            {
                return;
            }
            _viewModel.Prj.TryGetTarget(out var prj);
            if (prj == null)
            {
                return;
            }
            try
            {
                var path = txt.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(txt.Text, "parametric"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("parametric"), txt.Text),
                    _ => prj.App.ResolveSetting(txt.Text)
                };
                // A path that is not an existing directory is ignored silently.
                if (!Directory.Exists(path))
                {
                    return;
                }

                // UseShellExecute lets the shell open the folder path rather than treating it as
                // an executable.
                var startInfo = new ProcessStartInfo { FileName = path, UseShellExecute = true };
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not open folder. Error: {0}", ex);
            }
        }

        /// <summary>
        /// On double-click, opens the start key file under Dir\bin with an editor, but only if the
        /// user may open configs.
        /// </summary>
        private void OpenStartkey(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }
            // Rights are read again before the check, so a change made while the view is open
            // takes effect on this click.
            UserContext.UserRights.ReadRights(false);
            var canOpen = UserContext.UserRights.CanOpenConfigs;
            if (!canOpen)
            {
                return;
            }

            _viewModel.Prj.TryGetTarget(out var prj);
            if (prj == null)
            {
                return;
            }
            var path = GTFileUtil.PathCombine(_viewModel.Dir, "bin", _viewModel.Startkey);
            try
            {
                // The default editor path goes through App.ResolveSetting before it is used as the
                // program to start.
                const string defaultEditor = "%windir%\\system32\\notepad.exe";
                string editor = prj.App.ResolveSetting(defaultEditor);
                // The file path is wrapped in quotes so a path with spaces reaches the editor as
                // one argument.
                ProcessStartInfo procInfo = new ProcessStartInfo(editor)
                {
                    Arguments = "\"" + path + "\""
                };
                Process.Start(procInfo);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SelectableCpro3_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change clears the cell selection at once, so this grid never keeps
            // selected cells.
            SelectableCpro3.UnselectAllCells();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            _viewModel.Prj.TryGetTarget(out var prj);
            prj?.Model?.SetAllSelectables(true);
        }

        /// <summary>
        /// Checks tabs in a fixed order and selects the first visible one: information 2, licenses
        /// 3, selectables 4, UI 6, save 7. If none is visible, SelectedIndex stays as it was.
        /// </summary>
        private void SelectFirstVisibleTab(GTCreoInfoViewModel model)
        {
            //first tab -> information
            if (InfoTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 2;
                return;
            }

            //2nd tab -> licences
            if (LicTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 3;
                return;
            }

            //3rd tab -> selectables
            if (Selectables.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 4;
                return;
            }

            //4rd tab -> ui
            if (UiTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 6;
                return;
            }

            if (SaveTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 7;
            }
        }

        /// <summary>
        /// Only acts when the warnings tab (index 1) is selected and has just stopped being
        /// visible; in that case the first visible tab is chosen instead.
        /// </summary>
        private void WarningTab_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel.SelectedIndex != 1 || WarningTab.Visibility == Visibility.Visible)
            {
                return;
            }

            //select another tab, warnings tab is no longer visible
            SelectFirstVisibleTab(_viewModel);
        }
    }
}
