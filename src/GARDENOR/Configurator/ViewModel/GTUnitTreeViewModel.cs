/*
 * Manages the unit tree: it validates config groups dragged onto nodes, adds them or moves
 * existing units, and limits how deep units may nest. Drops that fail the depth rules pass through
 * a licence warning dialog and proceed only if the user confirms. Every completed change is saved
 * with SaveMultiUnitTree, after which the project tree is reloaded and a GTReloadUnitUsageMessage
 * is broadcast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GARDENOR.Messages;
using Shared.Messages.Impl;
using System.Windows.Controls;
using System.Windows.Data;
using CommunityToolkit.Mvvm.DependencyInjection;
using GongSolutions.Wpf.DragDrop;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.ViewModel;

namespace GARDENOR.Configurator.ViewModel
{
  public class GTUnitTreeViewModel : GTAbstractTreeViewModel
  {
    /// <summary>
    /// A config group is refused in three cases: on a node with its own id, when either side has
    /// GroupingType "Last", or when the target already has a child with the same id and
    /// AccessGroupType. Other data is allowed.
    /// </summary>
    protected override bool DragOver_SpecialTreeItem(object data, GTTreeViewUnitItem p)
    {
      if (data is not GTConfigGroup configGroup) 
        return true;
      
      if(p.UnitId == configGroup.Id || configGroup.GroupingType == "Last" || p.GroupingType == "Last")
        return false;
      
      return p.Children.FirstOrDefault(x => 
        x.UnitId == configGroup.Id && x.UnitType == configGroup.AccessGroupType) == null;
    }

    protected override void ReloadOtherTree() => 
      Ioc.Default.GetService<GTPrjTreeViewModel>()?.Reload();

    protected override void ReloadSpecialTreeItems()
    {
      // nothing to do
    }

    public override void Drop(IDropInfo dropInfo)
    {
      if (dropInfo.TargetItem is not GTTreeViewUnitItem p)
        return;

      // A target whose parent is not Standard always goes through the warning dialog. Drops that
      // reach CheckDropData therefore have a root target or a Standard parent.
      if (p.Parent != null && p.Parent.UnitType != GTAccessGroupType.Standard)
      {
        CheckAdvExt(dropInfo, p);
        return;
      }

      if (!CheckDropData(dropInfo, p))
      {
        CheckAdvExt(dropInfo, p);
        return;
      }

      DoDrop(dropInfo, p);
    }

    /// <summary>
    /// Items are looked up by Id, not UnitId, and nothing happens if either one is missing. The
    /// item is detached from its old parent before it is added, so it never sits in two places.
    /// </summary>
    public void ReorderUnits(long targetId, long dataId)
    {
      var targetItem = FindItemById(targetId, this);    
      var dataItem = FindItemById(dataId, this);    
      
      if (targetItem == null || dataItem == null) 
        return;
      
      // First remove oldItem from its old parent.
      RemoveItem(dataItem);

      //Then add it to the target parent
      targetItem.Children.Add(dataItem);
      
      //Notice that here parent should be the targetItem
      dataItem.Parent = targetItem;
      
      // also save new unit structure
      SutDbContext.Db.SaveMultiUnitTree(this);
    }

    private void CheckAdvExt(IDropInfo dropInfo, GTTreeViewUnitItem p)
    {
      // The drop happens only when the dialog returns Affirmative. An exception is logged at debug
      // level, and the drop is dropped silently.
      try
      {
        GARDENOR.Context.GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning",
          "Global_Lic_Warning_Unit", ret =>
          {
            if (ret != MessageDialogResult.Affirmative) 
              return;

            DoDrop(dropInfo, p);
          });
      }
      catch (Exception e)
      {
        Logger.Debug(e);
      }
    }

    // check that root item has only subitems without subitems
    private bool CheckDropData(IDropInfo dropInfo, GTTreeViewUnitItem p)
    {
      // Non-tree data always passes. On a root target, a unit fails if any of its children has
      // children; for example, U > C > D is refused. Below a Standard parent, only childless units
      // pass.
      if (dropInfo.Data is not GTTreeViewUnitItem tUnit)
        return true;

      // check if implicitly we try to add 3rd layer => root item has subitems with subitems
      if (p.Parent == null)
        return !tUnit.Children.Any(x => x.Children.Any());

      return p.Parent.UnitType != GTAccessGroupType.Standard || !tUnit.Children.Any();
    }

    private void DoDrop(IDropInfo dropInfo, GTTreeViewUnitItem p)
    {
      GTTreeViewUnitItem item = null;

      if (dropInfo.Data is GTConfigGroup gtConfigGroup)
      {
        item = new GTTreeViewUnitItem(gtConfigGroup, p, true);

        p.Children.Add(item);
      }

      // If someone drags unit to another unit
      if (dropInfo.Data is GTTreeViewUnitItem unit)
      {
        
        if(dropInfo.DragInfo.SourceCollection is ListCollectionView view)
          view.Remove(unit);

        p.Children.Add(unit);

        // Don't forget to change parent
        unit.Parent = p;
      }

      SutDbContext.Db.SaveMultiUnitTree(this);

      // Only a newly created config-group item whose UnitId is not -10 receives the children
      // returned by AddAlwaysLastUnitsAsChild. These are added after the tree was saved.
      if (item is { UnitId: not -10 })
      {
        foreach (var item1 in SutDbContext.Db.AddAlwaysLastUnitsAsChild(item.Id))
        {
          item.Children.Add(new GTTreeViewUnitItem(item1, item));
        }
      }

      ReloadOtherTree();
      GTMessenger.Send(new GTReloadUnitUsageMessage());
    }
    
    private GTTreeViewUnitItem FindItemById(long id, IEnumerable<GTTreeViewUnitItem> items)
    {
      // Pre-order depth-first search that returns the first node whose Id matches.
      foreach (var item in items)
      {
        if (item.Id == id)
          return item;
        var found = FindItemById(id, item.Children);
        if (found != null)
          return found;
      }
      return null;
    }
    
    private void RemoveItem(GTTreeViewUnitItem itemToRemove)
    {
      // Check if itemToRemove is in the root level
      if (Contains(itemToRemove))
      {
        Remove(itemToRemove);
        return;
      }

      // Search for itemToRemove's parent
      foreach (var item in Items)
      {
        var parent = SearchForParentItem(item, itemToRemove);
        if (parent != null)
        {
          // Found parent, remove child
          parent.Children.Remove(itemToRemove);
          return;
        }
      }
    }
  }
}
