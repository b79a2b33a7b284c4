/*
 * Creates and updates rows in the user database through Entities and keeps the in-memory Cache in
 * step with each write. Most creators add an entity, call SaveChanges, then either add a MapTo
 * result to the matching Cache list or set that Cache list to null. The unit-aggregation methods
 * attach units flagged "Last" under root or tree nodes as hidden children. The importers match
 * computers and users by name, insert or update them, then link them to access groups parsed from
 * a role string. The two tree savers walk a view-model tree depth first, update or insert one row
 * per node, write the database id back into the node, and then drop rows whose unit, group or
 * project no longer exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared.Import;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ValidationContext;
using Shared.Config;
using Shared.DB;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using Shared.ViewModel;
using GTDatabaseExtensions = Database.Model.System.GTDatabaseExtensions;

namespace GARDENOR.Shared.DB;

/// <summary>
/// Every write here goes through Entities, and each creator updates or clears the matching Cache
/// collection after saving; the read operations come from the base class.
/// </summary>
public abstract class GTDataBaseCreate : GTDataBaseRead
{
    protected GTDataBaseCreate(GTUserDatabaseContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// The entity added is a MapTo result, not the caller's object. The returned value is a second
    /// MapTo taken after SaveChanges, so it carries the saved values, and that same object is
    /// stored in Cache.
    /// </summary>
    protected GTShadowCustomGroupEntity CreateCustomAuthGroup(GTShadowCustomGroupEntity group)
    {
        var temp = MapTo<GTShadowCustomGroupEntity, GTShadowCustomGroupEntity>(group);
        Entities.TblShadowCustomGroup.Add(temp);
        Entities.SaveChanges();

        var tempDto = MapTo<GTShadowCustomGroupEntity, GTShadowCustomGroupEntity>(temp);
        Cache.TblShadowCustomGroupDto.Add(tempDto);
        return tempDto;
    }

    /// <summary>
    /// Same add, save, map and cache sequence as CreateCustomAuthGroup, applied to LDAP query rows.
    /// </summary>
    protected GTLdapQueryEntity CreateLdapQuery(GTLdapQueryEntity query)
    {
        var temp = MapTo<GTLdapQueryEntity, GTLdapQueryEntity>(query);
        Entities.TblLdapQuery.Add(temp);
        Entities.SaveChanges();

        var tempDto = MapTo<GTLdapQueryEntity, GTLdapQueryEntity>(temp);
        Cache.TblLdapQueryDto.Add(tempDto);
        return tempDto;
    }

    /// <summary>
    /// Places unit g under the root (AncestorId -1) and under every cached aggregation node, except
    /// nodes holding a "Last" unit and nodes whose UnitId is below -1. Example: cached nodes 5
    /// (unit A) and 7 (a "Last" unit) give two new hidden rows, one with ancestor -1 and one with
    /// ancestor 5.
    /// </summary>
    public override void AddAlwaysLastUnit(GTConfigGroup g)
    {
        Entities.TblMultiUnitAggregation.Add(
            new GTMultiUnitEntity
            {
                IntId = 0,
                AncestorId = -1,
                Locked = GTYesNo.No,
                IsVisible = false,
                UnitId = g.Id
            });
        foreach (var x in Cache.MultiUnitAggregationDto)
        {
            // GetUnitById can yield null here; the null-conditional then makes the comparison
            // false, so that node is not skipped.
            if (GetUnitById(x.UnitId)?.UnitTyp == "Last")
            {
                continue;
            }

            if (x.UnitId < -1)
            {
                continue;
            }

            Entities.TblMultiUnitAggregation.Add(
                new GTMultiUnitEntity
                {
                    IntId = 0,
                    AncestorId = x.IntId,
                    Locked = GTYesNo.No,
                    IsVisible = false,
                    UnitId = g.Id
                });
        }

        // A single save covers the root row and all child rows. Setting the cache list to null
        // afterwards makes later readers of MultiUnitAggregationDto stop seeing the pre-insert
        // list.
        Entities.SaveChanges();
        Cache.MultiUnitAggregationDto = null!;
    }

    /// <summary>
    /// Adds one hidden child under node id for each "Last" unit. The entities are collected so
    /// their IntId can be read after SaveChanges has run.
    /// </summary>
    public override IEnumerable<GTTreeViewUnitItemDto> AddAlwaysLastUnitsAsChild(long id)
    {
        var list = new List<GTMultiUnitEntity>();
        foreach (var unit in GetAllAlwaysLastUnits())
        {
            var newEntity = new GTMultiUnitEntity
            {
                IntId = 0,
                AncestorId = id,
                Locked = GTYesNo.No,
                IsVisible = false,
                UnitId = unit.IntId
            };
            Entities.TblMultiUnitAggregation.Add(newEntity);
            list.Add(newEntity);
        }

        Entities.SaveChanges();
        Cache.MultiUnitAggregationDto = null!;
        // The projection is lazy and runs again on each enumeration. First throws when a unit id
        // is absent from TblUnitDto. Locked is always reported as false.
        return list.Select(x => new GTTreeViewUnitItemDto
        {
            AncestorId = x.AncestorId,
            IntId = x.IntId,
            IsVisible = x.IsVisible,
            Locked = false,
            Unit = Cache.TblUnitDto.First(y => y.IntId == x.UnitId)
        });
    }

    /// <summary>
    /// Attaches every "Last" unit under every node that shows unitId. Example: the unit appears at
    /// nodes 3 and 8, and there are two "Last" units, so four rows are added.
    /// </summary>
    public override void AddAlwaysLastUnitsAsChildForUnit(long unitId)
    {
        var last = GetAllAlwaysLastUnits();
        foreach (var u in Cache.MultiUnitAggregationDto.Where(x => x.UnitId == unitId))
        {
            foreach (var l in last)
            {
                var newEntity = new GTMultiUnitEntity
                {
                    IntId = 0,
                    AncestorId = u.IntId,
                    Locked = GTYesNo.No,
                    IsVisible = false,
                    UnitId = l.IntId
                };
                Entities.TblMultiUnitAggregation.Add(newEntity);
            }
        }

        Entities.SaveChanges();
        Cache.MultiUnitAggregationDto = null!;
    }

    /// <summary>
    /// Puts project p directly under the root as a Project item, saved and followed by clearing the
    /// aggregation cache.
    /// </summary>
    public override void AddPrjToRoot(GTSimpleProjectDto p)
    {
        Entities.TblPrjUnitAggregation.Add(new GTTblPrjUnitAggregation
        {
            Id = 0,
            AncestorId = -1,
            AncestorType = GTAccessGroupType.Standard,
            Locked = GTYesNo.No,
            ItemId = p.Id,
            ItemType = GTAccessGroupType.Project,
            PrjType = p.ProjectType
        });
        Entities.SaveChanges();
        Cache.PrjUnitAggregationDto = null!;
    }

    /// <summary>
    /// Pos is int.MaxValue, so under ascending Pos order the project sorts after every existing
    /// member of the grouping.
    /// </summary>
    public override void AddProjectToGrouping(long id, GTProjectType projectType, GTProjectGroupingDto group)
    {
        var dto = new GTCustomProjectGroupAssocEntity
        {
            PrjId = id,
            CpgId = group.IntId,
            PrjType = projectType,
            Pos = int.MaxValue
        };
        Entities.TblCustomProjectGroupAssociation.Add(dto);
        Entities.SaveChanges();
        Cache.CustomProjectGroupAssociationDto.Add(MapTo<GTCustomProjectGroupAssocEntity, GTCustomProjectGroupAssocEntity>(dto));
    }

    /// <summary>
    /// Adds a visible root row for g, then reads the aggregation list back to learn that row's
    /// generated IntId. Every "Last" unit is then hung under it as a hidden child, which is why two
    /// saves are needed.
    /// </summary>
    public override void AddUnitToRoot(GTConfigGroup g)
    {
        Entities.TblMultiUnitAggregation.Add(
            new GTMultiUnitEntity
            {
                IntId = 0,
                AncestorId = -1,
                Locked = GTYesNo.No,
                IsVisible = true,
                UnitId = g.Id
            });
        Entities.SaveChanges();
        Cache.MultiUnitAggregationDto = null!;
        // If the list comes back null or has no row for g.Id, the method stops after the first
        // save and no "Last" children are added. When g already has several nodes, the first match
        // is used.
        var newUnit = Cache.MultiUnitAggregationDto?.FirstOrDefault(x => x.UnitId == g.Id);
        if (newUnit == null)
        {
            return;
        }

        foreach (var x in Cache.TblUnitDto.Where(x => x.UnitTyp == "Last"))
        {
            Entities.TblMultiUnitAggregation.Add(
                new GTMultiUnitEntity
                {
                    IntId = 0,
                    AncestorId = newUnit.IntId,
                    Locked = GTYesNo.No,
                    IsVisible = false,
                    UnitId = x.IntId
                });
        }

        Entities.SaveChanges();
        Cache.MultiUnitAggregationDto = null!;
    }

    /// <summary>
    /// First switches group use on for the new project in both its tracked entity and its cached
    /// DTO. It then copies the template's placement rows to the new project. Project types not
    /// listed in the switch get no flag change but still get the copied rows.
    /// </summary>
    public override void CopyProjectGroupSettings(long templateId, long newProjectId, GTProjectType prjType)
    {
        switch (prjType)
        {
            case GTProjectType.Creo:
                var projectCreo = Entities.TblProject.Find(newProjectId);
                if (projectCreo != null)
                {
                    projectCreo.BlnUseGroups = 1;
                    Cache.TblProjectDto.Find(x => x.IntProjectId == newProjectId).BlnUseGroups = true;
                }

                break;
            case GTProjectType.FreeStyle:
                var projectFree = Entities.TblFreeStyleProject.Find(newProjectId);
                if (projectFree != null)
                {
                    projectFree.UseProjectGroup = GTYesNo.Yes;
                    Cache.TblFreeStyleProjectDto.Find(x => x.IntId == newProjectId).UseProjectGroup = GTYesNo.Yes;
                }

                break;
            case GTProjectType.Modeling:
                var projectCed = Entities.TblCedProject.Find(newProjectId);
                if (projectCed != null)
                {
                    projectCed.UseGroups = GTYesNo.Yes;
                    Cache.TblCedProjectDto.Find(x => x.Id == newProjectId).UseGroups = GTYesNo.Yes;
                }

                break;
            case GTProjectType.SolidWorks:
                var projectSwx = Entities.TblSolidWorksProject.Find(newProjectId);
                if (projectSwx != null)
                {
                    projectSwx.AsInterface().UseGroups = GTYesNo.Yes;
                    Cache.TblSolidWorksProjectDto.Find(x => x.ProjectId == newProjectId).UseGroups = GTYesNo.Yes;
                }

                break;
            case GTProjectType.Inventor:
                var projectInv = Entities.TblInventorProject.Find(newProjectId);
                if (projectInv != null)
                {
                    projectInv.AsInterface().UseGroups = GTYesNo.Yes;
                    Cache.TblInventorProjectDto.Find(x => x.ProjectId == newProjectId).UseGroups = GTYesNo.Yes;
                }

                break;
            case GTProjectType.AutoCad:
                var projectAcad = Entities.TblAutoCadProject.Find(newProjectId);
                if (projectAcad != null)
                {
                    projectAcad.AsInterface().UseGroups = GTYesNo.Yes;
                    Cache.TblAutoCadProjectDto.Find(x => x.ProjectId == newProjectId).UseGroups = GTYesNo.Yes;
                }

                break;
        }

        // Copies only the parent link (AncestorId, AncestorType) of each placement row held by the
        // template; Id stays at its default for the insert.
        var selection = Cache.PrjUnitAggregationDto.Where(x =>
                x.ItemId == templateId && x.ItemType == GTAccessGroupType.Project && x.PrjType == prjType)
            .Select(g => new GTTblPrjUnitAggregation
            {
                ItemId = newProjectId,
                ItemType = GTAccessGroupType.Project,
                PrjType = prjType,
                AncestorId = g.AncestorId,
                AncestorType = g.AncestorType
            });

        foreach (var sel in selection)
        {
            Entities.TblPrjUnitAggregation.Add(sel);
        }

        // This one save persists both the flag change on the tracked project entity and the copied
        // placement rows.
        Entities.SaveChanges();
        Cache.PrjUnitAggregationDto = null!;
    }

    /// <summary>
    /// A null name becomes "New Role". No check is made for an existing group with the same name.
    /// </summary>
    public override GTTblAccessGroupDto CreateAccessGroup(string name = null)
    {
        var newAccessGroup = new GTTblAccessGroup
        {
            TxtGroupName = name ?? "New Role",
            BlnLocked = 0,
            OldId = 0
        };
        Entities.TblAccessGroup.Add(newAccessGroup);
        Entities.SaveChanges();
        var newAccessGroupDto = MapTo<GTTblAccessGroup, GTTblAccessGroupDto>(newAccessGroup);
        Cache.TblAccessGroupDto.Add(newAccessGroupDto);
        return newAccessGroupDto;
    }


    /// <summary>
    /// Sets IntId to the id of an equal cached association, or 0 when none exists, before passing
    /// the object to Save. Any exception is logged at debug level, and the input is returned with
    /// that IntId already assigned.
    /// </summary>
    public override GTCustomUserGroupAssocEntity CreateCustomUserGroupAssoc(GTCustomUserGroupAssocEntity assoc)
    {
        try
        {
            assoc.IntId = Cache.TblCustomUserGroupAssocDto.Find(x => x.Equals(assoc))?.IntId ?? 0;
            return Save(assoc);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }

        return assoc;
    }

    /// <summary>
    /// Every new grouping starts as "Custom Grouping" at Pos 0 with empty description and image.
    /// </summary>
    public override GTProjectGroupingDto CreateProjectGrouping()
    {
        var newEntity = new GTTblProjectGrouping
        {
            Description = "",
            Image = "",
            GroupType = 0,
            Locked = 0,
            Name = "Custom Grouping",
            Pos = 0
        };
        Entities.TblCustomProjectGroup.Add(newEntity);
        Entities.SaveChanges();
        var newDto = MapTo<GTTblProjectGrouping, GTProjectGroupingDto>(newEntity);
        Cache.ProjectGroupingDto.Add(newDto);
        return newDto;
    }

    /// <summary>
    /// Same lookup-then-Save pattern as CreateCustomUserGroupAssoc, matched against the cached
    /// shadow custom groups.
    /// </summary>
    public override GTShadowCustomGroupEntity CreateShadowCustomGroup(GTShadowCustomGroupEntity group)
    {
        try
        {
            group.IntId = Cache.TblShadowCustomGroupDto.Find(x => x.Equals(group))?.IntId ?? 0;
            return Save(group);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }

        return group;
    }

    /// <summary>
    /// Same lookup-then-Save pattern, matched against the cached shadow custom users.
    /// </summary>
    public override GTShadowCustomUserEntity CreateShadowCustomUser(GTShadowCustomUserEntity user)
    {
        try
        {
            user.IntId = Cache.TblShadowCustomUserDto.Find(x => x.Equals(user))?.IntId ?? 0;
            return Save(user);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }

        return user;
    }

    /// <summary>
    /// On failure the error is logged, and the half-added entity is removed from the set so a later
    /// SaveChanges does not retry it. The caller then receives its own input object back. If MapTo
    /// itself threw, sSU is still null and nothing is removed.
    /// </summary>
    public override GTShadowUserEntity CreateShadowUser(GTShadowUserEntity shadowUser)
    {
        GTShadowUserEntity sSU = null;
        try
        {
            sSU = MapTo<GTShadowUserEntity, GTShadowUserEntity>(shadowUser);
            Entities.TblShadowUser.Add(sSU);
            Entities.SaveChanges();
            var getDto = MapTo<GTShadowUserEntity, GTShadowUserEntity>(sSU);
            Cache.TblShadowUserDto.Add(getDto);
            return getDto;
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            if (sSU != null)
            {
                Entities.TblShadowUser.Remove(sSU);
            }
        }

        return shadowUser;
    }

    /// <summary>
    /// Adds a blank system environment row and caches its interface view.
    /// </summary>
    public override void CreateSystemEnv()
    {
        var newSystemEnv = new GTTblSystemEnv();
        Entities.TblSystemenv.Add(newSystemEnv);
        Entities.SaveChanges();
        Cache.TblSystemenvDto.Add(newSystemEnv.AsInterface());
    }

    /// <summary>
    /// A full system environment, including the per-module records, is created and saved before the
    /// unit. A null name is made unique from "New Unit". An empty configFolder makes the config
    /// path equal to the name; for example, name "Press" with no folder gives path "Press".
    /// </summary>
    public override GTUnitDto CreateUnit(string name, string comment, string unitType, string configFolder)
    {
        var systemEnv = CreateNewSystemEnv();
        name ??= GenerateNewName("New Unit",
            nameToTest => Cache.TblUnitDto.Where(x => x.TxtUnitName == nameToTest).ToList().Count);
        var newUnit = new GTUnit
        {
            BlnLocked = GTYesNo.No,
            IntSysEnvId = systemEnv.Id,
            TxtComment = comment ?? string.Empty,
            TxtUnitName = name,
            TxtConfigPath = configFolder.IsEmpty() ? name : configFolder,
            UnitTyp = unitType
        };
        Entities.TblUnit.Add(newUnit);
        Entities.SaveChanges();
        var newUnitDto = MapTo<GTUnit, GTUnitDto>(newUnit);
        Cache.TblUnitDto.Add(newUnitDto);
        return newUnitDto;
    }

    /// <summary>
    /// Upserts computers by exact name; entries without a name are skipped. First throws when no
    /// row matches, and the catch keeps the fresh entity with id 0, which selects the insert
    /// branch.
    /// </summary>
    public override void ImportCmps(IEnumerable<GTImportCmp> cmpList)
    {
        foreach (var newCmp in cmpList)
        {
            if (newCmp.COMPUTERNAME.IsEmpty())
            {
                continue;
            }

            var cmpEntity = new GTComputerEntity();
            try
            {
                cmpEntity = Entities.TblComputer.First(x => x.TxtComputerName == newCmp.COMPUTERNAME);
            }
            catch
            {
                // ignored
            }

            cmpEntity.TxtComment = newCmp.DESCRIPTION;
            cmpEntity.TxtComputerName = newCmp.COMPUTERNAME;

            if (cmpEntity.IntComputerId == 0)
            {
                cmpEntity = Entities.TblComputer.Add(cmpEntity).Entity;
            }
            else
            {
                // The matched entity is overwritten with the imported values through the change
                // tracker, so the save below performs an update.
                Entities.Entry(Entities.TblComputer.Find(cmpEntity.IntComputerId)!).CurrentValues.SetValues(cmpEntity);
            }

            // Saving per computer makes the new IntComputerId available before the roles are
            // linked. The computer cache is rebuilt once, after the loop.
            Entities.SaveChanges();
            ImportUserRoles(newCmp.ROLES, cmpEntity.IntComputerId, GTAccessType.Computer);
        }

        Cache.TblComputerDto = GTDataBase.GetCacheCreate().CreateComputerCache();
    }

    /// <summary>
    /// Same name-matched upsert as ImportCmps, applied to users and their alias, comment and e-mail
    /// fields. The user cache is replaced after all rows are processed.
    /// </summary>
    public override void ImportUsers(IEnumerable<GTImportUsr> usrList)
    {
        foreach (var newUsr in usrList)
        {
            if (newUsr.USERNAME.IsEmpty())
            {
                continue;
            }

            var cmpEntity = new GTUserEntity();
            try
            {
                cmpEntity = Entities.TblUser.First(x => x.TxtUserName == newUsr.USERNAME);
            }
            catch
            {
                // ignored
            }

            cmpEntity.TxtUserName = newUsr.USERNAME;
            cmpEntity.TxtSutAlias = newUsr.ALIAS;
            cmpEntity.TxtSutAliasLong = newUsr.ALIASLONG;
            cmpEntity.TxtSutAliasShort = newUsr.ALIASSHORT;
            cmpEntity.TxtComment = newUsr.DESCRIPTION;
            cmpEntity.TxtEmail = newUsr.EMAIL;

            if (cmpEntity.IntUserId == 0)
            {
                cmpEntity = Entities.TblUser.Add(cmpEntity).Entity;
            }
            else
            {
                Entities.Entry(Entities.TblUser.Find(cmpEntity.IntUserId)!).CurrentValues.SetValues(cmpEntity);
            }

            Entities.SaveChanges();
            ImportUserRoles(newUsr.ROLES, cmpEntity.IntUserId, GTAccessType.User);
        }

        Cache.TblUserDto = GTDataBase.GetCacheCreate().CreateUserCache();
    }

    /// <summary>
    /// Saves each top-level item's subtree, then marks aggregation rows whose UnitId no longer
    /// appears in TblUnit for removal. Those removals reach the database only with the next
    /// SaveChanges on this context.
    /// </summary>
    public override void SaveMultiUnitTree(GTUnitTreeViewModel model)
    {
        foreach (var item in model)
        {
            SaveMultiUnitTree(item);
        }

        Entities.TblMultiUnitAggregation.RemoveRange(Entities.TblMultiUnitAggregation.Where(x =>
            !Entities.TblUnit.Select(y => y.IntId).Contains(x.UnitId)));
        Cache.MultiUnitAggregationDto = null!;
    }

    /// <summary>
    /// After saving the tree, removes role rows (ItemType Standard) whose access group is gone, and
    /// project rows whose project is gone. Creo, Modeling and FreeStyle are checked against
    /// database tables, while SolidWorks, Inventor and AutoCad are checked against the cached DTO
    /// lists.
    /// </summary>
    public override void SavePrjUnitTree(GTPrjTreeViewModel model)
    {
        foreach (var item in model)
        {
            SavePrjUnitTree(item);
        }

        Entities.TblPrjUnitAggregation.RemoveRange(Entities.TblPrjUnitAggregation.Where(x =>
            x.ItemType == GTAccessGroupType.Standard && !Entities.TblAccessGroup.Select(y => y.IntId)
                .Contains(x.ItemId)));
        // ToList loads the project rows once, so each per-type filter below runs in memory over
        // the same snapshot.
        var prjNodes = Entities.TblPrjUnitAggregation.Where(x => x.ItemType == GTAccessGroupType.Project).ToList();
        Entities.TblPrjUnitAggregation.RemoveRange(
            prjNodes.Where(x => x.PrjType == GTProjectType.Creo && !Entities.TblProject.Select(y => y.IntProjectId)
                .Contains(x.ItemId)));
        Entities.TblPrjUnitAggregation.RemoveRange(
            prjNodes.Where(x => x.PrjType == GTProjectType.Modeling && !Entities.TblCedProject.Select(y => y.Id)
                .Contains(x.ItemId)));
        Entities.TblPrjUnitAggregation.RemoveRange(
            prjNodes.Where(x => x.PrjType == GTProjectType.SolidWorks &&
                                !Cache.TblSolidWorksProjectDto.Select(y => y.ProjectId).Contains(x.ItemId)));
        Entities.TblPrjUnitAggregation.RemoveRange(
            prjNodes.Where(x => x.PrjType == GTProjectType.Inventor &&
                                !Cache.TblInventorProjectDto.Select(y => y.ProjectId).Contains(x.ItemId)));
        Entities.TblPrjUnitAggregation.RemoveRange(
            prjNodes.Where(x => x.PrjType == GTProjectType.AutoCad &&
                                !Cache.TblAutoCadProjectDto.Select(y => y.ProjectId).Contains(x.ItemId)));
        Entities.TblPrjUnitAggregation.RemoveRange(
            prjNodes.Where(x => x.PrjType == GTProjectType.FreeStyle &&
                                !Entities.TblFreeStyleProject.Select(y => y.IntId).Contains(x.ItemId)));

        Entities.SaveChanges();
        Cache.PrjUnitAggregationDto = null!;
    }

    /// <summary>
    /// Saves a blank environment, then asks every IGTCreatesSystemEnvs implementation found by
    /// GTClassUtil for a module record. Each record gets both SystemEnvId and Id set to the new
    /// environment id and is then saved.
    /// </summary>
    private IGTStandardSystemEnvs CreateNewSystemEnv()
    {
        var newEnv = new GTTblSystemEnv();
        Entities.TblSystemenv.Add(newEnv);
        Entities.SaveChanges();
        Cache.TblSystemenvDto.Add(newEnv.AsInterface());
        // Results that are not IGTHasStandardSystemEnvs become null through the as-cast and are
        // filtered out.
        var entm = GTClassUtil.GetInstancesForType<IGTCreatesSystemEnvs>(typeof(IGTCreatesSystemEnvs))
            .Select(t => t.CreateNewSysEnv()).Select(c => c as IGTHasStandardSystemEnvs).Where(x => x != null);

        foreach (var m in entm)
        {
            m.SystemEnvId = newEnv.AsInterface().Id;
            (m as IGTHasIdentifier)!.Id = newEnv.AsInterface().Id;
            Save(m);
        }

        return newEnv.AsInterface();
    }

    /// <summary>
    /// Appends " (i)" with i counting up from 0 until searchFunction reports no match. Example:
    /// with "New Unit" and "New Unit (0)" taken, the result is "New Unit (1)".
    /// </summary>
    private static string GenerateNewName(string name, Func<string, int> searchFunction)
    {
        var i = 0;
        var newName = name;
        while (searchFunction(newName) > 0)
        {
            newName = name + $" ({i})";
            i++;
        }

        return newName;
    }

    private void ImportUserRoles(string roleString, long memberId, GTAccessType accessType)
    {
        if (roleString.IsEmpty())
        {
            return;
        }

        // Roles are separated by ';'. Each name is trimmed, and empty parts between separators are
        // skipped.
        var roles = roleString.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (var roleName in roles)
        {
            // A role name with no existing group gets a new group, which is saved and cached by
            // CreateAccessGroup. The result is then mapped back to an entity only to obtain its
            // IntId.
            var dbGroup = Entities.TblAccessGroup.FirstOrDefault(x => x.TxtGroupName == roleName.Trim()) ??
                          MapTo<GTTblAccessGroupDto, GTTblAccessGroup>(CreateAccessGroup(roleName));

            // Any accessType other than User is linked as a computer.
            if (accessType == GTAccessType.User)
            {
                AddNamedUserToGroup(memberId, dbGroup.IntId);
            }
            else
            {
                AddNamedComputerToGroup(memberId, dbGroup.IntId);
            }
        }
    }

    /// <summary>
    /// Depth-first walk of the children. A node with no Parent gets ancestor -1. First throws when
    /// the node's id has no row, and the catch then inserts a new row instead.
    /// </summary>
    private void SaveMultiUnitTree(GTTreeViewUnitItem parent)
    {
        foreach (var item in parent.Children)
        {
            var parentId = item.Parent?.Id ?? -1;
            try
            {
                var dbItem = Entities.TblMultiUnitAggregation.First(x => x.IntId == item.Id);
                dbItem.AncestorId = parentId;
                dbItem.IsVisible = item.IsVisible;
                Entities.SaveChanges();
                // The id is written back before recursing, so the children read their parent's
                // database id through item.Parent.Id.
                item.Id = dbItem.IntId;
            }
            catch
            {
                // Inserted rows take UnitId from the node; Locked is not set here.
                var dbItem = new GTMultiUnitEntity
                {
                    AncestorId = parentId,
                    UnitId = item.UnitId,
                    IsVisible = item.IsVisible,
                    IntId = 0
                };
                Entities.TblMultiUnitAggregation.Add(dbItem);
                Cache.MultiUnitAggregationDto = null!;
                Entities.SaveChanges();
                item.Id = dbItem.IntId;
            }

            SaveMultiUnitTree(item);
        }
    }

    /// <summary>
    /// Only Project and Role nodes are stored. Other nodes are not written, but their children are
    /// still visited.
    /// </summary>
    private void SavePrjUnitTree(GTTreeViewUnitItem parent)
    {
        foreach (var item in parent.Children)
        {
            if (item.UnitType is GTAccessGroupType.Project or GTAccessGroupType.Role)
            {
                SaveTreeItem(item, item.UnitType);
            }

            SavePrjUnitTree(item);
        }
    }

    /// <summary>
    /// A node without a parent is stored under ancestor -1 with ancestor type Unit. The update path
    /// rewrites the parent link, item type and project type but leaves ItemId unchanged.
    /// </summary>
    private void SaveTreeItem(GTTreeViewUnitItem item, GTAccessGroupType type)
    {
        var parentId = item.Parent?.Id ?? -1;
        var parentType = item.Parent?.UnitType ?? GTAccessGroupType.Unit;
        try
        {
            var dbItem = Entities.TblPrjUnitAggregation.First(x => x.Id == item.Id);
            dbItem.AncestorId = parentId;
            dbItem.AncestorType = parentType;
            dbItem.ItemType = type;
            dbItem.PrjType = item.ProjectType;
            Entities.SaveChanges();
            item.Id = dbItem.Id;
        }
        catch
        {
            // No row with this id exists, so a new one is inserted, using the node's UnitId as
            // ItemId.
            var dbItem = new GTTblPrjUnitAggregation
            {
                AncestorId = parentId,
                AncestorType = parentType,
                ItemId = item.UnitId,
                ItemType = type,
                PrjType = item.ProjectType,
                Id = 0
            };
            Entities.TblPrjUnitAggregation.Add(dbItem);
            Cache.PrjUnitAggregationDto = null!;
            Entities.SaveChanges();
            item.Id = dbItem.Id;
        }
    }
}
