/*
 * Builds an information panel for an Inventor project from a GTInventorInfoViewModel, which also
 * serves as its DataContext. The constructor fills named content hosts with a GTConfigUC for each
 * config source, in both a config and a UI variant, and adds the add-in list, customization and
 * save controls. It hides tabs according to user rights and picks the starting tab from errors,
 * warnings, an index looked up for the project, or the first visible tab. Unit panels are rebuilt
 * whenever the view model's unit dictionaries raise CollectionChanged, through weak handlers that
 * are removed on unload.
 */
using UserControl = System.Windows.Controls.UserControl;
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic.UI;
using GARDENOR.Shared.DApp.Inventor.UI.Starter;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Starter.UI;
using GARDENOR.ValidationContext;
using NLog;
using Shared.Threading;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    /// <summary>
    /// Interaction logic for GTInventorInformation.xaml
    /// </summary>
    public partial class GTInventorInformation : UserControl
    {
        /// <summary>
        /// Shared by every child control built here; all of them read their data from this view
        /// model.
        /// </summary>
        private readonly GTInventorInfoViewModel _model;

        /// <summary>
        /// Both contexts are resolved lazily through the fields at the bottom of the class. Field
        /// initializers run before the constructor body, so these properties are already usable
        /// inside the constructor.
        /// </summary>
        private GTGlobals Globals => _globalsLazy.Value;
        private GTUserContext UserContext => _userContextLazy.Value;

        public GTInventorInformation(GTInventorInfoViewModel model)
        {
            // Must run first: the named elements such as GlobalXmls and UiTab stay null until the
            // XAML is loaded.
            InitializeComponent();
            _model = model;
            DataContext = _model;

            AddConfigContent();
            AddConfigUiContent();

            UsedAddInNames.Content = new GTInventorAddIns(_model.GlobalAddInsIndependent,
                _model.GlobalAddInsDependent,
                _model.UserAddInsIndependent,
                _model.UserAddInsDependent,
                _model.GardenorAddIns);

            var temp = new GTSaveRestoreInvUserConfig(_model);
            CustomizationUiContent.Content = temp;

            // Tabs are hidden before the starting tab is chosen, because SelectFirstVisibleTab
            // decides by reading these Visibility values.
            if (!UserContext.UserRights.CanSeeUserCustomUi)
            {
                UiTab.Visibility = Visibility.Collapsed;
            }

            if (!UserContext.UserRights.CanSeeProjectInformation)
            {
                InfoTab.Visibility = Visibility.Collapsed;
            }

            // Hides the selectables area when the view model has no selectable entries.
            if (model.SelectableConfigProViewModelAll.Count == 0)
            {
                Selectables.Visibility = Visibility.Collapsed;
            }

            // Weak handlers keep the view model's dictionaries from holding this control alive.
            // Any change to either dictionary triggers a full rebuild of its unit panels.
            WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, NotifyCollectionChangedEventArgs>.AddHandler(_model.UnitXmlViewModel, nameof(_model.UnitXmlViewModel.CollectionChanged), AddUnitsXmls);
            WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, NotifyCollectionChangedEventArgs>.AddHandler(_model.UnitUiXmlViewModel, nameof(_model.UnitUiXmlViewModel.CollectionChanged), AddUnitsUiXmls);

            // May be null if no such service is registered; the "== true" test below then treats
            // it as not found.
            var gtSelectoneedInfoHelper = Ioc.Default.GetService<GTSelectedInfoHelper>();
            // If the project has already been collected, the constructor stops here: no save
            // control is set and SelectedIndex keeps its current value.
            if (!model.ProjectRef.TryGetTarget(out var prj)) return;
            SaveContent.Content = new GTSaveCustomPrjControl(prj);

            // Errors take precedence over warnings, and both take precedence over a stored index.
            // Index 1 is the one WarningTab_OnIsVisibleChanged treats as the warning tab.
            if (model.HasErrors)
            {
                model.SelectedIndex = 0;
            }
            else if (model.HasWarnings)
            {
                model.SelectedIndex = 1;
            }
            else if (gtSelectoneedInfoHelper?.TryGetValue(prj, out var value) == true)
            {
                _model.SelectedIndex = value;
            }
            else
            {
                SelectFirstVisibleTab(_model);
            }
        }

        private void AddConfigContent()
        {
            // Each source gets its own GTConfigUC with a distinguishing key string. Every one
            // receives the CanDisableConfigs right.
            var globalConfigUc = new GTConfigUC(_model.GlobalXmlViewModel, "Inventor_Information_GlobalConfigs", UserContext.UserRights.CanDisableConfigs);
            GlobalXmls.Content = globalConfigUc;

            var pdmConfigUc = new GTConfigUC(_model.PdmXmlViewModel, "Inventor_Information_PdmConfigs", UserContext.UserRights.CanDisableConfigs);
            PdmXmls.Content = pdmConfigUc;

            // Fills the unit panels once at construction; later changes arrive through the
            // CollectionChanged handlers.
            AddUnitsXmls();

            var prjConfigUc = new GTConfigUC(_model.ProjectXmlViewModel, "Inventor_Information_ProjectConfigs", UserContext.UserRights.CanDisableConfigs);
            ProjectXmls.Content = prjConfigUc;

            var prjPdmConfigUc = new GTConfigUC(_model.PrjPdmXmlViewModel, "Inventor_Information_ProjectPdmConfigs", UserContext.UserRights.CanDisableConfigs);
            ProjectPdmXmls.Content = prjPdmConfigUc;

            // The user-folder and user-PDM hosts are filled only with this license. Without it
            // they keep whatever the XAML gives them.
            if (Globals.HasAdvExtLic)
            {
                var userFolderConfigUc = new GTConfigUC(_model.UserFolderXmlViewModel, "Inventor_Information_UserServerConfigs", UserContext.UserRights.CanDisableConfigs);
                UserFolderXmls.Content = userFolderConfigUc;

                var userPdmConfigUc = new GTConfigUC(_model.UserPdmXmlViewModel, "Inventor_Information_UserServerPdmConfigs", UserContext.UserRights.CanDisableConfigs);
                UserPdmXmls.Content = userPdmConfigUc;
            }

            // Only the private config control is created with isPrivateConfig set.
            var privateConfigUc = new GTConfigUC(_model.PrivateXmlViewModel, "Inventor_Information_UserConfigs", UserContext.UserRights.CanDisableConfigs, isPrivateConfig: true);
            PrivateXmls.Content = privateConfigUc;
        }

        private void AddConfigUiContent()
        {
            var globalUiUc = new GTConfigUC(_model.GlobalUiXmlViewModel, "Inventor_Information_GlobalUis", UserContext.UserRights.CanDisableConfigs);
            GlobalUiXmls.Content = globalUiUc;

            var pdmUiUc = new GTConfigUC(_model.PdmUiXmlViewModel, "Inventor_Information_PdmUis", UserContext.UserRights.CanDisableConfigs);
            PdmUiXmls.Content = pdmUiUc;

            AddUnitsUiXmls();

            var prjUiUc = new GTConfigUC(_model.ProjectUiXmlViewModel, "Inventor_Information_ProjectUis", UserContext.UserRights.CanDisableConfigs);
            ProjectUiXmls.Content = prjUiUc;

            var prjPdmUiUc = new GTConfigUC(_model.PrjPdmUiXmlViewModel, "Inventor_Information_ProjectPdmUis", UserContext.UserRights.CanDisableConfigs);
            ProjectPdmUiXmls.Content = prjPdmUiUc;

            if (Globals.HasAdvExtLic)
            {
                var userFolderUiUc = new GTConfigUC(_model.UserFolderUiXmlViewModel, "Inventor_Information_UserServerUis", UserContext.UserRights.CanDisableConfigs);
                UserFolderUiXmls.Content = userFolderUiUc;

                var userPdmUiUc = new GTConfigUC(_model.UserPdmUiXmlViewModel, "Inventor_Information_UserServerPdmUis", UserContext.UserRights.CanDisableConfigs);
                UserPdmUiXmls.Content = userPdmUiUc;
            }

            var privateUiUc = new GTConfigUC(_model.PrivateUiXmlViewModel, "Inventor_Information_UserUis", UserContext.UserRights.CanDisableConfigs, isPrivateConfig: true);
            PrivateUiXmls.Content = privateUiUc;
        }

        /// <summary>
        /// Ignores sender and arguments. The rebuild modifies WPF panels, so it is routed through
        /// GTDispatcherHelper.CheckBeginInvokeOnUI.
        /// </summary>
        private void AddUnitsUiXmls(object? sender, NotifyCollectionChangedEventArgs? e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(AddUnitsUiXmls);
        }

        private void AddUnitsUiXmls()
        {
            // When units are off, the panels are left as they are rather than cleared.
            if (!Globals.UseUnits())
            {
                return;
            }

            // Cleared first so that a rebuild does not duplicate controls. Example: with current
            // units A and B, where only A's combined path is a key in the dictionary, exactly one
            // control is added. Controls follow the order of Globals.CurrentUnits, not the
            // dictionary's order.
            UnitUiXmls.Children.Clear();
            foreach (var path in Globals.CurrentUnits
                         .Select(x => x.Unit)
                         .Select(unit => GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("inventor"), unit.TxtConfigPath))
                         .Where(path => _model.UnitUiXmlViewModel.ContainsKey(path)))
            {
                UnitUiXmls.Children.Add(new GTConfigUC(_model.UnitUiXmlViewModel[path], "Inventor_Information_UnitUis", UserContext.UserRights.CanDisableConfigs));
            }

            // UnitPdmUiXmlViewModel has no change subscription of its own. This panel is refreshed
            // only when UnitUiXmlViewModel changes or at construction.
            UnitPdmUiXmls.Children.Clear();
            foreach (var path in Globals.CurrentUnits
                         .Select(x => x.Unit)
                         .Select(unit => GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("inventor"), unit.TxtConfigPath))
                         .Where(path => _model.UnitPdmUiXmlViewModel.ContainsKey(path)))
            {
                UnitPdmUiXmls.Children.Add(new GTConfigUC(_model.UnitPdmUiXmlViewModel[path], "Inventor_Information_UnitPdmUis", UserContext.UserRights.CanDisableConfigs));
            }
        }

        /// <summary>
        /// Same pattern as the UI variant: any change in UnitXmlViewModel rebuilds both unit config
        /// panels on the UI thread.
        /// </summary>
        private void AddUnitsXmls(object? sender, NotifyCollectionChangedEventArgs? e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(AddUnitsXmls);
        }

        private void AddUnitsXmls()
        {
            if (!Globals.UseUnits())
            {
                return;
            }

            UnitXmls.Children.Clear();
            foreach (var path in Globals.CurrentUnits
                         .Select(x => x.Unit)
                         .Select(unit => GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("inventor"), unit.TxtConfigPath))
                         .Where(path => _model.UnitXmlViewModel.ContainsKey(path)))
            {
                UnitXmls.Children.Add(new GTConfigUC(_model.UnitXmlViewModel[path], "Inventor_Information_UnitConfigs", UserContext.UserRights.CanDisableConfigs));
            }

            // As with the UI variant, this PDM panel is refreshed only when UnitXmlViewModel
            // raises a change.
            UnitPdmXmls.Children.Clear();
            foreach (var path in Globals.CurrentUnits
                         .Select(x => x.Unit)
                         .Select(unit => GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("inventor"), unit.TxtConfigPath))
                         .Where(path => _model.UnitPdmXmlViewModel.ContainsKey(path)))
            {
                UnitPdmXmls.Children.Add(new GTConfigUC(_model.UnitPdmXmlViewModel[path], "Inventor_Information_UnitPdmConfigs", UserContext.UserRights.CanDisableConfigs));
            }
        }

        private void DataGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the grid's own wheel event handled and re-raises a copy, with the same device,
            // timestamp and delta, as a MouseWheelEvent on Scrolii. The enclosing element then
            // receives the wheel input instead of the grid.
            var mouseWheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEvent.RoutedEvent = MouseWheelEvent;
            mouseWheelEvent.Source = e.Source;
            e.Handled = true;
            Scrolii?.RaiseEvent(mouseWheelEvent);
        }

        /// <summary>
        /// The logger is named after the App type, not after this control.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        private void DeselectAll(object sender, RoutedEventArgs e)
        {
            // Does nothing if the project has been collected or has no Model.
            _model.ProjectRef.TryGetTarget(out var prj);
            prj?.Model?.SetAllSelectables(false);
        }

        private void GTInventorInformation_OnUnloaded(object? sender, RoutedEventArgs? e)
        {
            // Pairs with the AddHandler calls in the constructor, which run before its early
            // return, so both handlers are always registered by then.
            WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, NotifyCollectionChangedEventArgs>.RemoveHandler(_model.UnitXmlViewModel, nameof(_model.UnitXmlViewModel.CollectionChanged), AddUnitsXmls);
            WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, NotifyCollectionChangedEventArgs>.RemoveHandler(_model.UnitUiXmlViewModel, nameof(_model.UnitUiXmlViewModel.CollectionChanged), AddUnitsUiXmls);
        }

        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks on a TextBlock open anything.
            if (e.ClickCount != 2) return;
            if (sender is not TextBlock tb) return;

            _model.ProjectRef.TryGetTarget(out var prj);
            if (prj is null) return;

            try
            {
                // The Tag chooses how Text becomes a path. "project" resolves a project folder,
                // "data" combines Text with the Inventor data folder, and anything else is
                // resolved as an application setting.
                var txt = tb.Tag.ToString() switch
                {
                    "project" => GTAppUtil.GetProjectFolder(tb.Text, "inventor"),
                    "data" => GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("inventor")!, tb.Text),
                    _ => prj.App.ResolveSetting(tb.Text)

                };

                // Paths that do not exist as directories are ignored without a message.
                if (!Directory.Exists(txt))
                {
                    return;
                };

                // UseShellExecute lets the shell open the directory; without it, starting a folder
                // path as an executable fails on .NET Core.
                Process.Start(new ProcessStartInfo { FileName = txt, UseShellExecute = true });
            }
            catch (Exception exception)
            {
                Logger.Error("Could not open folder. Error: {0}", exception);
            }
        }

        private void SelectableCpro3_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing on every selection change means this grid never keeps selected cells.
            SelectableCpro3.UnselectAllCells();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            _model.ProjectRef.TryGetTarget(out var prj);
            // Marks every selectable of the project's model as selected. Like DeselectAll, it
            // silently does nothing when the project or its Model is unavailable.
            prj?.Model?.SetAllSelectables(true);
        }

        /// <summary>
        /// Indices 2 to 6 are tried in tab order. If none of these tabs is visible, SelectedIndex
        /// is left unchanged.
        /// </summary>
        private void SelectFirstVisibleTab(GTInventorInfoViewModel model)
        {
            if (InfoTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 2;
            }
            else if (ConfigTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 3;
            }
            else if (ConfigUiTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 4;
            }
            else if (UiTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 5;
            }
            else if (SaveTab.Visibility == Visibility.Visible)
            {
                model.SelectedIndex = 6;
            }
        }

        private void WarningTab_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when index 1 is selected and the warning tab is no longer Visible. The
            // tab's Visibility is checked rather than the event's new value.
            if (_model.SelectedIndex != 1 || WarningTab.Visibility == Visibility.Visible) return;
            SelectFirstVisibleTab(_model);
        }
    }
}
