/*
 * Deletes configuration records through the database context Entities and keeps the in-memory
 * Cache lists in step with it. Each method pairs a database removal with removing the matching
 * entries from a Cache list, or with setting that whole list to null, and then commits with
 * SaveChanges. Many methods swallow every exception, so the caller never learns of a failure.
 * DeleteComputer, DeleteFreeStyleProjectById, DeleteSyncServer, DeleteUser and
 * RemoveFromMultiUnitTree let exceptions reach the caller. The tree removals recurse through
 * GTTreeViewUnitItem children and then delete aggregation rows whose target no longer exists.
 */
using System;
using System.Linq;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ValidationContext;
using Database.Model.Templates.System;
using Shared.DApp.Generic;
using Shared.DB.Enums;
using Shared.DB.Model;

namespace GARDENOR.Shared.DB;

public abstract class GTDataBaseDelete(GTUserDatabaseContext dbContext) : GTDataBaseUpdate(dbContext)
{

    public override void ClearComputers()
    {
        try
        {
            Cache.TblComputerDto.Clear();
            // ToList loads every row so that RemoveRange can mark each one for deletion. The cache
            // is already empty by this point, so a failure here leaves the cache cleared while the
            // table keeps its rows.
            Entities.TblComputer.RemoveRange(Entities.TblComputer.ToList());
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void ClearUsers()
    {
        try
        {
            Cache.TblUserDto.Clear();
            Entities.TblUser.RemoveRange(Entities.TblUser.ToList());
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Deletes the group row, its member rows, its usage rows and the role aggregation rows that
    /// point at it. One SaveChanges commits all four removals together.
    /// </summary>
    public override void DeleteAccessGroup(GTTblAccessGroupDto groupToDelete)
    {
        try
        {
            Cache.TblAccessGroupDto.RemoveAll(x => x.IntId == groupToDelete.IntId);
            Entities.TblAccessGroup.RemoveRange(Entities.TblAccessGroup.Where(x => x.IntId == groupToDelete.IntId));
            Cache.TblAccessGroupMembersDto.RemoveAll(x => x.IntGroupId == groupToDelete.IntId);
            Entities.TblAccessGroupMembers.RemoveRange(Entities.TblAccessGroupMembers.Where(x => x.IntGroupId == groupToDelete.IntId));
            Cache.TblAccessGroupUsageDto.RemoveAll(x => x.GroupId == groupToDelete.IntId);
            Entities.TblAccessGroupUsage.RemoveRange(Entities.TblAccessGroupUsage.Where(x => x.GroupId == groupToDelete.IntId));
            // The whole project-unit aggregation cache is set to null rather than filtered,
            // because no rows are removed from it here.
            Cache.PrjUnitAggregationDto = null;
            // ItemType Role restricts this to role entries, so a project aggregation row whose
            // ItemId happens to equal the group id stays.
            Entities.TblPrjUnitAggregation.RemoveRange(Entities.TblPrjUnitAggregation.Where(x => x.ItemId == groupToDelete.IntId && x.ItemType == GTAccessGroupType.Role));
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void DeleteAuthGroupAssoc(long groupId, long roleId, GTAccessType accessType)
    {
        RemoveFromRole(groupId, roleId, accessType);
    }

    public override void DeleteComputer(long id)
    {
        Cache.TblComputerDto.RemoveAll(x => x.IntComputerId == id);
        // There is no try block, so a missing id throws InvalidOperationException to the caller
        // after the cache entry has already been removed.
        Entities.TblComputer.Remove(Entities.TblComputer.Find(id) ?? throw new InvalidOperationException());
        Entities.SaveChanges();
    }

    /// <summary>
    /// Reports failure through its return value: a missing row, or any error while saving, gives
    /// false.
    /// </summary>
    public override bool DeleteEnvSetting(GTTblSystemEnvAddDto itemToDelete)
    {
        try
        {
            Cache.TblSystemenvaddDto.RemoveAll(x => x.IntSystemEnvAddId == itemToDelete.IntSystemEnvAddId);
            Entities.TblSystemenvadd.Remove(Entities.TblSystemenvadd.Find(itemToDelete.IntSystemEnvAddId) ?? throw new InvalidOperationException());
            Entities.SaveChanges();
            return true;
        }
        catch
        {
            return false;
        }
    }

    public override GTFreeStyleProjectDto DeleteFreeStyleProjectById(long id)
    {
        // Remove returns the tracked entry, and its Entity is kept so it can be mapped after the
        // delete. The caller therefore receives the deleted project's values as a DTO.
        var rez = Entities.TblFreeStyleProject.Remove(Entities.TblFreeStyleProject.Find(id) ?? throw new InvalidOperationException()).Entity;
        Cache.TblFreeStyleProjectDto.RemoveAll(x => x.IntId == id);
        Entities.SaveChanges();
        return MapTo<GTFreeStyleProjectEntity, GTFreeStyleProjectDto>(rez);      
    }

    public override void DeleteProjectGrouping(GTProjectGroupingDto key)
    {
        try
        {
            Cache.ProjectGroupingDto.RemoveAll(x => x.IntId == key.IntId);
            Entities.TblCustomProjectGroup.Remove(Entities.TblCustomProjectGroup.Find(key.IntId) ?? throw new InvalidOperationException());
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void DeleteQueryString(GTLdapQueryEntity entry)
    {
        try
        {
            // An unknown IntId returns early, leaving both the table and the cache unchanged.
            var itemToDelete = Entities.TblLdapQuery.Find(entry.IntId);
            if (itemToDelete == null)
                return;
            Entities.TblLdapQuery.Remove(itemToDelete);
            // List.Remove matches by equality with the passed object, unlike
            // DeleteQueryStringById, which looks the cache entry up by IntId.
            Cache.TblLdapQueryDto.Remove(entry);
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void DeleteQueryStringById(long queryId)
    {
        try
        {
            var itemToDelete = Entities.TblLdapQuery.Find(queryId);
            if (itemToDelete == null)
                return;
            Entities.TblLdapQuery.Remove(itemToDelete);
            var itemInCache = Cache.TblLdapQueryDto.Find(x => x.IntId == queryId);
            if (itemInCache != null)
                Cache.TblLdapQueryDto.Remove(itemInCache);
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void DeleteSyncServer(long srvIntId)
    {
        // Ids below 1, for example 0 or -1, return without touching the table or the cache.
        if (srvIntId < 1)
            return;
        Entities.TblSyncserver.Remove(Entities.TblSyncserver.Find(srvIntId) ?? throw new InvalidOperationException());
        Cache.TblSyncserverDto.RemoveAll(x => x.IntId == srvIntId);
        Entities.SaveChanges();
    }

    public override void DeleteUnit(long groupId)
    {
        try
        {
            // Both cache lists are set to null instead of filtered, so no stale unit or
            // aggregation entry stays cached.
            Cache.TblUnitDto = null;
            Cache.MultiUnitAggregationDto = null;
            Entities.TblUnit.RemoveRange(Entities.TblUnit.Where(x => x.IntId == groupId));
            Entities.TblMultiUnitAggregation.RemoveRange(Entities.TblMultiUnitAggregation.Where(x => x.UnitId == groupId));
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void DeleteUser(long id)
    {
        // The row is looked up before the cache is changed, so a missing id throws and leaves the
        // cache as it was.
        Entities.TblUser.Remove(Entities.TblUser.Find(id) ?? throw new InvalidOperationException());
        Cache.TblUserDto.RemoveAll(x => x.IntUserId == id);
        Entities.SaveChanges();
    }

    public override void RemoveComputerFromRole(long cid, long rid)
    {
        RemoveFromRole(cid, rid, GTAccessType.Computer);
    }

    public override void RemoveFromMultiUnitTree(GTTreeViewUnitItem itemToRemove)
    {
        // RemoveFromUnitTree has no try block, so a node with no aggregation row throws out of
        // this method before anything is saved here.
        RemoveFromUnitTree(itemToRemove);
        // Deletes multi-unit aggregation rows whose UnitId no longer exists in TblUnit.
        Entities.TblMultiUnitAggregation.RemoveRange(Entities.TblMultiUnitAggregation.Where(x => Entities.TblUnit
            .Select(y => y.IntId).Contains(x.UnitId) == false));
        Entities.SaveChanges();
        Cache.MultiUnitAggregationDto = null;
    }

    public override void RemoveFromPrjUnitTree(GTTreeViewUnitItem itemToRemove)
    {
        // Recursive removal errors are swallowed inside RemoveFromPrjTree, so the orphan sweep
        // below runs even if part of the tree was not removed.
        RemoveFromPrjTree(itemToRemove);
        // Role entries whose ItemId no longer matches any access group are deleted.
        Entities.TblPrjUnitAggregation.RemoveRange(Entities.TblPrjUnitAggregation.Where(x =>
            x.ItemType == GTAccessGroupType.Role && Entities.TblAccessGroup.Select(y => y.IntId).Contains(x.ItemId) == false));
        // Project entries are loaded into memory once and then filtered per project type. Each
        // type is checked against the table or cache list that holds that kind of project.
        var prjAssociationItemsToRemove = Entities.TblPrjUnitAggregation.Where(x => x.ItemType == GTAccessGroupType.Project).ToList();
        Entities.TblPrjUnitAggregation.RemoveRange(prjAssociationItemsToRemove.Where(x => x.PrjType == GTProjectType.Creo && (Entities.TblProject.Select(y=>y.IntProjectId).Contains(x.ItemId) == false)));
        Entities.TblPrjUnitAggregation.RemoveRange(prjAssociationItemsToRemove.Where(x => x.PrjType == GTProjectType.Modeling && (Entities.TblCedProject.Select(y => y.Id).Contains(x.ItemId) == false)));
        // SolidWorks, Inventor and AutoCad existence is checked against Cache lists rather than
        // database tables, so the result depends on what those lists hold at this moment.
        Entities.TblPrjUnitAggregation.RemoveRange(prjAssociationItemsToRemove.Where(x => x.PrjType == GTProjectType.SolidWorks && (Cache.TblSolidWorksProjectDto.Select(y => y.ProjectId).Contains(x.ItemId) == false)));
        Entities.TblPrjUnitAggregation.RemoveRange(prjAssociationItemsToRemove.Where(x => x.PrjType == GTProjectType.Inventor && (Cache.TblInventorProjectDto.Select(y => y.ProjectId).Contains(x.ItemId) == false)));
        Entities.TblPrjUnitAggregation.RemoveRange(prjAssociationItemsToRemove.Where(x => x.PrjType == GTProjectType.AutoCad && (Cache.TblAutoCadProjectDto.Select(y => y.ProjectId).Contains(x.ItemId) == false)));
        Entities.TblPrjUnitAggregation.RemoveRange(prjAssociationItemsToRemove.Where(x => x.PrjType == GTProjectType.FreeStyle && (Entities.TblFreeStyleProject.Select(y => y.IntId).Contains(x.ItemId) == false)));
        Entities.SaveChanges();
        Cache.PrjUnitAggregationDto = null;
    }

    public override void RemoveProjectFromTree(long id, GTProjectType prjType)
    {
        try
        {
            Entities.TblPrjUnitAggregation.RemoveRange(Entities.TblPrjUnitAggregation.Where(x=>x.ItemId == id && x.ItemType == GTAccessGroupType.Project && x.PrjType == prjType));
            Entities.SaveChanges();
            Cache.PrjUnitAggregationDto = null;
        }
        catch
        {
            // ignored
        }
    }

    public override void RemoveProjFromGrouping(GTProjectGroupingDto currentGrouping, IGTGenericProject selectedPrj)
    {
        try
        {
            // IsAssignableFrom on the runtime type is true when the listed class is that type or
            // derives from it. The first match wins, and FreeStyle is kept when none match; for
            // example, a GTCreoProject instance gives Creo.
            var selectedPrjType = selectedPrj.GetType();
            var prjType = GTProjectType.FreeStyle;

            if (selectedPrjType.IsAssignableFrom(typeof(Core.DApp.Creo.GTCreoProject)))
                prjType = GTProjectType.Creo;
            else if(selectedPrjType.IsAssignableFrom(typeof(Core.DApp.CoCreate.GTModelingProject)))
                prjType = GTProjectType.Modeling;
            else if (selectedPrjType.IsAssignableFrom(typeof(Core.DApp.SolidWorks.GTSolidWorksProject)))
                prjType = GTProjectType.SolidWorks;
            else if (selectedPrjType.IsAssignableFrom(typeof(Core.DApp.Inventor.GTInventorProject)))
                prjType = GTProjectType.Inventor;
            else if (selectedPrjType.IsAssignableFrom(typeof(Core.DApp.AutoCad.GTAutoCadProject)))
                prjType = GTProjectType.AutoCad;

            Cache.CustomProjectGroupAssociationDto.RemoveAll(x => x.CpgId == currentGrouping.IntId && x.PrjId == selectedPrj.Id && x.PrjType == prjType);
            Entities.TblCustomProjectGroupAssociation.RemoveRange(Entities.TblCustomProjectGroupAssociation.Where(x =>
                x.CpgId == currentGrouping.IntId && x.PrjId == selectedPrj.Id && x.PrjType == prjType));
            Entities.SaveChanges();
        }
        catch
        {
            // ignored
        }
    }

    public override void RemoveUserFromRightGroup(long userId, long groupId)
    {
        // The database removal is queued first. The cache removal sits in its own try block
        // because First throws when the cache holds no such pair, and SaveChanges still runs
        // afterwards.
        Entities.TblUserRightGroupAssociation.RemoveRange(
            Entities.TblUserRightGroupAssociation.Where(x => x.IntRightGroupId == groupId && x.IntUserId == userId));
        try
        {
            Cache.TblUserRightGroupAssociationDto.Remove(
                Cache.TblUserRightGroupAssociationDto.First(x =>
                    x.IntRightGroupId == groupId && x.IntUserId == userId));
        }
        catch
        {
            // ignored
        }

        Entities.SaveChanges();
    }
    public override void RemoveUserFromRole(long uid, long rid)
    {
        RemoveFromRole(uid, rid, GTAccessType.User);
    }

    private void RemoveFromPrjTree(GTTreeViewUnitItem itemToRemove)
    {
        try
        {
            // A row is found by Id together with ItemType and PrjType, because the same Id can
            // appear for different item kinds. The parent is removed before its children.
            Entities.TblPrjUnitAggregation.Remove(Entities.TblPrjUnitAggregation.First(x=>x.Id == itemToRemove.Id && x.ItemType == itemToRemove.UnitType && x.PrjType == itemToRemove.ProjectType));

            // The try block wraps the whole recursion, so the first child that has no row stops
            // the removal of its remaining siblings.
            foreach (var child in itemToRemove.Children)
            {
                RemoveFromPrjTree(child);
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// First throws when no member row matches, so the null check is not reached in that case.
    /// A member missing from the cache does not stop the database delete. Failures are only logged
    /// at debug level.
    /// </summary>
    private void RemoveFromRole(long uid, long rid, GTAccessType type)
    {
        try
        {
            // AccessType is part of the key, so the same numeric id can be a member both as a user
            // and as a computer, and only the requested kind is removed.
            var itemToRemove = Entities.TblAccessGroupMembers.First(
                x => x.IntGroupId == rid && x.IntMemberId == uid && x.AccessType == type);
            if (itemToRemove == null)
                return;
            Cache.TblAccessGroupMembersDto.Remove(Cache.TblAccessGroupMembersDto.Find(x =>
                x.IntGroupId == rid && x.IntMemberId == uid && x.AccessType == type));
            Entities.TblAccessGroupMembers.Remove(itemToRemove);
            Entities.SaveChanges();
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }
    }

    private void RemoveFromUnitTree(GTTreeViewUnitItem itemToRemove)
    {
        // Only the aggregation row is removed here; nothing is saved until the caller's
        // SaveChanges.
        Entities.TblMultiUnitAggregation.Remove(
            Entities.TblMultiUnitAggregation.First(x => x.IntId == itemToRemove.Id));
        foreach (var child in itemToRemove.Children)
        {
            if (child.UnitType == GTAccessGroupType.Unit)
            {
                RemoveFromUnitTree(child);
            }
            else if (child.UnitType is GTAccessGroupType.Project)
            {
                // A project child goes through the public RemoveFromPrjUnitTree, which also sweeps
                // orphaned project aggregations and calls SaveChanges partway through this
                // recursion.
                RemoveFromPrjUnitTree(child);
            }
        }
    }
}
