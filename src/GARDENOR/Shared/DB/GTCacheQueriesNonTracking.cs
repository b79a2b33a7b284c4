/*
 * Loads whole database tables into in-memory lists for callers to use as caches, with one public
 * method per table, and all of them read through the single database object held in _db. Every
 * query uses AsNoTracking, so the returned entities are detached from the context's change
 * tracker, and editing them does not write back through that context. Results come back in three
 * shapes: raw entity lists, lists converted to DTOs by GTAbstractDataBase.MapTo, or entities
 * turned into interfaces in memory through AsInterface. The two Creo license methods pass their
 * query through GTDispatcherHelper.CheckBeginInvokeOnUI and block until it finishes. The git user
 * method turns any exception into an empty list, while the others let exceptions reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Database.Model.System;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.Shared.DB.DTO;
using Microsoft.EntityFrameworkCore;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Threading;

namespace GARDENOR.Shared.DB;

/// <summary>
/// Implements IGTDataBaseCache by querying on each call. Nothing is stored between calls, so every
/// call reads the full table again and returns a new list.
/// </summary>
public class GTCacheQueriesNonTracking(GTAbstractDataBase db) : IGTDataBaseCache
{
    /// <summary>
    /// The only state in the class. Every method, including the two private helpers, reads its
    /// table through _db.Entities, so all queries share this one database object and its context.
    /// </summary>
    readonly GTAbstractDataBase _db = db;

    public List<GTTblCedProjectDTO> CreateTblCedProjectCache()
    {
        // The entity list is fully loaded by ToList before MapTo runs. MapTo's first type argument
        // is the loaded entity list, and its second is the DTO list type returned.
        return GTAbstractDataBase.MapTo<List<GTTblCedProject>, List<GTTblCedProjectDTO>>(
            _db.Entities.TblCedProject
            .AsNoTracking()
            .ToList());
    }

    public List<GTGitUserDTO> CreateGitUserCache()
    {
        // This is the only public method that catches exceptions. A failure in the query or in the
        // mapping both end in the catch below.
        try
        {
            return GTAbstractDataBase.MapTo<List<GTGitUserEntity>, List<GTGitUserDTO>>(
            _db.Entities.TblGitUser
            .AsNoTracking()
            .ToList());
        }
        catch
        {
            // Any exception is swallowed here. The caller gets an empty list, the same result as
            // an empty table, so the two cases cannot be told apart from the return value.
            return [];
        }
    }

    public List<IGTSwxProject> CreateTblSolidWorksProjectCache()
    {
        // ToList loads the rows first, so the AsInterface projection runs in memory on the loaded
        // entities and not as part of the database query. The second ToList copies the projected
        // items into the returned list.
        return
           _db.Entities.TblSolidWorksProject
           .AsNoTracking()
           .ToList()
           .Select(x => x.AsInterface())
           .ToList();
    }

    public List<IGTInvProject> CreateTblInventorProjectCache()
    {
        return
           _db.Entities.TblInventorProject
           .AsNoTracking()
           .ToList()
           .Select(x => x.AsInterface())
           .ToList();
    }

    public List<IGTAcadProject> CreateTblAutoCadProjectCache()
    {
        return
           _db.Entities.TblAutoCadProject
           .AsNoTracking()
           .ToList()
           .Select(x => x.AsInterface())
           .ToList();
    }

    public List<GTTblAccessGroupDto> CreateAccessGroupsCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblAccessGroup>, List<GTTblAccessGroupDto>>(
            _db.Entities.TblAccessGroup
            .AsNoTracking()
            .ToList());
    }

    /// <summary>
    /// This and the similar raw methods return the tracked-free entity objects themselves, with no
    /// DTO mapping. Changes a caller makes to them stay in memory only.
    /// </summary>
    public List<GTAccessGroupUsageEntity> CreateAccessGroupUsagesCache()
    {
        return
            _db.Entities.TblAccessGroupUsage
            .AsNoTracking()
            .ToList();
    }

    public List<GTComputerEntity> CreateComputerCache()
    {
        return
            _db.Entities.TblComputer
            .AsNoTracking()
            .ToList();
    }

    public List<GTCreoLicFilesDto> CreateCreoLicFilesCache()
    {
        // Starts as an empty list so the method still returns a non-null list if the delegate
        // never assigns it.
        List<GTCreoLicFilesDto> ret = [];
        // The lambda writes ret from inside the helper's delegate. Wait blocks this thread until
        // the returned task completes, so ret is read only after the assignment has had its chance
        // to run. An exception thrown inside the delegate surfaces through Wait and is not caught
        // here.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            ret = DoCreateCreoLicFilesCache();
        }).Wait();
        return ret;
    }

    public List<GTCreoLicServerDto> CreateCreoLicServerCache()
    {
        List<GTCreoLicServerDto> ret = [];
        // Follows the same pattern as the license file cache above: assign inside the delegate,
        // block on Wait, then return whatever ret holds. A failure inside the delegate reaches the
        // caller through Wait.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            ret = DoCreateCreoLicServerCache();
        }).Wait();
        return ret;
    }

    public List<GTCustomProjectGroupAssocEntity> CreateCustomProjectGroupAssociationDtoCache()
    {
        return
           _db.Entities.TblCustomProjectGroupAssociation
           .AsNoTracking()
           .ToList();
    }

    public List<GTFreeStyleProjectDto> CreateFreeStyleProjectEntityCache()
    {
        return GTAbstractDataBase.MapTo<List<GTFreeStyleProjectEntity>, List<GTFreeStyleProjectDto>>(
           _db.Entities.TblFreeStyleProject
           .AsNoTracking()
           .ToList());
    }

    public List<GTProjectGroupingDto> CreateProjectGroupingCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblProjectGrouping>, List<GTProjectGroupingDto>>(
            _db.Entities.TblCustomProjectGroup
            .AsNoTracking()
            .ToList());
    }

    public List<GTAccessGroupMemberEntity> CreateGroupMembersCache()
    {
        return
            _db.Entities.TblAccessGroupMembers
            .AsNoTracking()
            .ToList();
    }

    public List<GARDENORLicServer> CreateGardenorLicServerCache()
    {
        return
            _db.Entities.TblGARDENORLicServer
            .AsNoTracking()
            .ToList();
    }

    public List<GTGardenorStatusEntity> CreateGardenorStatiCache()
    {
        return
            _db.Entities.TblGardenorStatus
            .AsNoTracking()
            .ToList();
    }

    public List<GTLdapQueryEntity> CreateLdapQueryCache()
    {
        return
            _db.Entities.TblLdapQuery
            .AsNoTracking()
            .ToList();
    }

    public List<GTMultiUnitEntity> CreateMultiUnitUnitAggregationDtoCache()
    {
        return
            _db.Entities.TblMultiUnitAggregation
            .AsNoTracking()
            .ToList();
    }

    public List<GTTblPrjUnitAggregation> CreatePrjUnitAggregationDtoCache()
    {
        return
            _db.Entities.TblPrjUnitAggregation
            .AsNoTracking()
            .ToList();
    }

    public List<GTTblProjectEnvAddDto> CreateProjectenvaddCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
            _db.Entities.TblProjectenvadd
            .AsNoTracking()
            .ToList());
    }

    public List<GTCreoProjectDto> CreateProjectsCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblProject>, List<GTCreoProjectDto>>(
            _db.Entities.TblProject
            .AsNoTracking()
            .ToList());
    }

    public List<GTShadowUserEntity> CreateShadowUsersCache()
    {
        return
            _db.Entities.TblShadowUser
            .AsNoTracking()
            .ToList();
    }

    public List<GTShadowCustomUserEntity> CreateShadowCustomUserCache()
    {
        return
            _db.Entities.TblShadowCustomUser
            .AsNoTracking()
            .ToList();
    }

    public List<GTShadowCustomGroupEntity> CreateShadowCustomGroupCache()
    {
        return
            _db.Entities.TblShadowCustomGroup
            .AsNoTracking()
            .ToList();
    }

    public List<GTCustomUserGroupAssocEntity> CreateCustomUserGroupAssocCache()
    {
        return
            _db.Entities.TblCustomUserGroupAssoc
            .AsNoTracking()
            .ToList();
    }

    public List<GTSyncServerDto> CreateSyncServerCache()
    {
        return GTAbstractDataBase.MapTo<List<GTSyncServer>, List<GTSyncServerDto>>(
            _db.Entities.TblSyncserver
            .AsNoTracking()
            .ToList());
    }

    public List<GTTblSystemEnvAddDto> CreateSystemEnvAddCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblSystemEnvAdd>, List<GTTblSystemEnvAddDto>>(
            _db.Entities.TblSystemenvadd
            .AsNoTracking()
            .ToList());
    }

    /// <summary>
    /// The system environment tables for different products each project to their own interface
    /// type through AsInterface, applied in memory after the rows are loaded. For example,
    /// TblSwxSystemEnv gives IGTSwxSystemEnvs and TblCreoSystemEnv gives IGTCreoSystemEnvs.
    /// </summary>
    public List<IGTStandardSystemEnvs> CreateSystemEnvCache()
    {
        return
            _db.Entities.TblSystemenv
            .AsNoTracking()
            .ToList()
            .Select(x => x.AsInterface())
            .ToList();
    }

    public List<GTPsfFileAggregationEntity> CreateTblPsfFileGroupAggregationCache()
    {
        return
            _db.Entities.TblPsfFileAggregation
            .AsNoTracking()
            .ToList();
    }

    public List<GTUnitDto> CreateUnitsCache()
    {
        return GTAbstractDataBase.MapTo<List<GTUnit>, List<GTUnitDto>>(
            _db.Entities.TblUnit
            .AsNoTracking()
            .ToList());
    }

    public List<GTUserEntity> CreateUserCache()
    {
        return
            _db.Entities.TblUser
            .AsNoTracking()
            .ToList();
    }

    public List<GTUserRightGroupAssocEntity> CreateUserRightGroupsCache()
    {
        return
            _db.Entities.TblUserRightGroupAssociation
            .AsNoTracking()
            .ToList();
    }

    public List<IGTSwxSystemEnvs> CreateSwxSystemEnvCache()
    {
        return
            _db.Entities.TblSwxSystemEnv
            .AsNoTracking()
            .ToList()
            .Select(x => x.AsInterface())
            .ToList();
    }

    public List<IGTInvSystemEnvs> CreateInvSystemEnvCache()
    {
        return
            _db.Entities.TblInvSystemEnv
            .AsNoTracking()
            .ToList()
            .Select(x => x.AsInterface())
            .ToList();
    }

    public List<IGTAcadSystemEnvs> CreateAcadSystemEnvCache()
    {
        return
            _db.Entities.TblAcadSystemEnv
            .AsNoTracking()
            .ToList()
            .Select(x => x.AsInterface())
            .ToList();
    }

    public List<IGTCreoSystemEnvs> CreateCreoSystemEnvCache()
    {
        return
            _db.Entities.TblCreoSystemEnv
            .AsNoTracking()
            .ToList()
            .Select(x => x.AsInterface())
            .ToList();
    }

    public List<IGTCedSystemEnvs> CreateCedSystemEnvCache()
    {
        return
            _db.Entities.TblCedSystemEnv
            .AsNoTracking()
            .ToList()
            .Select(x => x.AsInterface())
            .ToList();
    }

    public List<GTTblInvProteinLibDto> CreateInvProteinLibCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblInvProteinLib>, List<GTTblInvProteinLibDto>>(
            _db.Entities.TblInvProteinLib
            .AsNoTracking()
            .ToList());
    }

    public List<GTTblInvProjectPathLibDto> CreateInvProjectPathLibCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblInvProjectPathLib>, List<GTTblInvProjectPathLibDto>>(
            _db.Entities.TblInvProjectPathLib
            .AsNoTracking()
            .ToList());
    }

    public List<GTTblInvContentCenterLibDto> CreateInvContentCenterLibCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblInvContentCenterLib>, List<GTTblInvContentCenterLibDto>>(
            _db.Entities.TblInvContentCenterLib
            .AsNoTracking()
            .ToList());
    }

    /// <summary>
    /// The Ced, SolidWorks, Inventor and AutoCAD project env-add tables each map a different entity
    /// type into the same GTTblProjectEnvAddDto. CreateProjectenvaddCache returns that DTO type
    /// too, so callers receive one DTO shape from five tables.
    /// </summary>
    public List<GTTblProjectEnvAddDto> CreateTblCedProjectEnvAddCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblCedProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
            _db.Entities.TblCedProjectEnvAdd
            .AsNoTracking()
            .ToList());
    }

    public List<GTTblProjectEnvAddDto> CreateTblSolidWorksProjectEnvAddCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblSolidWorksProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
            _db.Entities.TblSolidWorksProjectEnvAdd
            .AsNoTracking()
            .ToList());
    }

    public List<GTTblProjectEnvAddDto> CreateTblInventorProjectEnvAddCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblInventorProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
            _db.Entities.TblInventorProjectEnvAdd
            .AsNoTracking()
            .ToList());
    }

    public List<GTTblProjectEnvAddDto> CreateTblAutoCadProjectEnvAddCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblAutoCadProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
            _db.Entities.TblAutoCadProjectEnvAdd
            .AsNoTracking()
            .ToList());
    }

    public List<GTRoleRightDto> CreateRoleRightDtoCache()
    {
        return GTAbstractDataBase.MapTo<List<GTRoleRightAssoc>, List<GTRoleRightDto>>(
            _db.Entities.TblRoleRightAssoc
            .AsNoTracking()
            .ToList());
    }

    /// <summary>
    /// Runs the actual query for CreateCreoLicFilesCache and is called only from inside the
    /// dispatcher delegate there. It loads the table without tracking and maps it with MapTo like
    /// the other DTO methods.
    /// </summary>
    private List<GTCreoLicFilesDto> DoCreateCreoLicFilesCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblCreoLicFiles>, List<GTCreoLicFilesDto>>(
            _db.Entities.TblCreoLicFiles
            .AsNoTracking()
            .ToList());
    }

    /// <summary>
    /// Query body for CreateCreoLicServerCache, invoked only through that method's dispatcher
    /// delegate. The result is assigned to the outer ret, which the caller reads after Wait
    /// returns.
    /// </summary>
    private List<GTCreoLicServerDto> DoCreateCreoLicServerCache()
    {
        return GTAbstractDataBase.MapTo<List<GTTblCreoLicServer>, List<GTCreoLicServerDto>>(
            _db.Entities.TblCreoLicServer
            .AsNoTracking()
            .ToList());
    }
}
