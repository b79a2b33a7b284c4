/*
 * Writes changes to users, computers, groups, rights, units and server settings into the database
 * context, and keeps the in-memory cache lists in step with it. Most save methods follow one of
 * two paths. An id of 0 inserts a new row, calls SaveChanges so the store assigns the key, and
 * appends a mapped copy to the cache. Any other id finds the tracked row, copies values onto it,
 * saves, and swaps the matching cache item through ReplaceEntityInCache. Three methods set a cache
 * property to null after saving instead, all membership inserts go through AddToAccessGroupMember,
 * and several methods swallow exceptions so that a failed lookup ends the call quietly.
 */
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ValidationContext;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Database.Model.System;
using Database.Model.Templates.System;
using Shared.Enums.SUT;
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Shared.DB;

/// <summary>
/// Abstract layer over GTDataBaseCreate that supplies the update and save overrides; its
/// constructor only passes the context on to the base class.
/// </summary>
public abstract class GTDataBaseUpdate : GTDataBaseCreate
{
    protected GTDataBaseUpdate(GTUserDatabaseContext dbContext) : base(dbContext)
    {
    }

    public override void AddLdapToGroup(long id, long groupId)
    {
        // The membership is inserted without checking whether it already exists; the named
        // computer and named user variants below behave the same way.
        AddToAccessGroupMember(id, groupId, GTAccessType.Ldap);
    }

    public override void AddNamedComputerToGroup(long id, long groupId)
    {
        AddToAccessGroupMember(id, groupId, GTAccessType.Computer);
    }

    public override void AddNamedUserToAdmin(long userId)
    {
        try
        {
            // Prefers the cached group whose id is 2 and whose name is Administrator. If that
            // group is absent, the role id is taken from the first cached role right with right id
            // 0 and value true.
            var administratorGroup = Cache.TblAccessGroupDto.Find(x => x.IntId == 2 && x.TxtGroupName == "Administrator");
            // First throws when no such role right exists, and the empty catch turns that into a
            // silent no-op.
            var administratorId = administratorGroup?.IntId ?? Cache.RoleRightDto.First(x => x.RightId == 0 && x.TxtValue).RoleId;

            // An existing membership for this user in that group ends the call, so calling twice
            // does not add a second row, since AddToAccessGroupMember also appends to this cache.
            if (Cache.TblAccessGroupMembersDto.Exists(x => x.IntMemberId == userId && x.IntGroupId == administratorId))
            {
                return;
            }

            AddToAccessGroupMember(userId, administratorId, GTAccessType.User);
        }
        catch
        {
        }
    }

    public override void AddNamedUserToGroup(long id, long groupId)
    {
        AddToAccessGroupMember(id, groupId, GTAccessType.User);
    }

    public override void MakeAdvancedExtensions()
    {
        GTGardenorStatusEntity db;
        try
        {
            // First throws when no AdvancedExt status row exists. The catch then adds a new row
            // with value 1, so either way the flag ends up as 1.
            db = Entities.TblGardenorStatus.First(x => x.GardenorStatusType == GTGardenorStatus.AdvancedExt);
            db.IntValue = 1;
        }
        catch
        {
            db = new GTGardenorStatusEntity
            {
                GardenorStatusType = GTGardenorStatus.AdvancedExt,
                IntValue = 1
            };

            Entities.TblGardenorStatus.Add(db);
        }

        Entities.SaveChanges();

        // Clears the cached status list rather than editing it, so the cache no longer holds the
        // old value.
        Cache.TblGardenorStatusDto = null;
    }

    public override void ModifyGroupRightRight(long groupId, int rightId, bool value)
    {
        GTRoleRightAssoc tblRoleRight;

        try
        {
            // Collects every cached right row for this group and right. Indexing [0] throws on an
            // empty list, which sends control to the catch that inserts a fresh row.
            var roleRights = Cache.RoleRightDto.Where(x => x != null && x.RoleId == groupId && x.RightId == rightId).ToList();
            var roleRight = roleRights[0];
            // First also throws when the row is in the cache but not in the database, which
            // likewise ends in an insert.
            tblRoleRight = Entities.TblRoleRightAssoc.First(x => x.RoleId == groupId && x.RightId == rightId);

            // The cached DTO is changed in place and then mapped onto the tracked entity, so both
            // carry the new value.
            roleRight.TxtValue = value;

            Entities.Entry(tblRoleRight).CurrentValues.SetValues(MapTo<GTRoleRightDto, GTRoleRightAssoc>(roleRight));

            // When the cache holds several rows for the same group and right, the first is kept
            // and the rest are deleted, and a duplicate missing from the database is skipped.
            // Example: cached rows with ids 7, 9 and 12 keep 7 and remove 9 and 12.
            if (roleRights.Count > 1)
            {
                foreach (var duplicate in roleRights.Skip(1))
                {
                    try
                    {
                        Entities.TblRoleRightAssoc.Remove(Entities.TblRoleRightAssoc.First(x => x.Id == duplicate.Id));
                    }
                    catch
                    {
                    }
                }
            }
        }
        catch
        {
            tblRoleRight = new GTRoleRightAssoc
            {
                Id = 0,
                RoleId = groupId,
                RightId = rightId,
                TxtValue = value
            };

            Entities.TblRoleRightAssoc.Add(tblRoleRight);
        }

        Entities.SaveChanges();

        // Clears the cached role rights, so neither the removed duplicates nor a stale value stays
        // in that list.
        Cache.RoleRightDto = null;
    }

    public override GTAccessGroupUsageEntity SaveAccessGroupForGroup(long userId, GTTblAccessGroupDto accessGroup, GTAccessGroupType type)
    {
        // Removes every existing usage of this type for the user, in both cache and database,
        // before anything is added. Through this method a user therefore holds at most one group
        // per usage type.
        Cache.TblAccessGroupUsageDto.RemoveAll(x => x.UserId == userId && x.UsageType == type);

        Entities.TblAccessGroupUsage.RemoveRange(Entities.TblAccessGroupUsage.Where(x => x.UserId == userId && x.UsageType == type));

        // A null group, or one with id -1, only clears. The deletions are saved and an empty
        // entity is returned, not one read from the database.
        if (accessGroup == null || accessGroup.IntId == -1)
        {
            Entities.SaveChanges();

            return new GTAccessGroupUsageEntity();
        }

        var tblAccessGroupUsage = new GTAccessGroupUsageEntity
        {
            UserId = userId,
            UsageType = type,
            GroupId =  accessGroup.IntId
        };

        Entities.TblAccessGroupUsage.Add(tblAccessGroupUsage);

        // Saving before mapping lets the cached and returned copy carry the key the store
        // assigned.
        Entities.SaveChanges();

        var result = MapTo<GTAccessGroupUsageEntity, GTAccessGroupUsageEntity>(tblAccessGroupUsage);
        Cache.TblAccessGroupUsageDto.Add(result);

        return result;
    }

    public override GTSimpleGroupEntryDto SaveComputer(GTSimpleGroupEntryDto element)
    {
        GTComputerEntity updateComputer;

        // Id 0 inserts an empty computer row and saves at once so that it gets its key. The fields
        // are filled in below and saved a second time.
        if (element.Id == 0)
        {
            updateComputer = new GTComputerEntity();
            Entities.TblComputer.Add(updateComputer);

            Entities.SaveChanges();

            var compDto = MapTo<GTComputerEntity, GTComputerEntity>(updateComputer);
            // This cached copy is found by id and replaced after the second save.
            Cache.TblComputerDto.Add(compDto);
        }
        else
        {
            // Find returns null for an unknown id, and the element is then handed back unchanged.
            updateComputer = Entities.TblComputer.Find(element.Id);
        }

        if (updateComputer == null)
        {
            return element;
        }

        // The bool lock flag is stored as GTYesNo.
        updateComputer.BlnLocked = element.Locked ? GTYesNo.Yes : GTYesNo.No;
        updateComputer.TxtComputerName = element.Name;
        updateComputer.TxtComment = element.Comment;
        updateComputer.IntComputerGroupId = element.GroupId;

        Entities.SaveChanges();

        var newEntityDto = MapTo<GTComputerEntity, GTComputerEntity>(updateComputer);

        ReplaceEntityInCache(newEntityDto,
            Cache.TblComputerDto,
            Cache.TblComputerDto.Find(x => x.IntComputerId == newEntityDto.IntComputerId));

        // Writing the key back tells the caller which row was used. For example, an element sent
        // with Id 0 comes back with the new computer id.
        element.Id = updateComputer.IntComputerId;

        return element;
    }

    public override GTShadowCustomGroupEntity SaveCustomAuthGroup(GTShadowCustomGroupEntity group, long roleId)
    {
        if (group.IntId == 0)
        {
            // A new group is created through CreateCustomAuthGroup from the base class, and only
            // the returned id is kept on the passed group.
            group.IntId = CreateCustomAuthGroup(group).IntId;
        }
        else
        {
            var tblShadowCustomGroup = Entities.TblShadowCustomGroup.Find(group.IntId);

            Entities.Entry(tblShadowCustomGroup).CurrentValues.SetValues(MapTo<GTShadowCustomGroupEntity, GTShadowCustomGroupEntity>(group));

            // The caller's own object goes into the cache, not a copy read back from the database,
            // and this happens before SaveChanges.
            ReplaceEntityInCache(group,
                Cache.TblShadowCustomGroupDto,
                Cache.TblShadowCustomGroupDto.Find(x => x.IntId == group.IntId));

            Entities.SaveChanges();
        }

        // A membership row is added only when the group is not yet a member of the role.
        if (!Cache.TblAccessGroupMembersDto.Exists(x => x.IntMemberId == group.IntId && x.IntGroupId == roleId && x.AccessType == GTAccessType.AuthProvider))
        {
            AddToAccessGroupMember(group.IntId, roleId, GTAccessType.AuthProvider);
        }

        return group;
    }

    public override GTTblSystemEnvAddDto SaveEnvSetting(GTTblSystemEnvAddDto itemToSave)
    {
        if (itemToSave.IntSystemEnvAddId == 0)
        {
            // The DTO is mapped to an entity, added and saved, so the returned DTO carries the
            // generated id.
            var db = Entities.TblSystemenvadd.Add(MapTo<GTTblSystemEnvAddDto, GTTblSystemEnvAdd>(itemToSave)).Entity;

            Entities.SaveChanges();

            var result = MapTo<GTTblSystemEnvAdd, GTTblSystemEnvAddDto>(db);
            Cache.TblSystemenvaddDto.Add(result);

            return result;
        }
        else
        {
            var tblSystemEnvAdd = Entities.TblSystemenvadd.Find(itemToSave.IntSystemEnvAddId);

            Entities.Entry(tblSystemEnvAdd).CurrentValues.SetValues(MapTo<GTTblSystemEnvAddDto, GTTblSystemEnvAdd>(itemToSave));

            // As with custom groups, the cache gets the caller's DTO before saving, while the
            // return value is mapped from the tracked entity.
            ReplaceEntityInCache(itemToSave,
                Cache.TblSystemenvaddDto,
                Cache.TblSystemenvaddDto.Find(x => x.IntSystemEnvAddId == itemToSave.IntSystemEnvAddId));

            Entities.SaveChanges();

            return MapTo<GTTblSystemEnvAdd, GTTblSystemEnvAddDto>(tblSystemEnvAdd);
        }
    }

    public override GARDENORLicServer SaveGardenorLicServer(GARDENORLicServer tblLicServer)
    {
        if (tblLicServer.Id == 0)
        {
            var entityDto = MapTo<GARDENORLicServer, GARDENORLicServer>(tblLicServer);
            var insertedLicServer = Entities.TblGARDENORLicServer.Add(entityDto).Entity;

            Entities.SaveChanges();

            var result = MapTo<GARDENORLicServer, GARDENORLicServer>(insertedLicServer);

            Cache.TblGardenorLicServer.Add(result);

            return result;
        }
        else
        {
            var licServer = Entities.TblGARDENORLicServer.Find(tblLicServer.Id);

            Entities.Entry(licServer).CurrentValues.SetValues(MapTo<GARDENORLicServer, GARDENORLicServer>(tblLicServer));

            // The cache is updated after SaveChanges from the tracked row. SaveEnvSetting, by
            // contrast, stores the incoming DTO before saving.
            Entities.SaveChanges();

            var newEntityDto = MapTo<GARDENORLicServer, GARDENORLicServer>(licServer);

            ReplaceEntityInCache(
                newEntityDto,
                Cache.TblGardenorLicServer,
                Cache.TblGardenorLicServer.Find(x => x.Id == newEntityDto.Id));

            return newEntityDto;
        }
    }

    public override GTLdapQueryEntity SaveLdapQuery(GTLdapQueryEntity query, long groupId, bool isLocked)
    {
        // Only a new query is linked to the group. For an existing query the group argument is not
        // used and its membership is left as it is.
        if (query.IntId == 0)
        {
            query.IntId = CreateLdapQuery(query).IntId;

            AddLdapToGroup(query.IntId, groupId);
        }
        else
        {
            var tblLdapQuery = Entities.TblLdapQuery.Find(query.IntId);

            Entities.Entry(tblLdapQuery).CurrentValues.SetValues(MapTo<GTLdapQueryEntity, GTLdapQueryEntity>(query));

            ReplaceEntityInCache(query,
                Cache.TblLdapQueryDto,
                Cache.TblLdapQueryDto.Find(x => x.IntId == query.IntId));

            Entities.SaveChanges();
        }

        return query;
    }

    public override void SavePosToProjectGrouping(long pId, GTProjectType groupType, long groupId, int pos)
    {
        try
        {
            // First throws when the project is not in that grouping with that type, and the empty
            // catch then leaves both position and cache untouched.
            var tblCustomProjectGroup = Entities.TblCustomProjectGroupAssociation.First(x => x.CpgId == groupId && x.PrjId == pId && x.PrjType == groupType);
            tblCustomProjectGroup.Pos = pos;

            Entities.SaveChanges();

            ReplaceEntityInCache(
                MapTo<GTCustomProjectGroupAssocEntity, GTCustomProjectGroupAssocEntity>(tblCustomProjectGroup),
                Cache.CustomProjectGroupAssociationDto,
                Cache.CustomProjectGroupAssociationDto.Find(x => x.CpgId == groupId && x.PrjId == pId && x.PrjType == groupType));
        }
        catch
        {
        }
    }

    public override GTProjectGroupingDto SaveProjectGrouping(GTProjectGroupingDto g)
    {
        try
        {
            var tblProjectGrouping = Entities.TblCustomProjectGroup.Find(g.IntId);

            // An unknown id skips the copy, but SaveChanges still runs. Any exception in this
            // method yields a null result.
            if (tblProjectGrouping != null)
            {
                Entities.Entry(tblProjectGrouping).CurrentValues.SetValues(MapTo<GTProjectGroupingDto, GTTblProjectGrouping>(g));
            }

            Entities.SaveChanges();

            var newEntityDto = MapTo<GTTblProjectGrouping, GTProjectGroupingDto>(tblProjectGrouping);

            ReplaceEntityInCache(
                newEntityDto,
                Cache.ProjectGroupingDto,
                Cache.ProjectGroupingDto.Find(x => x.IntId == newEntityDto.IntId));

            return newEntityDto;
        }
        catch
        {
            return null;
        }
    }

    public override GTSyncServerDto SaveSyncServer(GTSyncServerDto tblSyncServer)
    {
        // Id 0 inserts and returns the mapped row with its new id; every other id falls through to
        // the update below.
        if (tblSyncServer.IntId == 0)
        {
            var db = Entities.TblSyncserver.Add(MapTo<GTSyncServerDto, GTSyncServer>(tblSyncServer)).Entity;

            Entities.SaveChanges();

            var result = MapTo<GTSyncServer, GTSyncServerDto>(db);

            Cache.TblSyncserverDto.Add(result);

            return result;
        }
        
        try
        {
            var syncServer = Entities.TblSyncserver.Find(tblSyncServer.IntId);

            Entities.Entry(syncServer).CurrentValues.SetValues(MapTo<GTSyncServerDto, GTSyncServer>(tblSyncServer));

            Entities.SaveChanges();

            var newEntityDto = MapTo<GTSyncServer, GTSyncServerDto>(syncServer);

            // With an empty cache the updated row is added directly. Otherwise
            // ReplaceEntityInCache swaps out the match or appends the row if there is none.
            if (!Cache.TblSyncserverDto.Any())
            {
                Cache.TblSyncserverDto.Add(newEntityDto);
            }
            else
            {
                ReplaceEntityInCache(newEntityDto,
                    Cache.TblSyncserverDto,
                    Cache.TblSyncserverDto.Find(x => x.IntId == newEntityDto.IntId));
            }


            return newEntityDto;
        }
        catch (Exception e)
        {
            // Errors in the update path are logged and rethrown, so callers still see the failure.
            // The insert path is outside the try and is not logged here.
            Logger.Error(e);
            throw;
        }
    }

    public override IGTStandardSystemEnvs SaveSystemEnv(IGTStandardSystemEnvs tblSystemEnv)
    {
        if (tblSystemEnv.Id == 0)
        {
            // The interface value must actually be a GTTblSystemEnv; any other implementation
            // makes this cast throw InvalidCastException.
            var db = Entities.TblSystemenv.Add((GTTblSystemEnv)tblSystemEnv).Entity;

            Entities.SaveChanges();

            Cache.TblSystemenvDto.Add(db.AsInterface());

            return db.AsInterface();
        }

        try
        {
            var tblSystemEnv2 = Entities.TblSystemenv.Find(tblSystemEnv.Id);

            // SetValues reads the passed object's properties by name and copies the matching ones
            // onto the tracked row.
            Entities.Entry(tblSystemEnv2).CurrentValues.SetValues(tblSystemEnv);

            Entities.SaveChanges();

            // The explicit type argument makes the search and replace work on the interface type,
            // and the cache then holds the caller's object.
            ReplaceEntityInCache<IGTStandardSystemEnvs>(
                tblSystemEnv,
                Cache.TblSystemenvDto,
                Cache.TblSystemenvDto.Find(x => x.Id == tblSystemEnv.Id));

            return tblSystemEnv;
        }
        catch (Exception e)
        {
            Logger.Error(e);
            throw;
        }
    }

    public override void SaveUnitGroup(GTUnitDto unit)
    {
        // There is no insert branch. The unit must already exist, because its tracked row is
        // looked up by id and overwritten with the mapped DTO.
        var tblUnit = Entities.TblUnit.Find(unit.IntId);

        var entityUnit = MapTo<GTUnitDto, GTUnit>(unit);

        Entities.Entry(tblUnit).CurrentValues.SetValues(entityUnit);
        
        Entities.SaveChanges();

        // Mapping after the save puts the stored values, not the incoming DTO, into the cache.
        var newEntityDto = MapTo<GTUnit, GTUnitDto>(tblUnit);

        ReplaceEntityInCache(
            newEntityDto,
            Cache.TblUnitDto,
            Cache.TblUnitDto.Find(x => x.IntId == newEntityDto.IntId));
    }

    public override GTSimpleGroupEntryDto SaveUser(GTSimpleGroupEntryDto element)
    {
        GTUserEntity userDatabase;

        // Uses the same two-step pattern as SaveComputer: a blank user row is saved first to get
        // its id, then filled in and saved again.
        if (element.Id == 0)
        {
            userDatabase = new GTUserEntity();

            Entities.TblUser.Add(userDatabase);

            Entities.SaveChanges();

            var userDto = MapTo<GTUserEntity, GTUserEntity>(userDatabase);

            Cache.TblUserDto.Add(userDto);
        }
        else
        {
            userDatabase = Entities.TblUser.Find(element.Id);
        }

        if (userDatabase == null)
        {
            return element;
        }

        // The lock and admin flags are stored as 1 or 0.
        userDatabase.BlnLocked = element.Locked ? 1 : 0;
        userDatabase.TxtUserName = element.Name;
        userDatabase.TxtSutAlias = element.Alias;
        userDatabase.TxtSutAliasLong = element.AliasLong;
        userDatabase.TxtSutAliasShort = element.AliasShort;
        userDatabase.TxtEmail = element.Email;
        userDatabase.TxtComment = element.Comment;
        userDatabase.GardenorAdmin = element.IsGardenorAdmin ? 1 : 0;
        // A group id of -1 means no group and is stored as null. For example, GroupId 4 is stored
        // as 4 and GroupId -1 as null.
        userDatabase.IntUserGroupId = element.GroupId == -1 ? null : element.GroupId;

        Entities.SaveChanges();

        var newEntityDto = MapTo<GTUserEntity, GTUserEntity>(userDatabase);

        ReplaceEntityInCache(
            newEntityDto,
            Cache.TblUserDto,
            Cache.TblUserDto.Find(x => x.IntUserId == newEntityDto.IntUserId));

        element.Id = userDatabase.IntUserId;

        return element;
    }

    public override void UpdateAccessGroup(GTTblAccessGroupDto currentGroup)
    {
        try
        {
            // An unknown id ends the call with no change.
            var tblAccessGroup = Entities.TblAccessGroup.Find(currentGroup.IntId);

            if (tblAccessGroup == null)
            {
                return;
            }

            // Only these four fields are copied from the DTO; all other columns keep their stored
            // values.
            tblAccessGroup.BlnLocked = currentGroup.BlnLocked ? 1 : 0;
            tblAccessGroup.TxtComment = currentGroup.TxtComment;
            tblAccessGroup.TxtGroupName = currentGroup.TxtGroupName;
            tblAccessGroup.Img = currentGroup.Img;

            Entities.SaveChanges();

            var newEntityDto = MapTo<GTTblAccessGroup, GTTblAccessGroupDto>(tblAccessGroup);
            ReplaceEntityInCache(newEntityDto,
                Cache.TblAccessGroupDto,
                Cache.TblAccessGroupDto.Find(x => x.IntId == newEntityDto.IntId));
        }
        catch (Exception e)
        {
            // Failures are logged at debug level and not rethrown, so the caller cannot tell that
            // the save failed.
            Logger.Debug(e);
        }
    }

    public override void UpdateShadowCustomUser(GTSimpleGroupEntryDto ctx)
    {
        try
        {
            // A missing row returns early, and any exception is dropped by the empty catch below.
            var tblShadowCustomUser = Entities.TblShadowCustomUser.Find(ctx.Id);

            if (tblShadowCustomUser == null)
            {
                return;
            }

            // The field names differ here: AliasShort goes to AlternateUserName1 and AliasLong to
            // FullName. Unlike UpdateShadowUser, Name is copied as well.
            tblShadowCustomUser.Locked = ctx.Locked ? GTYesNo.Yes : GTYesNo.No;
            tblShadowCustomUser.AlternateUserName1 = ctx.AliasShort;
            tblShadowCustomUser.Alias = ctx.Alias;
            tblShadowCustomUser.FullName = ctx.AliasLong;
            tblShadowCustomUser.Comment = ctx.Comment;
            tblShadowCustomUser.Name = ctx.Name;

            Entities.SaveChanges();

            var newEntityDto = MapTo<GTShadowCustomUserEntity, GTShadowCustomUserEntity>(
                tblShadowCustomUser);

            ReplaceEntityInCache(newEntityDto,
                Cache.TblShadowCustomUserDto,
                Cache.TblShadowCustomUserDto.Find(x => x.IntId == newEntityDto.IntId));
        }
        catch
        {
        }
    }

    public override void UpdateShadowUser(GTSimpleGroupEntryDto ctx)
    {
        try
        {
            // A missing row returns early, and any exception is dropped by the empty catch below.
            var tblShadowUser = Entities.TblShadowUser.Find(ctx.Id);

            if (tblShadowUser == null)
            {
                return;
            }

            tblShadowUser.BlnLocked = ctx.Locked ? GTYesNo.Yes : GTYesNo.No;
            tblShadowUser.TxtSutAliasShort = ctx.AliasShort;
            tblShadowUser.TxtSutAlias = ctx.Alias;
            tblShadowUser.TxtSutAliasLong = ctx.AliasLong;
            tblShadowUser.TxtComment = ctx.Comment;

            Entities.SaveChanges();

            var newEntityDto = MapTo<GTShadowUserEntity, GTShadowUserEntity>(tblShadowUser);

            ReplaceEntityInCache(newEntityDto,
                Cache.TblShadowUserDto,
                Cache.TblShadowUserDto.Find(x => x.IntId == newEntityDto.IntId));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Moves a unit to the bottom of the unit tree. Every node below the unit's current tree nodes
    /// is deleted, the unit gets a root entry (AncestorId -1) if it has none, and a new node for
    /// the unit is hung under every cached node that isn't already the parent of one of its nodes.
    /// Units typed "Last", the unit's own nodes, the deleted nodes and nodes with UnitId below -1
    /// are skipped as parents.
    /// </summary>
    public override void UpdateUnitToAlwaysLast(long unitId)
    {
        // Every tree node that belongs to the unit is collected, whatever its parent is.
        var treeItems = Cache.MultiUnitAggregationDto.Where(x => x.UnitId == unitId).ToList();
        var childItems = new List<GTMultiUnitEntity>();

        foreach (var element in treeItems)
        {
            // Collects all descendants of those nodes, depth first, into childItems.
            AddUnitChildren(element.IntId, childItems);
        }

        foreach (var entity in childItems)
        {
            // Deletions are only marked on the context here and take effect at the SaveChanges
            // below. First throws if a cached node has no database row.
            Entities.TblMultiUnitAggregation.Remove(Entities.TblMultiUnitAggregation.First(x => x.IntId == entity.IntId));
        }

        // This is the cache list as it stood before these changes. It still contains the nodes
        // just marked for removal, which the filter below excludes.
        var cacheEntries = Cache.MultiUnitAggregationDto;

        // A root node is added only when the unit has none, so a unit already at the root keeps a
        // single root entry.
        if (!cacheEntries.Any(x => x.UnitId == unitId && x.AncestorId == -1))
        {
            var tblXUnit = new GTMultiUnitEntity
            {
                IntId = 0,
                AncestorId = -1,
                Locked = GTYesNo.No,
                IsVisible = false,
                UnitId = unitId
            };

            Entities.TblMultiUnitAggregation.Add(tblXUnit);
        }

        // Nodes that already parent one of the unit's nodes are left out so that existing link is
        // not added a second time. Nodes being deleted above are left out as well.
        foreach (var element in cacheEntries.Where(x => treeItems.All(y => y.AncestorId != x.IntId) && childItems.All(c => c.IntId != x.IntId)))
        {
            // Example: unit 5 has one node, id 10, under node 3. Node 3 is skipped as an existing
            // parent and node 10 as the unit's own, while node 20 of unit 8 gets a new child for
            // unit 5.
            if (element.UnitId == unitId || element.UnitId < -1)
            {
                continue;
            }

            var unit = GetUnitById(element.UnitId);

            // When GetUnitById finds no unit the result is null, so that node still receives a
            // child.
            if (unit?.UnitTyp == "Last")
            {
                continue;
            }

            var tblXUnit = new GTMultiUnitEntity
            {
                IntId = 0,
                AncestorId = element.IntId,
                Locked = GTYesNo.No,
                IsVisible = false,
                UnitId = unitId
            };

            Entities.TblMultiUnitAggregation.Add(tblXUnit);
        }

        Entities.SaveChanges();

        // Clears the cached tree, which still holds the deleted nodes and lacks the new ones.
        Cache.MultiUnitAggregationDto = null;
    }

    private void AddToAccessGroupMember(long id, long groupId, GTAccessType type)
    {
        // The row is added and saved at once, so each call is a separate database write. No
        // duplicate check is made here, so callers that need one test the cache first.
        var tblAccessGroupMembers = new GTAccessGroupMemberEntity
        {
            IntGroupId = groupId,
            IntMemberId = id,
            AccessType = type
        };

        Entities.TblAccessGroupMembers.Add(tblAccessGroupMembers);

        Entities.SaveChanges();

        // A mapped copy taken after the save, carrying the assigned key, goes into the membership
        // cache.
        Cache.TblAccessGroupMembersDto.Add(MapTo<GTAccessGroupMemberEntity, GTAccessGroupMemberEntity>(tblAccessGroupMembers));
    }

    private void AddUnitChildren(long id, List<GTMultiUnitEntity> childItems)
    {
        // Walks the cached tree below id recursively, taking a snapshot of each level with ToList
        // before going deeper. Example: node 1 whose child 2 has child 3 adds 2, then 3.
        foreach (var element in Cache.MultiUnitAggregationDto.Where(x => x.AncestorId == id).ToList())
        {
            childItems.Add(element);

            AddUnitChildren(element.IntId, childItems);
        }
    }

    private static void ReplaceEntityInCache<T>(T value, IList<T> cache, T elem)
    {
        // IndexOf uses the list's own equality for T. When elem is not in the list, value is
        // appended, so an entry missing from the cache is added rather than lost.
        var idx = cache.IndexOf(elem);

        if (idx != -1)
        {
            cache[idx] = value;
        }
        else
        {
            cache.Add(value);
        }
    }
}
