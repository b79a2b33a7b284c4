/*
 * Shows a grouped, filterable list of config groups next to a unit tree and keeps the two
 * selections in step. Picking a list entry builds a details grid and selects the tree node with
 * the same id and access type. Picking a tree node selects the list entry whose Id equals the
 * node's UnitId. Messenger notifications reload the view models, reorder units, push renamed or
 * locked units into both views, and save visibility changes of the tree to the database. The
 * delete buttons are only enabled in edit mode, and only for suitable selections.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls.Dialogs;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Configurator.UI.Controls.Dialogs;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.ViewModel.Group;
using PostSharp.Patterns.Xaml;

namespace GARDENOR.Configurator.UI
{
    public partial class GTMultiUnitTreeControl : GTUserControl
    {
        private readonly GTTreeControl _treeControl;
        private readonly CollectionView? _view;
        /// <summary>
        /// Id and type of the tree node handled last, so repeated selection events for the same
        /// node are ignored; starts at 0 with the enum's default value.
        /// </summary>
        private long _uid;
        private GTAccessGroupType _unitType;

        /// <summary>
        /// Holds the element shown for the current list entry: a new GTUnitGrid per selection, or
        /// null after a delete or when no list entry matches.
        /// </summary>
        public static readonly DependencyProperty DetailsControlProperty =
            DependencyProperty.Register(nameof(DetailsControl), typeof(UIElement), typeof(GTMultiUnitTreeControl));

        public UIElement? DetailsControl { get => (UIElement)GetValue(DetailsControlProperty); set => SetValue(DetailsControlProperty, value); }

        public GTMultiUnitTreeControl() : base(1L, GTAccessGroupType.Standard)
        {
            InitializeComponent();

            _treeControl = new GTTreeControl(Ioc.Default.GetService<GTUnitTreeViewModel>()!);
            TreePresenter.Content = _treeControl;
            // Subscribed through WeakEventManager, so the tree holds only a weak reference to this
            // control.
            WeakEventManager<TreeView, RoutedPropertyChangedEventArgs<object>>.AddHandler(_treeControl.Tree, "SelectedItemChanged", TreeSelectedItemChanged);
            GTMessenger.Register<GTDatabaseLoaded>(this, Refresh);
            GTMessenger.Register<GTConfigGroupChangedMessage>(this, ReloadUnits);
            GTMessenger.Register<GTReloadSelectedUnitMessage>(this, ReloadSelectedUnit);
            GTMessenger.Register<GTReorderUnitMessage>(this, DoReorderUnits);
            GTMessenger.Register<GTReloadTreeItemMessage>(this, ReloadTreeItem);

            GTMessenger.Send(new GTHelpBrowseMessage("orga_units.html"));

            // With a null message this only reloads the tree, project and draggable-group view
            // models; no list entry is selected.
            ReloadUnits(this, null);
            _view = (CollectionView?)CollectionViewSource.GetDefaultView(GtConfigGroup.ItemsSource);
            var groupDescription = new PropertyGroupDescription("GroupingType") { CustomSort = new GTUnitGroupComparer () };

            // Without an ItemsSource there is no default view, so grouping, sorting, the initial
            // filter and the delete button state are all skipped.
            if (_view?.GroupDescriptions == null)
            {
                return;
            }

            // Groups are ordered by GTUnitGroupComparer; items inside them are sorted by SortPos,
            // then by GroupingType.
            _view.GroupDescriptions.Clear();
            _view.GroupDescriptions.Add(groupDescription);
            _view.SortDescriptions.Clear();
            _view.SortDescriptions.Add(new SortDescription("SortPos", ListSortDirection.Ascending));
            _view.SortDescriptions.Add(new SortDescription("GroupingType", ListSortDirection.Ascending));

            // Applies the current filter text once, which clears any filter while the text is
            // shorter than 3 characters.
            SearchUnitToDrag(null, null);
            SetDeleteButton();
        }

        private void CreateGroup(object sender, RoutedEventArgs routedEventArgs)
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTCreateGroupView(), null));
        }

        private void DeleteGroup(object sender, RoutedEventArgs e)
        {
            var item = GtConfigGroup.SelectedItem;
            // Global groups are never deleted, and only a concrete GTConfigGroup selection
            // qualifies.
            if (item is not GTConfigGroup group || group.ConfigType == GTConfigType.Global)
            {
                return;
            }

            GTMessenger.Send(new GTAskUserMessage("Unit_Delete_Ask", "Unit_Delete_Text", null, group.Name, MessageDialogStyle.AffirmativeAndNegative, ret =>
            {
                if (ret != MessageDialogResult.Affirmative)
                {
                    return;
                }

                // Only Unit groups are removed from the database; for other types the confirmation
                // still reloads the lists and clears the details.
                if (group.ConfigType == GTConfigType.Unit)
                {
                    GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.DeleteUnit(group.Id);
                }

                ReloadUnits(this, null);
                DetailsControl = null;
                SetDeleteButton();
            }, GTAskUserMessage.YesNoDialogSettings));
        }

        private void DoReorderUnits(object recipient, GTReorderUnitMessage message)
        {
            if (message?.TargetItem == null || message.DataItem == null)
            {
                return;
            }

            var unitTreeViewModel = Ioc.Default.GetService<GTUnitTreeViewModel>();
            // Passes the target's id first and the dragged item's id second.
            unitTreeViewModel?.ReorderUnits(message.TargetItem.Id, message.DataItem.Id);
        }

        private void GtConfigGroup_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel event and raises it on Scrolii. Marking the original as handled
            // stops the list from consuming it, so the surrounding scroll host scrolls instead.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };

            e.Handled = true;
            Scrolii?.RaiseEvent(eventArg);
        }

        private void LoadUnit(object sender, SelectionChangedEventArgs e)
        {
            if (GtConfigGroup.SelectedItem is not IGTConfigGroup unit)
            {
                return;
            }

            // A new grid is built on every selection change, even when the same unit is picked
            // again.
            DetailsControl = new Controls.GTUnitGrid(unit);

            LoadUnitItem(unit);

            // Overrides the tree delete button for this selection: it needs edit mode and a
            // GroupingType other than "Last".
            _treeControl.DeleteBtn.IsEnabled = Ioc.Default.GetService<GTEditModeViewModel>()?.IsEnabled == true &&
                                  unit.GroupingType != "Last";
        }

        private void LoadUnitItem(IGTConfigGroup group)
        {
            SetDeleteButton();

            var viewModel = Ioc.Default.GetService<GTUnitTreeViewModel>();
            // The tree view model is searched directly as the root collection of tree items.
            var treeItem = SearchTreeViewItem(group, viewModel);
            if (treeItem == null)
            {
                // With no matching node, the tree selection is cleared so it does not point at an
                // unrelated unit.
                if (_treeControl.Tree.SelectedItem is GTTreeViewUnitItem selectedItem)
                {
                    selectedItem.IsSelected = false;
                }
                return;
            }

            if (_treeControl.Tree.SelectedItem is GTTreeViewUnitItem currentItem)
            {
                currentItem.IsSelected = false;
            }

            treeItem.IsSelected = true;
            // Passes the node's parent to OpenParents so the selected node can be reached in the
            // tree.
            _treeControl.OpenParents(treeItem.Parent);
        }

        private void Refresh(object recipient,
            GTDatabaseLoaded obj)
        {
            Ioc.Default.GetService<GTUnitTreeViewModel>()?.Reload();
        }

        private void ReloadSelectedUnit(object recipient, GTReloadSelectedUnitMessage message)
        {
            // Needs both a selected list entry and a changed unit in the message.
            if (GtConfigGroup.SelectedItem is not IGTConfigGroup changedItem || message?.ChangedUnit == null)
            {
                return;
            }

            if (changedItem.Name != message.ChangedUnit.TxtUnitName)
            {
                changedItem.Name = message.ChangedUnit.TxtUnitName;
            }

            if (changedItem.Description != message.ChangedUnit.TxtComment)
            {
                changedItem.Description = message.ChangedUnit.TxtComment;
            }

            // Locked is true only for GTYesNo.Yes.
            changedItem.Locked = message.ChangedUnit.BlnLocked == GTYesNo.Yes;
            changedItem.SetGroupingType(message.ChangedUnit.UnitTyp, message.ChangedUnit.TxtConfigPath);

            // Tree updates start at the children of the first root node. If the tree is empty, the
            // list view is not refreshed either.
            if (_treeControl.Tree.ItemsSource is not GTUnitTreeViewModel unitTreeViewModel || unitTreeViewModel.Count == 0 || unitTreeViewModel[0]?.Children == null)
            {
                return;
            }

            UpdateTreeItems(unitTreeViewModel[0].Children, message.ChangedUnit);

            // Refreshing re-applies grouping and sorting, because SetGroupingType may have moved
            // the entry to another group.
            _view.Refresh();
        }

        private void ReloadTreeItem(object recipient, GTReloadTreeItemMessage message)
        {
            if (message?.TreeItem == null)
            {
                return;
            }

            if (_treeControl.Tree.ItemsSource is not GTUnitTreeViewModel unitTreeViewModel || unitTreeViewModel.Count == 0 || unitTreeViewModel[0]?.Children == null)
            {
                return;
            }

            UpdateTreeItemVisibility(unitTreeViewModel[0].Children, message.TreeItem);
            // The whole tree is saved after each visibility change.
            GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.SaveMultiUnitTree(unitTreeViewModel);
        }

        private void ReloadUnits(object recipient, GTConfigGroupChangedMessage? obj)
        {
            Ioc.Default.GetService<GTUnitTreeViewModel>()?.Reload();
            Ioc.Default.GetService<GTPrjTreeViewModel>()?.Reload();
            Ioc.Default.GetService<GTDraggableConfigGroupViewModel>()?.Fetch();

            if (obj?.NewGroup == null)
            {
                return;
            }

            // A newly created group is selected in the list, and its details are cleared if it
            // cannot be found there.
            SetSelectedItemForList(obj.NewGroup.Id);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose UnitId and UnitType both
        /// equal the group's Id and AccessGroupType.
        /// </summary>
        private GTTreeViewUnitItem? SearchTreeViewItem(IGTConfigGroup group, ObservableCollection<GTTreeViewUnitItem>? treeViewItems)
        {
            foreach (var treeViewItem in treeViewItems!)
            {
                if (treeViewItem.UnitId == group.Id && treeViewItem.UnitType == group.AccessGroupType)
                {
                    return treeViewItem;
                }

                if (treeViewItem.Children?.Any() != true)
                {
                    continue;
                }

                var result = SearchTreeViewItem(group, treeViewItem.Children);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private void SearchUnitToDrag(object sender, TextChangedEventArgs? e)
        {
            var defaultView = CollectionViewSource.GetDefaultView(GtConfigGroup.ItemsSource);

            // Filtering starts at 3 characters: "ab" shows every entry, "abc" filters.
            if (FilterUnits.Text.Length < 3)
            {
                defaultView.Filter = null;
                return;
            }

            var filter = FilterUnits.Text;

            if (filter == "")
            {
                defaultView.Filter = null;
                return;
            }

            // Case-insensitive substring match on Name; for example, filter "abc" keeps "XABCX".
            // Items that are not GTConfigGroup are hidden.
            defaultView.Filter = o =>
            {
                if (o is not GTConfigGroup model)
                {
                    return false;
                }

                return model.Name.ToUpper().Contains(filter.ToUpper());
            };
        }

        private void SetDeleteButton()
        {
            if (Ioc.Default.GetService<GTEditModeViewModel>()?.IsEnabled != true)
            {
                DeleteButton.IsEnabled = false;
                return;
            }

            var item = GtConfigGroup.SelectedItem;
            // Needs a non-Global group with an Id of 0 or more; an Id of -1 or lower disables the
            // button.
            DeleteButton.IsEnabled = item is IGTConfigGroup group && group.ConfigType != GTConfigType.Global && group.Id > -1;
        }

        private void SetSelectedItemForList(long selectedId)
        {
            if (GtConfigGroup == null)
            {
                return;
            }

            // Searches the list's Items, which follow the view's filter, so a group hidden by the
            // filter is not found and the details are cleared.
            var selectedItemConfigGroup = GtConfigGroup.Items.OfType<IGTConfigGroup>().FirstOrDefault(x => x.Id == selectedId);
            GtConfigGroup.SelectedItem = selectedItemConfigGroup;

            if (selectedItemConfigGroup == null)
            {
                DetailsControl = null;
            }
        }

        private void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (_treeControl.Tree.SelectedItem is not GTTreeViewUnitItem unitTreeViewItem)
            {
                _treeControl.DeleteBtn.IsEnabled = false;
                return;
            }

            // Skips the event when the same node is reported again. An Id of -1 is always handled
            // again.
            if (_uid == unitTreeViewItem.Id && _unitType == unitTreeViewItem.UnitType && _uid != -1)
            {
                return;
            }

            _uid = unitTreeViewItem.Id;
            _unitType = unitTreeViewItem.UnitType;

            // Sets the tree delete button for this node: it needs an Id other than -1, a
            // GroupingType other than "Last", and edit mode.
            _treeControl.DeleteBtn.IsEnabled = unitTreeViewItem.Id != -1 && unitTreeViewItem.GroupingType != "Last" && Ioc.Default.GetService<GTEditModeViewModel>()?.IsEnabled == true;

            // Matches the list by UnitId only, whereas the skip check above uses the node's Id and
            // type.
            SetSelectedItemForList(unitTreeViewItem.UnitId);
        }

        private void UpdateTreeItems(ObservableCollection<GTTreeViewUnitItem> treeItems, GTUnitDto unit)
        {
            // Only Unit nodes are visited, so units nested below other node types are never
            // renamed. For example, a Unit under a Standard node keeps its old name.
            foreach (var item in treeItems.Where(x => x.UnitType == GTAccessGroupType.Unit))
            {
                if (item.UnitId == unit.IntId)
                {
                    item.Name = unit.TxtUnitName;
                }

                if (item.Children?.Any() == true)
                {
                    UpdateTreeItems(item.Children, unit);
                }
            }
        }

        private void UpdateTreeItemVisibility(ObservableCollection<GTTreeViewUnitItem> treeItems, GTTreeViewUnitItem item)
        {
            foreach (var treeItem in treeItems)
            {
                // Matches on the node's Id and copies only IsVisible from the message item.
                if (treeItem.Id == item.Id)
                {
                    treeItem.IsVisible = item.IsVisible;
                    return;
                }

                if (treeItem.Children?.Any() == true)
                {
                    UpdateTreeItemVisibility(treeItem.Children, item);
                }
            }
        }

        /// <summary>
        /// Puts the groups named "Last", "Breakpoint" and "UNIT" before all other groups. For
        /// example, "Last" against "Project" returns -1. Two groups of the same class, or arguments
        /// that are not CollectionViewGroup, compare as equal.
        /// </summary>
        public class GTUnitGroupComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                if (x is not CollectionViewGroup xGroup || y is not CollectionViewGroup yGroup)
                {
                    return 0;
                }

                var xGroupName = xGroup.Name.ToString();
                var yGroupName = yGroup.Name.ToString();

                var xLastGroup = xGroupName == "Last" || xGroupName == "Breakpoint" || xGroupName == "UNIT";
                var yLastGroup = yGroupName == "Last" || yGroupName == "Breakpoint" || yGroupName == "UNIT";

                if (xLastGroup && !yLastGroup)
                {
                    return -1;
                }

                if (yLastGroup && !xLastGroup)
                {
                    return 1;
                }

                return 0;
            }
        }
    }
}
