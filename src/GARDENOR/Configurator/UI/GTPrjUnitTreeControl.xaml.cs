/*
 * Coordinates a unit tree with a project list and a role list so that picking an entry in any of
 * them selects the matching entry in the others and shows a matching details element. A
 * GTTreeControl built on the shared GTPrjTreeViewModel raises selection changes into
 * TreeSelectedItemChanged, while LoadProject and LoadRole go the other way by searching the tree
 * recursively. Messenger registrations let other views ask for a new item to be selected, or for
 * names or visibility in the tree to be refreshed. The control also runs deletion after a
 * confirmation dialog, and a login flow that must succeed before custom authorization groups can
 * be updated.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Configurator.UI.Controls.Dialogs;
using GARDENOR.Configurator.ViewModel;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using PostSharp.Patterns.Xaml;
using Shared.Const;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GARDENOR.Context;

namespace GARDENOR.Configurator.UI
{
    public partial class GTPrjUnitTreeControl : UserControl
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every handler and message
        /// callback below reads the same tree.
        /// </summary>
        private readonly GTTreeControl _treeControl;
        /// <summary>
        /// Id of the last tree item handled by TreeSelectedItemChanged, used with _unitType to skip
        /// repeat events; set to -2 when the selection is not a unit item, and -1 never counts as a
        /// match.
        /// </summary>
        private long _uid;
        /// <summary>
        /// Unit type that goes with _uid; both must match before a selection change is ignored.
        /// </summary>
        private GTAccessGroupType _unitType;

        /// <summary>
        /// Holds the element built for the current selection: a project access control, a role view
        /// or a unit grid, or null when nothing is selected.
        /// </summary>
        public static readonly DependencyProperty DetailsControlProperty =
            DependencyProperty.Register(nameof(DetailsControl), typeof(UIElement), typeof(GTPrjUnitTreeControl));

        public UIElement DetailsControl { get => (UIElement)GetValue(DetailsControlProperty); set => SetValue(DetailsControlProperty, value); }

        public GTPrjUnitTreeControl()
        {
            InitializeComponent();

            // The tree gets the view model instance from the Ioc container, the same one that
            // LoadProject, LoadRole and the delete handlers fetch and reload.
            _treeControl = new GTTreeControl(Ioc.Default.GetService<GTPrjTreeViewModel>());

            TreePresenter.Content = _treeControl;

            // Weak event registration means the tree's event does not keep this control alive
            // through the handler.
            WeakEventManager<TreeView, RoutedPropertyChangedEventArgs<object>>.AddHandler(_treeControl.Tree, "SelectedItemChanged", TreeSelectedItemChanged);
            // Fetches the draggable project data first, because the project list's view is grouped
            // in the next steps.
            Ioc.Default.GetService<GTDraggableProjectViewModel>()?.Fetch();
            var collectionView = (CollectionView)CollectionViewSource.GetDefaultView(ProjectList.ItemsSource);
            // Groups projects by their ProjectType property, and the converter turns each group
            // key into its display text.
            var groupDesc = new PropertyGroupDescription("ProjectType");
            groupDesc.Converter = new Converter.GTProjectTypeToDisplayConverter();
            // GetDefaultView may yield no view, for example when ItemsSource is not set, so
            // grouping is only applied when the view exists.
            if (collectionView?.GroupDescriptions != null)
            {
                collectionView.GroupDescriptions.Clear();
                collectionView.GroupDescriptions.Add(groupDesc);
            }

            // Starts with nothing selected and no details, and sets the delete buttons from that
            // empty state.
            RoleList.SelectedIndex = -1;
            DetailsControl = null;
            SetDeleteButton();

            // The update button is hidden only when the system environment's AuthProvider equals
            // "Windows User"; any other value, or a missing environment, leaves it visible.
            UpdateBtn.Visibility = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetSystemEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>(1)?.AuthProvider == "Windows User"
                ? Visibility.Collapsed
                : Visibility.Visible;

            // Each registration ties a message type to a handler on this instance.
            GTMessenger.Register<GTAddedPrjTreeItemMessage>(this, SelectNewTreeItem);
            GTMessenger.Register<GTReloadSelectedUnitMessage>(this, ReloadSelectedUnit);
            GTMessenger.Register<GTReloadSelectedRoleMessage>(this, ReloadSelectedRole);
            GTMessenger.Register<GTReloadTreeItemMessage>(this, ReloadTreeItem);
            GTMessenger.Send(new GTHelpBrowseMessage("orga_projects.html"));
        }

        private void AddProject(object sender, RoutedEventArgs e)
        {
            // Opens the add-project element as a flyout at the top through the messenger rather
            // than showing it directly.
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTAddProjectToOrgChart()));
        }

        private void AddRole(object sender, RoutedEventArgs e)
        {
            (RoleList.DataContext as GTAuthorizationGroupViewModel)?.CreateNewGroup();
        }

        /// <summary>
        /// Only a GTSimpleProjectDto selection can be deleted; any other selection ends here
        /// without a dialog.
        /// </summary>
        private void DeleteProject(object sender, RoutedEventArgs e)
        {
            var item = ProjectList.SelectedItem;
            if (!(item is GTSimpleProjectDto dto))
            {
                return;
            }

            GTMessenger.Send(new GTAskUserMessage("PrjAccess_Delete_Ask", "PrjAccess_Delete_Text", null, dto.Name, MessageDialogStyle.AffirmativeAndNegative, ret =>
            {
                if (ret != MessageDialogResult.Affirmative)
                {
                    return;
                }

                // Clears the project's restriction before removing it from the tree in the
                // database, then refetches the draggable list, clears details and reloads the tree
                // so the views match the database.
                dto.SetProjectRestriction(false);
                GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.RemoveProjectFromTree(dto.Id, dto.ProjectType);
                Ioc.Default.GetService<GTDraggableProjectViewModel>()?.Fetch();
                DetailsControl = null;
                SetDeleteButton();
                Ioc.Default.GetService<GTPrjTreeViewModel>()?.Reload();
            }, GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// The role to delete is the view model's CurrentGroup rather than the list's SelectedItem,
        /// so a missing view model or an empty CurrentGroup stops before any dialog.
        /// </summary>
        private void DeleteRole(object sender, RoutedEventArgs e)
        {
            var item = RoleList.DataContext;
            if (!(item is GTAuthorizationGroupViewModel viewModel))
            {
                return;
            }

            var currentGroup = viewModel.CurrentGroup;
            if (currentGroup == null)
            {
                return;
            }

            GTMessenger.Send(new GTAskUserMessage("Group_Delete_Ask", "Group_Delete_Text", null, currentGroup.TxtGroupName, MessageDialogStyle.AffirmativeAndNegative, ret =>
            {
                if (ret != MessageDialogResult.Affirmative)
                {
                    return;
                }

                viewModel.OnDelete(currentGroup);
                // Details are cleared only once no access groups remain; otherwise the current
                // details element stays in place.
                if (!viewModel.AccessGroups.Any())
                {
                    DetailsControl = null;
                }

                SetDeleteButton();
                Ioc.Default.GetService<GTPrjTreeViewModel>()?.Reload();
            }, GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// Gets credentials, then hands them to HandleLoginResult. An AuthProvider containing "SSO"
        /// skips the dialog and uses the Windows account name with an empty password.
        /// </summary>
        private void DoLogin()
        {
            var authProvider = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetSystemEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>(1)?.AuthProvider;
            if (authProvider?.Contains("SSO") == true)
            {
                HandleLoginResult(Environment.UserName, "");
                return;
            }

            GTMessenger.Send(new GTShowLoginMessage("Login_Title", "Login_Text", new LoginDialogSettings
            {
                ColorScheme = GTContextProvider.MainWindow.MetroDialogOptions.ColorScheme,
                DialogResultOnCancel = MessageDialogResult.Canceled,
                InitialUsername = string.Empty,
                EnablePasswordPreview = false,
                OwnerCanCloseWithDialog = true,
                RememberCheckBoxVisibility = Visibility.Collapsed,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                UsernameCharacterCasing = CharacterCasing.Normal,
                NegativeButtonVisibility = Visibility.Visible,
                NegativeButtonText = global::Shared.i18n.GTLangUtil.GetTranslation("Global_Cancel")
            }, ret =>
            {
                // A null result, as on cancel, ends without changing the login state.
                if (ret == null)
                {
                    return;
                }

                HandleLoginResult(ret.Username, ret.Password);
            }));
        }

        /// <summary>
        /// Validates the credentials and, on success, stores them and runs the group update
        /// straight away.
        /// </summary>
        private void HandleLoginResult(string userName, string pwd)
        {
            // The requester is stored before ExecuteLogin and is left set only on success;
            // UpdateCustomAuthGroups uses its presence to decide whether to ask for a login.
            GTContextProvider.LazyLoadContext.ValidationContext.Value.CustomAuthRequester = new GTCustomAuthRequester(userName, pwd);
            var loggedIn = GTContextProvider.LazyLoadContext.ValidationContext.Value.CustomAuthRequester.ExecuteLogin();

            // Only "1" counts as success; "2" and "0" map to translated messages, and any other
            // returned text is shown as the error itself.
            if (loggedIn != "1")
            {
                string errorMsg;
                switch (loggedIn)
                {
                    case "2":
                        errorMsg = global::Shared.i18n.GTLangUtil.GetTranslation("Login_Error_Offline");
                        break;
                    case "0":
                        errorMsg = global::Shared.i18n.GTLangUtil.GetTranslation("Login_Error_WrongUsernamePw");
                        break;
                    default:
                        errorMsg = loggedIn;
                        break;
                }

                GTMessenger.Send(new GTAskUserMessage("Global_Error", "Login_Failed_General", null, errorMsg, MessageDialogStyle.Affirmative));
                // Clearing the requester makes the next update attempt ask for a login again
                // instead of reusing failed credentials.
                GTContextProvider.LazyLoadContext.ValidationContext.Value.CustomAuthRequester = null;
                return;
            }

            // Prefers the name of the user in the user context and falls back to the name that was
            // typed.
            global::Shared.Util.GTAppUtil.SetUserName(GTContextProvider.LazyLoadContext.UserContext.Value.CurrentUser?.Name ?? userName);
            global::Shared.Util.GTAppUtil.SetPasswordEncrypted(pwd);

            GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.SaveLastUsedUser(userName, true);
            GTContextProvider.LazyLoadContext.StarterContext.Value.AuthChanged = false;

            // The requester is now set, so this call goes straight to the group update instead of
            // back into DoLogin.
            UpdateCustomAuthGroups(null, null);
        }

        /// <summary>
        /// Mirrors a project list selection: clears the role selection, shows the project's access
        /// control and selects the matching Project node in the tree.
        /// </summary>
        private void LoadProject(object sender, SelectionChangedEventArgs e)
        {
            var dto = ProjectList.SelectedItem as GTSimpleProjectDto;
            if (dto == null)
            {
                return;
            }

            // Deselecting the role list keeps only one list selected at a time.
            RoleList.SelectedIndex = -1;
            DetailsControl = new Controls.GTProjectAccessControl(dto);
            SetDeleteButton();

            var treeViewModel = Ioc.Default.GetService<GTPrjTreeViewModel>();
            // If no node matches, SetTreeItemSelected receives null and only deselects the current
            // tree item.
            var item = SearchTreeViewItem(treeViewModel, dto.Id, GTAccessGroupType.Project, dto.ProjectType);
            SetTreeItemSelected(item);
        }

        /// <summary>
        /// Mirrors a role list selection into the tree, the same way LoadProject does for projects.
        /// </summary>
        private void LoadRole(object sender, SelectionChangedEventArgs e)
        {
            var dto = RoleList.SelectedItem as GTTblAccessGroupDto;
            if (dto == null)
            {
                return;
            }

            ProjectList.SelectedIndex = -1;
            DetailsControl = new Controls.GTRoleView();
            SetDeleteButton();

            if (_treeControl?.Tree == null)
            {
                return;
            }

            var treeViewModel = Ioc.Default.GetService<GTPrjTreeViewModel>();
            // Role nodes are looked up with GTProjectType.Creo, so a role node matches only if its
            // ProjectType is Creo.
            var item = SearchTreeViewItem(treeViewModel, dto.IntId, GTAccessGroupType.Role, GTProjectType.Creo);
            SetTreeItemSelected(item);
        }

        /// <summary>
        /// The list would otherwise consume the wheel, so the event is marked handled and a copy is
        /// raised on ScroliiProjects so that element scrolls instead.
        /// </summary>
        private void ProjectList_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = e.Source };
            e.Handled = true;
            ScroliiProjects?.RaiseEvent(eventArg);
        }

        /// <summary>
        /// Renames every Role node in the tree that has the changed role's id; the search starts at
        /// the children of the first root item.
        /// </summary>
        private void ReloadSelectedRole(object recipient, GTReloadSelectedRoleMessage message)
        {
            if (message?.ChangedRole == null)
            {
                return;
            }

            // Does nothing while the tree has no GTPrjTreeViewModel source, no root item, or a
            // root without children.
            if (!(_treeControl.Tree.ItemsSource is GTPrjTreeViewModel model) || model.Count == 0 || model[0]?.Children == null)
            {
                return;
            }

            UpdateTreeRoleItems(model[0].Children, message.ChangedRole);
        }

        /// <summary>
        /// Renames matching Unit nodes after a unit change, starting from the first root's
        /// children.
        /// </summary>
        private void ReloadSelectedUnit(object recipient, GTReloadSelectedUnitMessage message)
        {
            if (message?.ChangedUnit == null)
            {
                return;
            }

            if (!(_treeControl.Tree.ItemsSource is GTPrjTreeViewModel model) || model.Count == 0 || model[0]?.Children == null)
            {
                return;
            }

            UpdateTreeUnitItems(model[0].Children, message.ChangedUnit);
        }

        /// <summary>
        /// Copies the visibility of the message's item onto the tree node with the same Id, then
        /// saves the whole tree to the database.
        /// </summary>
        private void ReloadTreeItem(object recipient, GTReloadTreeItemMessage message)
        {
            if (message?.TreeItem == null)
            {
                return;
            }

            if (!(_treeControl.Tree.ItemsSource is GTPrjTreeViewModel model) || model.Count == 0 || model[0]?.Children == null)
            {
                return;
            }

            UpdateTreeItemVisibility(model[0].Children, message.TreeItem);
            GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.SavePrjUnitTree(model);
        }

        private void RoleList_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = e.Source };
            e.Handled = true;
            ScroliiRoles?.RaiseEvent(eventArg);
        }

        /// <summary>
        /// Filters by project name, ignoring case, once at least three characters are typed; with
        /// "ab" every project shows, and with "abc" a project named "My ABC part" matches.
        /// </summary>
        private void SearchProjectToDrag(object sender, TextChangedEventArgs e)
        {
            var foundProjects = CollectionViewSource.GetDefaultView(ProjectList.ItemsSource);
            if (FilterProjects.Text.Length < 3)
            {
                foundProjects.Filter = null;
                return;
            }

            var filter = FilterProjects.Text;
            if (filter == "")
            {
                foundProjects.Filter = null;
            }
            else
            {
                foundProjects.Filter = o =>
                {
                    var role = o as GTSimpleProjectDto;
                    return role?.Name.ToUpper().Contains(filter.ToUpper()) == true;
                };
            }
        }

        /// <summary>
        /// Same rules as the project search, applied to role names in the role list.
        /// </summary>
        private void SearchRoleToDrag(object sender, TextChangedEventArgs e)
        {
            var foundProjects = CollectionViewSource.GetDefaultView(RoleList.ItemsSource);
            if (FilterRoles.Text.Length < 3)
            {
                foundProjects.Filter = null;
                return;
            }

            var filter = FilterRoles.Text;
            if (filter == "")
            {
                foundProjects.Filter = null;
            }
            else
            {
                foundProjects.Filter = o =>
                {
                    var project = o as GTTblAccessGroupDto;
                    return project?.TxtGroupName.ToUpper().Contains(filter.ToUpper()) == true;
                };
            }
        }

        /// <summary>
        /// Depth-first search for the first node whose UnitId, UnitType and ProjectType all match,
        /// or null when none does.
        /// </summary>
        private GTTreeViewUnitItem SearchTreeViewItem(ObservableCollection<GTTreeViewUnitItem> treeViewItems, long id,
            GTAccessGroupType type, GTProjectType prjType)
        {
            // If the tree's current selection already matches, it is returned without walking the
            // tree; this is the case when a list selection only mirrors a change made in the tree.
            if (_treeControl.Tree.SelectedItem is GTTreeViewUnitItem selectedItem &&
                selectedItem.UnitId == id &&
                selectedItem.UnitType == type &&
                selectedItem.ProjectType == prjType)
            {
                return selectedItem;
            }

            foreach (var treeViewItem in treeViewItems)
            {
                if (treeViewItem.UnitId == id && treeViewItem.UnitType == type && treeViewItem.ProjectType == prjType)
                {
                    return treeViewItem;
                }

                var children = treeViewItem.Children;
                // Only descends into non-empty child collections; the first match found in a
                // subtree ends the whole search.
                if (children != null && children.Any())
                {
                    var subChild = SearchTreeViewItem(treeViewItem.Children, id, type, prjType);
                    if (subChild != null)
                    {
                        return subChild;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Moves the tree selection to a newly added item and clears the project list, so the
        /// project's details do not stay next to the new node.
        /// </summary>
        private void SelectNewTreeItem(object recipient, GTAddedPrjTreeItemMessage message)
        {
            if (message?.TreeItem == null)
            {
                return;
            }

            if (_treeControl.Tree.SelectedItem is GTTreeViewUnitItem last)
            {
                last.IsSelected = false;
            }

            ProjectList.SelectedIndex = -1;
            message.TreeItem.IsSelected = true;
        }

        /// <summary>
        /// Delete buttons are usable only in edit mode. The project button needs a selected
        /// project, and the role button needs a selected role whose IntId is greater than 2, so ids
        /// up to 2 are never deletable here.
        /// </summary>
        private void SetDeleteButton()
        {
            if (Ioc.Default.GetService<GTEditModeViewModel>()?.IsEnabled != true)
            {
                DeletePrjButton.IsEnabled = false;
                DeleteRoleButton.IsEnabled = false;
            }
            else
            {
                DeletePrjButton.IsEnabled = ProjectList.SelectedItem != null;
                DeleteRoleButton.IsEnabled = RoleList.SelectedItem is GTTblAccessGroupDto dto && dto.IntId > 2;
            }
        }

        /// <summary>
        /// Selects the given node, expands its ancestors so it is visible, and sets the tree's
        /// delete button; null only clears the current selection.
        /// </summary>
        private void SetTreeItemSelected(GTTreeViewUnitItem treeViewItem)
        {
            if (treeViewItem == null)
            {
                if (!(_treeControl.Tree.SelectedItem is GTTreeViewUnitItem last))
                {
                    return;
                }

                last.IsSelected = false;
                return;
            }

            if (_treeControl.Tree.SelectedItem is GTTreeViewUnitItem item)
            {
                item.IsSelected = false;
            }

            treeViewItem.IsSelected = true;

            // Expansion starts from the node's parent, so the node itself stays collapsed.
            _treeControl.OpenParents(treeViewItem.Parent);

            // Nodes whose GroupingType is "Last" cannot be deleted even in edit mode.
            _treeControl.DeleteBtn.IsEnabled = (Ioc.Default.GetService<GTEditModeViewModel>()?.IsEnabled ?? false) && treeViewItem.GroupingType != "Last";
        }

        /// <summary>
        /// Handles tree selection. It enables the tree's delete button, then selects the matching
        /// list entry or builds the matching details for the node's unit type.
        /// </summary>
        private void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = _treeControl.Tree.SelectedItem;
            if (!(item is GTTreeViewUnitItem unit))
            {
                _treeControl.DeleteBtn.IsEnabled = false;
                // Setting -2 makes sure the next unit selection is always processed.
                _uid = -2;
                return;
            }

            // Skips a selection with the same Id and type as the last one handled, unless the
            // stored Id is -1.
            if (_uid == unit.Id && _unitType == unit.UnitType && _uid != -1)
            {
                return;
            }

            _uid = unit.Id;
            _unitType = unit.UnitType;

            // Standard nodes, "Last" nodes and any node outside edit mode cannot be deleted from
            // the tree.
            _treeControl.DeleteBtn.IsEnabled = unit.UnitType != GTAccessGroupType.Standard &&
                                               unit.GroupingType != "Last" &&
                                               Ioc.Default.GetService<GTEditModeViewModel>()?.IsEnabled == true;

            switch (unit.UnitType)
            {
                case GTAccessGroupType.Project:
                    // A project matches only on both id and ProjectType. A missing project leaves
                    // the list empty and clears details, and the tree change message is still
                    // sent.
                    var prjViewModel = ProjectList.Items.OfType<GTSimpleProjectDto>().FirstOrDefault(x => x.Id == unit.UnitId && x.ProjectType == unit.ProjectType);
                    ProjectList.SelectedItem = prjViewModel;
                    if (prjViewModel == null)
                    {
                        DetailsControl = null;
                    }
                    GTMessenger.Send(new GTPrjTreeItemChangedMessage(unit.Id));
                    return;
                case GTAccessGroupType.Role:
                    // Role selection goes through the view model's CurrentGroup; without that view
                    // model nothing changes.
                    if (RoleList.DataContext is GTAuthorizationGroupViewModel roleViewModel)
                    {
                        var role = RoleList.Items.OfType<GTTblAccessGroupDto>().FirstOrDefault(x => x.IntId == unit.UnitId);
                        roleViewModel.CurrentGroup = role; 
                        if (role == null)
                        {
                            DetailsControl = null;
                        }
                    }
                    break;
                case GTAccessGroupType.Unit:
                    // Unit nodes are not shown in either list, so both lists are cleared and a
                    // unit grid is built from the draggable config group with the same id, or
                    // details are cleared if none exists.
                    var unitViewModel = Ioc.Default.GetService<GTDraggableConfigGroupViewModel>()?.FirstOrDefault(x => x.Id == unit.UnitId);
                    ProjectList.SelectedIndex = -1;
                    RoleList.SelectedIndex = -1;
                    DetailsControl = unitViewModel == null ? null : new Controls.GTUnitGrid(unitViewModel);
                    return;
                default:
                    // Any other node type clears both lists and the details.
                    ProjectList.SelectedItem = null;
                    RoleList.SelectedItem = null;
                    DetailsControl = null;
                    break;
            }
        }

        /// <summary>
        /// Without a stored auth requester this only starts the login; HandleLoginResult calls back
        /// here after a successful login.
        /// </summary>
        private void UpdateCustomAuthGroups(object sender, RoutedEventArgs e)
        {
            if (GTContextProvider.LazyLoadContext.ValidationContext.Value.CustomAuthRequester == null)
            {
                DoLogin();
                return;
            }

            // The work runs inside a progress dialog. The reload message is sent before the close
            // message, so listeners refresh while the dialog is still showing.
            GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.None,
                global::Shared.i18n.GTLangUtil.GetTranslation("Dialog_Update_PleaseWait"),
                global::Shared.i18n.GTLangUtil.GetTranslation("Dialog_Update_GroupsForRole"),
                () =>
                {
                    GTContextProvider.LazyLoadContext.ValidationContext.Value.CustomAuthRequester.GetAllGroupsAndSaveUserAssoc();
                    GTMessenger.Send(new GTReloadCustomAuthGroupsMessage());
                    GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.None, null));
                }));
        }

        /// <summary>
        /// Matches on the node Id, not UnitId. A match ends only the current level's loop, so after
        /// a deeper match the parent loops go on checking the remaining siblings.
        /// </summary>
        private void UpdateTreeItemVisibility(ObservableCollection<GTTreeViewUnitItem> treeItems, GTTreeViewUnitItem item)
        {
            foreach (var treeItem in treeItems)
            {
                if (treeItem.Id == item.Id)
                {
                    treeItem.IsVisible = item.IsVisible;
                    return;
                }

                var children = treeItem.Children;
                if (children != null && children.Any())
                {
                    UpdateTreeItemVisibility(treeItem.Children, item);
                }
            }
        }

        /// <summary>
        /// Renames every matching Role node and keeps searching, since the same role can sit under
        /// several parents.
        /// </summary>
        private void UpdateTreeRoleItems(ObservableCollection<GTTreeViewUnitItem> treeItems, GTTblAccessGroupDto role)
        {
            foreach (var treeItem in treeItems)
            {
                if (treeItem.UnitId == role.IntId && treeItem.UnitType == GTAccessGroupType.Role)
                {
                    treeItem.Name = role.TxtGroupName;
                }

                var children = treeItem.Children;
                if (children != null && children.Any())
                {
                    UpdateTreeRoleItems(treeItem.Children, role);
                }
            }
        }

        private void UpdateTreeUnitItems(ObservableCollection<GTTreeViewUnitItem> treeItems, GTUnitDto unit)
        {
            // Only Unit nodes are checked and descended into, so a Unit node whose only parent is
            // another node type is never reached by the recursion.
            foreach (var treeItem in treeItems.Where(x => x.UnitType == GTAccessGroupType.Unit))
            {
                if (treeItem.UnitId == unit.IntId)
                {
                    treeItem.Name = unit.TxtUnitName;
                }

                var children = treeItem.Children;
                if (children != null && children.Any())
                {
                    UpdateTreeUnitItems(treeItem.Children, unit);
                }
            }
        }
    }
}
