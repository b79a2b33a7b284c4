/*
 * Manages the project tree: it decides which roles and projects may be dropped onto a node,
 * attaches dropped or moved items, and saves the whole tree after each accepted drop. On reload it
 * walks the existing nodes bottom-up and appends children read from the database. Unit moves and
 * new projects are announced through GTMessenger, and ReloadOtherTree refreshes the unit tree
 * resolved from Ioc.Default.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.DependencyInjection;
using GongSolutions.Wpf.DragDrop;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.ViewModel
{
  public class GTPrjTreeViewModel : GTAbstractTreeViewModel
  {
    /// <summary>
    /// Returning false rejects the drop. A role is refused in three cases: on itself, below an
    /// ancestor role with the same IntId (the role would then contain itself), or on a node that
    /// already has it as a direct child. A project is refused where a child already has the same Id
    /// and ProjectType. Any other data is allowed.
    /// </summary>
    protected override bool DragOver_SpecialTreeItem(object data, GTTreeViewUnitItem p)
    {
      if (data is GTTblAccessGroupDto role)
      {
        if (p.UnitType == GTAccessGroupType.Role && role.IntId == p.UnitId)
          return false;
        if (!CheckRootCanBeReached(role, p))
          return false;
        return p.Children.FirstOrDefault(x => x.UnitId == role.IntId && x.UnitType == GTAccessGroupType.Role) == null;
      }

      if (data is not GTSimpleProjectDto prj)
        return true;

      return p.Children.FirstOrDefault(x =>
        x.UnitId == prj.Id && x.UnitType == GTAccessGroupType.Project && x.ProjectType == prj.ProjectType) == null;
    }

    protected override void ReloadOtherTree() => 
      Ioc.Default.GetService<GTUnitTreeViewModel>()?.Reload();

    protected override void ReloadSpecialTreeItems()
    {
      AddPrjItemsToTree(this);
    }

    public override void Drop(IDropInfo dropInfo)
    {
      if (dropInfo.TargetItem is not GTTreeViewUnitItem p)
        return;
      GTTreeViewUnitItem gtTreeViewUnitItem = null;
      // Only projects, roles and existing tree items produce an item. Any other data leaves it
      // null, and the drop is ignored. A moved tree item is taken out of its source view and
      // reparented instead of being copied.
      switch (dropInfo.Data)
      {
        case GTSimpleProjectDto prj:
          gtTreeViewUnitItem = new GTTreeViewUnitItem(prj, p, true);
          break;
        case GTTblAccessGroupDto data:
          gtTreeViewUnitItem = new GTTreeViewUnitItem(data, p, true);
          break;
        case GTTreeViewUnitItem _:
          var tItem = (GTTreeViewUnitItem) dropInfo.Data;
          if(dropInfo.DragInfo.SourceCollection is System.Windows.Data.ListCollectionView view)
            view.Remove(tItem);
          tItem.Parent = p;
          gtTreeViewUnitItem = tItem;

          // if its a unit move there is a need to reload unit usage view
          if (tItem.UnitType == GTAccessGroupType.Unit)
          {
            GTMessenger.Send(new GTReorderUnitMessage(tItem, p));
            GTMessenger.Send(new GTReloadUnitUsageMessage());
          }
          break;
      }

      if (gtTreeViewUnitItem == null)
        return;

      p.Children.Add(gtTreeViewUnitItem);

      SutDbContext.Db.SavePrjUnitTree(this);

      if (gtTreeViewUnitItem.UnitType == GTAccessGroupType.Project)
      {
        GTMessenger.Send(new GTAddedPrjTreeItemMessage(gtTreeViewUnitItem));
      }
    }

    private void AddChildItems(GTTreeViewUnitItem treeItem)
    {
      // Children are read by the node's Id and UnitType and materialised first. Only role children
      // are expanded recursively, so nothing below a project or unit child is loaded here.
      foreach (var item in SutDbContext.Db.GetChildItems(treeItem.Id, treeItem.UnitType).ToList())
      {
        var childItem = new GTTreeViewUnitItem(item, treeItem);

        if (childItem.UnitType == GTAccessGroupType.Role)
        {
          AddChildItems(childItem);
        }
        treeItem.Children.Add(childItem);
      }
    }

    private void AddPrjItemsToTree(IEnumerable<GTTreeViewUnitItem> items)
    {
      // Each node's children are handled before AddChildItems adds to that node. The loop over
      // item.Children therefore ends before that collection grows, and the newly loaded children
      // are not walked again.
      foreach (var item in items)
      {
        // first go to the tree end
        AddPrjItemsToTree(item.Children);

        // and to that item tree items that are missing
        AddChildItems(item);
      }
    }

    /// <summary>
    /// Will return false if the role is already one of the target's ancestors
    /// </summary>
    private static bool CheckRootCanBeReached(GTTblAccessGroupDto role, GTTreeViewUnitItem target)
    {
      // The loop checks only ancestors that themselves have a parent. For target T under A under
      // root R, only A is compared, and R, whose Parent is null, ends the loop.
      var parent = target.Parent;

      while (parent?.Parent != null)
      {
        if (role.IntId == parent.UnitId && parent.UnitType == GTAccessGroupType.Role)
          return false; // cannot be reached

        parent = parent.Parent;
      }

      return true;
    }
  }
}
