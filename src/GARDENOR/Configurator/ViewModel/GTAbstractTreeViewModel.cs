/*
 * Holds the root items of a drag-and-drop unit tree and decides, while an item is dragged, whether
 * it may be moved onto another item. The constructor calls Reload, which clears the roots, adds an
 * expanded "Standard" folder and lets the subclass add its special items. DragOver runs a chain of
 * rejection rules, then the ancestor and duplicate checks, then the subclass's own check. The
 * first rule that fails sets the effect to None; otherwise the target is highlighted for a Move.
 * RemoveFromTree detaches an item, deletes its database entry and asks the subclass to reload its
 * other tree.
 */
using GongSolutions.Wpf.DragDrop;
using GARDENOR.Shared.ViewModel;
using NLog;
using Shared;
using Shared.DB.Enums;
using System.Linq;
using System.Windows;
using Shared.ViewModel;

namespace GARDENOR.Configurator.ViewModel
{
    /// <summary>
    /// ViewModel of the xSelector Tree 
    /// XSelector = Configurator and Viz Selector Tree
    /// Contains methods to Reload the nodes, and for Drag and Drop
    /// </summary>
    public abstract class GTAbstractTreeViewModel : GTContextBasedObservableCollection<GTTreeViewUnitItem>, IDropTarget
    {
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// Reload runs here, so the overridden ReloadSpecialTreeItems executes before any derived
        /// constructor body has run.
        /// </summary>
        protected GTAbstractTreeViewModel()
        {
            Reload();
        }

        public abstract void Drop(IDropInfo dropInfo);

        public void DragEnter(IDropInfo dropInfo)
        {
        }

        public void DragOver(IDropInfo dropInfo)
        {
            //List of things that we already know that we cant drop into or from
            switch (dropInfo.TargetItem as GTTreeViewUnitItem)
            {
                case null:  //Reached end of each Tree
                case GTTreeViewUnitItem { UnitType: GTAccessGroupType.Project }:        //We cant drop between Units
                    dropInfo.Effects = DragDropEffects.None;
                    return;
            }

            switch (dropInfo.Data as GTTreeViewUnitItem)
            {
                // A null payload matches neither property pattern, so it passes on to the later
                // checks; items with an Id of zero or below, or with a "Last" grouping, can never
                // be dragged.
                case { Id: <= 0 } or { GroupingType: "Last" }:
                    {
                        dropInfo.Effects = DragDropEffects.None;
                        return;
                    }
            }

            switch (dropInfo.TargetItem as GTTreeViewUnitItem)
            {
                case { GroupingType: "Last" } when dropInfo.Data is GTTreeViewUnitItem { UnitType: GTAccessGroupType.Unit }:    //You cant rearrange Tree itmes in the last level
                    {
                        dropInfo.Effects = DragDropEffects.None;
                        return;
                    }
            }

            switch (dropInfo.TargetItem as GTTreeViewUnitItem) //Cant drop into certain Groups etc (like the Tree Top where the database cant handle it)
            {
                case { UnitId: -10 }:
                    {
                        dropInfo.Effects = DragDropEffects.None;
                        return;
                    }
            }

            //Invalid Drop if:
            if(dropInfo.TargetItem is GTTreeViewUnitItem targetItem && dropInfo.Data is GTTreeViewUnitItem item && !DragOver_TreeUnitItem(item, targetItem) ||  //Trying to Drag by self or something in him                                                              
                   /*SpecialTreeitem*/!DragOver_SpecialTreeItem(dropInfo.Data, (GTTreeViewUnitItem)dropInfo.TargetItem))
            {
                // The && binds tighter than the ||, so the special-item check also runs for
                // payloads that are not unit items. The cast cannot fail, because a null or
                // non-unit target has already returned above.
                dropInfo.Effects = DragDropEffects.None;
                return;
            }

            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = DragDropEffects.Move;
        }

        public void DragLeave(IDropInfo dropInfo)
        {
            
        }
        /// <summary>
        /// Depth-first search that returns the item whose direct Children contain itemToSearch,
        /// trying each child subtree in order, or null if no descendant holds it.
        /// </summary>
        protected GTTreeViewUnitItem SearchForParentItem(GTTreeViewUnitItem parent, GTTreeViewUnitItem itemToSearch)
        {
            if (parent.Children.Contains(itemToSearch))
            {
                return parent;
            }

            foreach (var item in parent.Children)
            {
                var result = SearchForParentItem(item, itemToSearch);
                if (result != null)
                {
                    return result;
                }
            }
            return null!;
        }

        public void Reload()
        {
            //Cleaning Up just in case
            Clear();

            var standardConfigFolderItem = new GTTreeViewUnitItem(new GTConfigGroup(-1, "Standard", string.Empty, string.Empty, 1, GTConfigType.Global, false, string.Empty, true), null, false)
            {
                IsExpanded = true
            };

            Add(standardConfigFolderItem);
            ReloadSpecialTreeItems();
        }
        
        public void RemoveFromTree(GTTreeViewUnitItem itemToRemove)
        {
            // An item that is itself a root has no parent, so it is left in place and nothing is
            // reloaded.
            if (Contains(itemToRemove))
            {
                return;
            }

            foreach (var item in Items)
            {
                var parentItem = SearchForParentItem(item, itemToRemove);
                if (parentItem != null)
                {
                    parentItem.Children.Remove(itemToRemove);
                    // Only Unit, Project and AllProjects items lose a database entry here; other
                    // types, such as Role, are only detached from the view.
                    if (itemToRemove.UnitType == GTAccessGroupType.Unit)
                    {
                        SutDbContext.Db.RemoveFromMultiUnitTree(itemToRemove);
                    }
                    else if (itemToRemove.UnitType is GTAccessGroupType.Project or GTAccessGroupType.AllProjects)
                    {
                        SutDbContext.Db.RemoveFromPrjUnitTree(itemToRemove);
                    }
                    break;
                }
            }
            ReloadOtherTree();

            // If the first root has no children left, the whole tree is rebuilt.
            if (Items.First().Children.Any())
            {
                return;
            }

            Reload();
        }

        /// <summary>
        /// Rejects a target that is the same unit, matching on UnitId and UnitType, and a target
        /// whose children already hold a match on UnitId, UnitType and ProjectType. For example, a
        /// Unit with UnitId 5 cannot go under a parent that already lists Unit 5 of the same
        /// ProjectType.
        /// </summary>
        private static bool CheckMove(GTTreeViewUnitItem item, GTTreeViewUnitItem parent)
        {
            return (parent.UnitId != item.UnitId || parent.UnitType != item.UnitType)
                   && !parent.Children.Any(x
                       => x.UnitId == item.UnitId &&
                          x.UnitType == item.UnitType &&
                          x.ProjectType == item.ProjectType);
        }
        /// <summary>
        /// Walks up from the target's parent and stops before the topmost item, which has no
        /// Parent. It fails if any ancestor it checks matches the item by Id, UnitType and
        /// ProjectType. In Root &gt; A &gt; B, dragging A onto B finds A as B's parent and returns
        /// false, so an item cannot enter its own subtree.
        /// </summary>
        private static bool CheckRootCanBeReached(GTTreeViewUnitItem item, GTTreeViewUnitItem target)
        {
            var parent = target.Parent;
            while (parent?.Parent != null)
            {
                if (item.Id == parent.Id && item.UnitType == parent.UnitType && item.ProjectType == parent.ProjectType)
                {
                    return false;
                }
                parent = parent.Parent;
            }

            return true;
        }

        /// <summary>
        /// Fails fast for a Unit dropped on a Role and for an item dropped on itself.
        /// </summary>
        private bool DragOver_TreeUnitItem(GTTreeViewUnitItem item, GTTreeViewUnitItem p)
        {
            //Drop'n'Drop optimization when we know its an invalid drop
            if (p.UnitType == GTAccessGroupType.Role && item.UnitType == GTAccessGroupType.Unit)
            {
                return false;
            }

            if (item == p)
            {
                return false;
            }

            return CheckRootCanBeReached(item, p) &&
                   CheckMove(item, p);
        }
        /// <summary>
        /// Checks if a Config/VizItem can be dropped on this itemTree
        /// </summary>
        protected abstract bool DragOver_SpecialTreeItem(object data, GTTreeViewUnitItem p);
        protected abstract void ReloadOtherTree();
        /// <summary>
        /// Called at the end of each Reload, after the Standard folder has been added.
        /// </summary>
        protected abstract void ReloadSpecialTreeItems();

    }
}
