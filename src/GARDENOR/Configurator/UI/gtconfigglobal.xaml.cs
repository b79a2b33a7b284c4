/*
 * Runs a configuration page that pairs a unit tree with a list of configuration areas and shows
 * settings controls in GtPropArea. Selecting a tree item or clicking a config group sets
 * _configGroup, _envId and _selectedItem, then LoadSubPage rebuilds _userControls for
 * _currentArea. It adds one control for the selected item and, for most areas, one for each
 * ancestor, then reverses them so the root comes first and the selection last. ChangeDetail puts
 * either the whole chain or only the last control into the panel, depending on ShowConfigPath. The
 * tree handlers keep the OpenAll and CloseAll buttons in step with the expansion state, and typing
 * three or more characters expands matching nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Configurator.UI.Controls.Config;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Database.Model.Templates.System;
using Shared.DB.Enums;
using Shared.Messages.Impl;
using Shared.ViewModel;
using Shared.Threading;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaktionslogik für GTConfigGlobal.xaml
    /// </summary>
    public partial class GTConfigGlobal : GTGenericBrowserPage
    {
        /// <summary>
        /// Controls for the current area, rebuilt by each LoadSubPage call and ordered root-first
        /// after its Reverse; ChangeDetail only reads this list.
        /// </summary>
        private readonly List<GTUserControl> _userControls;

        /// <summary>
        /// Group whose SystemEnvId becomes _envId in LoadSubPage; set by a tree selection, a config
        /// group click, or the database fallback when still null.
        /// </summary>
        private IGTConfigGroup _configGroup;
        /// <summary>
        /// Key of the area on display; UIElement_OnMouseUp compares against it to skip reloading
        /// the same area.
        /// </summary>
        private string _currentArea;

        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        /// <summary>
        /// Set by UIElement_OnMouseDown on a double click and consumed by SetExpanded_OnMouseUp, so
        /// one double click toggles expansion exactly once.
        /// </summary>
        private bool _mouseDoubleClick;
        /// <summary>
        /// Starts at 1 to match the default client control the constructor shows before any
        /// selection.
        /// </summary>
        private long _envId = 1;
        /// <summary>
        /// Start of every ancestor walk in LoadSubPage; null until the tree selection changes or
        /// the first LoadSubPage picks the first root.
        /// </summary>
        private GTTreeViewUnitItem _selectedItem;

        public GTConfigGlobal()
        {
            InitializeComponent();

            GTContextProvider.LazyLoadContext.Globals.Value.TelemetryProxy.SendStoryLine("Configuration_Click", "");
            _userControls = new List<GTUserControl>();
            _currentArea = "Config_Area_Client";
            

            Init(HelpBrowser);
            // Default client control for environment 1 with path [1]; it is not in _userControls,
            // so the next ChangeDetail or LoadSubPage clears it from the panel.
            GtPropArea.Children.Add(new GTStoolsClientControl(_envId, GTAccessGroupType.Standard, "Standard", new List<long> { 1 }));
            // A detail-changed message only lays out the existing _userControls again; it does not
            // rebuild them.
            GTMessenger.Register<GTDetailChangedMessage>(this, ChangeDetail);
            GtPropertyGroup.SelectedIndex = 0;
        }

        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

        protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;
        /// <summary>
        /// Recurses only into children that have children of their own, so leaf nodes' IsExpanded
        /// is ignored and an item without such children counts as collapsed; the item itself is not
        /// checked.
        /// </summary>
        private bool AllCollapsed(GTTreeViewUnitItem item)
        {
            return item.Children.Where(child => child.Children.Any()).All(child => child.IsExpanded == false && AllCollapsed(child));
        }

        /// <summary>
        /// Mirror of AllCollapsed: true only if every non-leaf descendant is expanded, and true for
        /// an item with no non-leaf children.
        /// </summary>
        private bool AllExpanded(GTTreeViewUnitItem item)
        {
            return item.Children.Where(child => child.Children.Any()).All(child => child.IsExpanded == true && AllExpanded(child));
        }

        /// <summary>
        /// Ignores both arguments, so LoadSubPage can call it with nulls. With ShowConfigPath every
        /// control is shown root-first; otherwise only the last one, which after LoadSubPage's
        /// Reverse is the selected item's control. An empty list leaves the panel empty.
        /// </summary>
        private void ChangeDetail(object recipient, GTDetailChangedMessage message)
        {
            GtPropArea.Children.Clear();
            if (GTContextProvider.LazyLoadContext.Globals.Value.ShowConfigPath)
            {
                foreach (var userControl in _userControls)
                {
                    GtPropArea.Children.Add(userControl);
                }
            }
            else
            {
                if(_userControls.Count > 0)
                    GtPropArea.Children.Add(_userControls[_userControls.Count-1]);
            }
        }

        private static void CloseTree(GTTreeViewUnitItem item)
        {
            item.IsExpanded = false;
            foreach (var child in item.Children)
            {
                child.IsExpanded = false;
                CloseTree(child);
            }
        }

        /// <summary>
        /// Collapses every node, then reopens each root so the top level stays visible; the button
        /// state then allows only Open All.
        /// </summary>
        private void CollapseAll(object sender, RoutedEventArgs e)
        {
            if (UnitUsage.DataContext is not GTUnitTreeViewModel model)
            {
                return;
            }

            foreach (var root in model)
            {
                CloseTree(root);
                root.IsExpanded = true;
            }
            CloseAll.IsEnabled = false;
            OpenAll.IsEnabled = true;
        }

        /// <summary>
        /// An empty search string is contained in every name, so OpenTree expands every node and
        /// its parents.
        /// </summary>
        private void DoOpenAll(object sender, RoutedEventArgs e)
        {
            if (UnitUsage.DataContext is not GTUnitTreeViewModel model)
            {
                return;
            }
            foreach (var root in model)
            {
                OpenTree(root, string.Empty);
            }

            OpenAll.IsEnabled = false;
            CloseAll.IsEnabled = true;
        }

        private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            // The collapsed expander shrinks the browser column to a fixed 26-pixel strip.
            BrowserGrid.Width = new GridLength(26);
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            // When expanded, the column takes a 5-star share of the width, capped at 450 pixels.
            BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
            BrowserGrid.MaxWidth = 450;
        }

        /// <summary>
        /// Builds ids root-first by inserting each parent at the front, and stops at the first
        /// parent whose Id is zero or less, leaving it and everything above it out. Example: item
        /// 7, parent 3, grandparent 0 gives [3, 7].
        /// </summary>
        private List<long> GeneratePathOfIds(GTTreeViewUnitItem item)
        {
            var ids = new List<long> { item.Id };
            var parent = item.Parent;
            while (parent != null)
            {
                if (parent.Id <= 0)
                    break;

                ids.Insert(0, parent.Id);
                parent = parent.Parent;
            }
            return ids;
        }

        /// <summary>
        /// Global and any type not listed both map to Standard.
        /// </summary>
        private GTAccessGroupType GetAccessGroupType(GTConfigType configType)
        {
            switch (configType)
            {
                case GTConfigType.Computer:
                    return GTAccessGroupType.Computergroup;
                case GTConfigType.Unit:
                    return GTAccessGroupType.Unit;
                case GTConfigType.User:
                    return GTAccessGroupType.Usergroup;
                case GTConfigType.Global:
                    return GTAccessGroupType.Standard;
                default:
                    return GTAccessGroupType.Standard;
            }
        }

        /// <summary>
        /// Rebuilds the property panel for configAreaKey from _configGroup and _selectedItem, then
        /// announces the section to show and switches the view from the org chart to the viewer.
        /// </summary>
        private void LoadSubPage(string configAreaKey)
        {
            // Returns while GtPropArea is not yet created, for example when an event fires during
            // InitializeComponent.
            if (GtPropArea == null)
            {
                return;
            }

            // On a first load with no selection, the first config group and the first tree root
            // serve as defaults; the _envId set here is replaced a few lines below.
            if (_selectedItem == null)
            {
                _configGroup = new GTConfigGroupsViewModel().First();
                _envId = _configGroup?.SystemEnvId??-1;
                _selectedItem = (UnitUsage.ItemsSource as GTUnitTreeViewModel)?.First();
            }
            _currentArea = configAreaKey;

            GtPropArea.Children.Clear();
            _userControls.Clear();

            if (_configGroup == null)
            {
                _configGroup = SutDbContext.Db.GetConfigGroups().First();
            }
            // The environment id is that of _configGroup, the group that the tree selection or a
            // clicked config group entry set before this call.
            _envId = _configGroup.SystemEnvId;
            // A fresh group list resolves _configGroup again by environment id; ancestors in the
            // switch below are looked up in the same list.
            var groups = new GTConfigGroupsViewModel();
            _configGroup = groups.First(x => x.SystemEnvId == _envId);
            IGTCreoSystemEnvs from;
            // Each case adds the selected item's control first and, where it walks ancestors, one
            // control per parent upward; a key not listed here adds nothing, and the panel stays
            // empty.
            switch (_currentArea)
            {
                case "Config_Area_Net":
                    _userControls.Add(new GTNetworkControl(_envId, _configGroup.Name, GetAccessGroupType(_configGroup.ConfigType)));

                    var parent = _selectedItem?.Parent;
                    while (parent != null)
                    {
                        // A parent with UnitId -1 falls back to the first group in the list; any
                        // other parent must match a group by both Id and AccessGroupType.
                        var item = parent.UnitId != -1 ? groups.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType) : groups[0];
                        _userControls.Add(new GTNetworkControl(item.SystemEnvId, item.Name, GetAccessGroupType(item.ConfigType)));
                        parent = parent.Parent;
                    }
                    break;
                case "Config_Area_Client":
                    // The client control also gets the id path from GeneratePathOfIds, so each
                    // level knows its chain of ancestors.
                    _userControls.Add(new GTStoolsClientControl(_envId, GetAccessGroupType(_configGroup.ConfigType), _selectedItem?.Name ?? string.Empty, GeneratePathOfIds(_selectedItem)));

                    parent = _selectedItem?.Parent;
                    while (parent != null)
                    {
                        var item = parent.UnitId != -1 ? groups.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType) : groups[0];
                        _userControls.Add(new GTStoolsClientControl(item.SystemEnvId, GetAccessGroupType(item.ConfigType), parent.Name, GeneratePathOfIds(parent)));
                        parent = parent.Parent;
                    }
                    break;
                // The env settings walk stops after adding the first ancestor whose group is
                // Global, so levels above it get no control.
                case "Config_Area_EnvAdd":
                    _userControls.Add(new GTEnvSettingsControl(_envId, _selectedItem?.Name ?? string.Empty, GetAccessGroupType(_configGroup.ConfigType)));

                    parent = _selectedItem?.Parent;
                    while (parent != null)
                    {
                        var item = parent.UnitId != -1 ? groups.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType) : groups[0];
                        _userControls.Add(new GTEnvSettingsControl(item.SystemEnvId, parent.Name, GetAccessGroupType(item.ConfigType)));
                        if (item.ConfigType == GTConfigType.Global)
                            break;
                        parent = parent.Parent;
                    }
                    break;
                // Creo, Ced, SolidWorks and Inventor get only the selected item's control, so even
                // in path mode one control is shown; they also receive the tree item itself.
                case "Config_Area_Creo":
                    _userControls.Add(new GTCreoControl(_envId, GetAccessGroupType(_configGroup.ConfigType), _selectedItem?.Name ?? string.Empty, _selectedItem));
                    break;
                case "Config_Area_Ced":
                    _userControls.Add(new GTCedControl(_envId, GetAccessGroupType(_configGroup.ConfigType), _selectedItem?.Name ?? string.Empty, _selectedItem));
                    break;
                case "Config_Area_SolidWorks":
                    _userControls.Add(new GTSolidWorksControl(_envId, GetAccessGroupType(_configGroup.ConfigType), _selectedItem?.Name ?? string.Empty, _selectedItem));
                    break;
                case "Config_Area_Inventor":
                    _userControls.Add(new GTInventorControl(_envId, GetAccessGroupType(_configGroup.ConfigType), _selectedItem?.Name ?? string.Empty, _selectedItem));
                    break;
                case "Config_Area_Wt":
                    // Windchill controls wrap the Creo system environment loaded for each
                    // environment id in their own view model.
                    from = SutDbContext.Db.GetSystemEnv<IGTCreoSystemEnvs>(_envId);
                    _userControls.Add(new GTWindchillControl(new GTWindchillViewModel<IGTCreoSystemEnvs>(from, _selectedItem?.Name ?? string.Empty), _selectedItem?.Name ?? string.Empty, GetAccessGroupType(_configGroup.ConfigType)));

                    parent = _selectedItem?.Parent;
                    while (parent != null)
                    {
                        var item = parent.UnitId != -1 ? groups.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType) : groups[0];
                        from = SutDbContext.Db.GetSystemEnv<IGTCreoSystemEnvs>(item.SystemEnvId);
                        _userControls.Add(new GTWindchillControl(new GTWindchillViewModel<IGTCreoSystemEnvs>(from, parent.Name), parent.Name, GetAccessGroupType(item.ConfigType)));
                        parent = parent.Parent;
                    }
                    break;
                case "Config_Area_GARDENORLicServer":
                    _userControls.Clear();
                    parent = _selectedItem?.Parent;
                    // Like the env settings area, the licence server walk ends at the first Global
                    // group.
                    _userControls.Add(new GARDENORLicServerControl(_envId, _selectedItem?.Name ?? string.Empty, GetAccessGroupType(_configGroup.ConfigType)));
                    while (parent != null)
                    {
                        var item = parent.UnitId != -1 ? groups.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType) : groups[0];
                        _userControls.Add(new GARDENORLicServerControl(item.SystemEnvId, item.Name, GetAccessGroupType(item.ConfigType)));
                        if (item.ConfigType == GTConfigType.Global)
                            break;
                        parent = parent.Parent;
                    }
                    break;
                case "Config_Area_Sync":
                    _userControls.Add(new GTSyncServerControl(_envId, _selectedItem?.Name ?? string.Empty, GetAccessGroupType(_configGroup.ConfigType)));

                    parent = _selectedItem?.Parent;
                    while (parent != null)
                    {
                        var item = parent.UnitId != -1 ? groups.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType) : groups[0];
                        _userControls.Add(new GTSyncServerControl(item.SystemEnvId, item.Name, GetAccessGroupType(item.ConfigType)));
                        parent = parent.Parent;
                    }
                    break;
            }

            // Reversing puts the root first and the selected item last, which ChangeDetail relies
            // on when it shows only the final control.
            _userControls.Reverse();
            ChangeDetail(null, null);
            if (GTContextProvider.LazyLoadContext.Globals.Value.ShowConfigPath)
            {
                // In path mode the section is always environment 1 as Standard; otherwise it is
                // the current group's environment and access type.
                GTMessenger.Send(new GTSectionToShow(1, GTAccessGroupType.Standard));

            }
            else
            {
                GTMessenger.Send(new GTSectionToShow(_envId, GetAccessGroupType(_configGroup.ConfigType)));
            }

            Viewer.Visibility = Visibility.Visible;
            OrgChart.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Switches to the clicked group while keeping _selectedItem, so the ancestor walk in
        /// LoadSubPage still follows the current tree selection.
        /// </summary>
        private void OnConfigGroupTypeFocused(object sender, MouseButtonEventArgs e)
        {
            if (sender is not ContentControl contentControl)
            {
                return;
            }

            var configType = (GTConfigGroup)contentControl.DataContext;
            _configGroup = configType;
            _envId = _configGroup.SystemEnvId;
            LoadSubPage(_currentArea);
        }

        /// <summary>
        /// Reloads on every call, even for the area already shown, unlike UIElement_OnMouseUp.
        /// </summary>
        private void OnProjectFocused(object sender, MouseButtonEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (sender is not ContentControl contentControl)
                {
                    return;
                }

                var configArea = (GTConfigArea)contentControl.DataContext;
                LoadSubPage(configArea.Key);
            });
        }

        /// <summary>
        /// Any collapse leaves something to open, so Open All is enabled right away. Close All
        /// stays enabled while any root with children is expanded, except Standard, which
        /// CollapseAll leaves open, or while any root still has an expanded inner node.
        /// </summary>
        private void OnTreeCollapsed(object sender, RoutedEventArgs e)
        {
            OpenAll.IsEnabled = true;
            if (UnitUsage.DataContext is not GTUnitTreeViewModel model)
            {
                return;
            }

            CloseAll.IsEnabled = model
                .Where(item => item.Children.Any())
                .Any(item => (item.IsExpanded && item.Name != "Standard") || (!AllCollapsed(item)));
            // Marking the routed event handled keeps outer TreeViewItems from running this handler
            // again as the event bubbles.
            e.Handled = true;
        }

        private void OnTreeExpanded(object sender, RoutedEventArgs e)
        {
            if (sender is not TreeViewItem tvi || tvi.DataContext is not GTTreeViewUnitItem item)
            {
                return;
            }
            // Expanding the Standard node alone does not enable Close All, matching CollapseAll,
            // which keeps roots open.
            CloseAll.IsEnabled = item.Name != "Standard"; 
            if (UnitUsage.DataContext is not GTUnitTreeViewModel model)
            {
                return;
            }

            // Open All stays enabled while any root with children is collapsed or has a collapsed
            // inner node.
            OpenAll.IsEnabled = model
                .Where(item => item.Children.Any())
                .Any(item => !item.IsExpanded || !AllExpanded(item));
            e.Handled = true;
        }

        private void OpenParents(GTTreeViewUnitItem? parent)
        {
            if (parent == null)
            {
                return;
            }

            parent.IsExpanded = true;
            if (parent.Parent != null)
            {
                OpenParents(parent.Parent);
            }
        }

        /// <summary>
        /// Matches a case-insensitive substring by lowering both strings; a match expands the node
        /// and all its ancestors. Recursion continues into every child, so deep matches are found,
        /// and nodes that do not match are never collapsed, so earlier expansions remain.
        /// </summary>
        private void OpenTree(GTTreeViewUnitItem item, string search)
        {
            if (item.Name.ToLower().Contains(search.ToLower()))
            {
                item.IsExpanded = true;
                OpenParents(item.Parent);
            }

            foreach (var child in item.Children)
            {
                OpenTree(child, search);
            }
        }

        /// <summary>
        /// A null model, from a failed as-cast in SearchUnit, does nothing.
        /// </summary>
        private void OpenTree(GTUnitTreeViewModel model, string search)
        {
            if (model == null)
                return;

            foreach (var root in model)
            {
                OpenTree(root, search);
            }
        }

        /// <summary>
        /// Disposes the page when it is unloaded.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Dispose(true);
        }

        private void SearchUnit(object sender, TextChangedEventArgs e)
        {
            // Text shorter than three characters, including a cleared box, leaves the tree as it
            // is.
            if (FilterBox.Text.Length < 3)
            {
                return;
            }

            OpenTree(UnitUsage.DataContext as GTUnitTreeViewModel, FilterBox.Text);
        }

        /// <summary>
        /// Toggles only after UIElement_OnMouseDown has recorded a double click, so single clicks
        /// never change expansion.
        /// </summary>
        private void SetExpanded_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_mouseDoubleClick || sender is not TextBlock textBlock)
            {
                return;
            }

            var item = textBlock.DataContext as GTTreeViewUnitItem;
            if (item == null)
            {
                return;
            }


            _mouseDoubleClick = false;
            item.IsExpanded = !item.IsExpanded;
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount is 2 only on the second click of a double click; a third click does not
            // set the flag.
            if (e.ClickCount != 2)
            {
                return;
            }
            _mouseDoubleClick = true;
        }

        private void UIElement_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (sender is ContentControl contentControl)
                {
                    var configArea = (GTConfigArea)contentControl.DataContext;
                    // Clicking the area already on display does not rebuild its controls.
                    if (_currentArea != configArea.Key)
                    {
                        LoadSubPage(configArea.Key);
                    }
                }
            });
        }

        private void UnitUsage_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var selected = UnitUsage.SelectedItem;
            if (selected is not GTTreeViewUnitItem item)
            {
                return;
            }

            // Selecting the same Id and UnitType again is ignored, so the same item does not
            // trigger a reload.
            if (item.Id == _selectedItem?.Id && item.UnitType == _selectedItem?.UnitType)
            {
                return;
            }

            try
            {
                // Standard items match a group by UnitId as given, and all other types by the
                // absolute value of UnitId.
                if (item.UnitType == GTAccessGroupType.Standard)
                {
                    _configGroup = new GTConfigGroupsViewModel().First(x => x.Id == item.UnitId && x.AccessGroupType == item.UnitType);

                }
                else
                {
                    _configGroup = new GTConfigGroupsViewModel().First(x => x.Id == Math.Abs(item.UnitId) && x.AccessGroupType == item.UnitType);
                }

                // If no group is found here, the environment id falls back to 0. LoadSubPage reads
                // it again from _configGroup.
                _envId = _configGroup?.SystemEnvId??0;
                _selectedItem = item;
                LoadSubPage(_currentArea);
            }
            catch
            {
                LoadSubPage(_currentArea);
            }
            
        }
    }
}
