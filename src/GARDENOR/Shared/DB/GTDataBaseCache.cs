/*
 * Keeps one in-memory list per table and loads each on demand through the factory that
 * GTDataBase.GetCacheCreate() returns. Every public property reads its backing field, calls the
 * matching Create...Cache method only while that field is null, stores the result and returns that
 * same list on later reads. ClearAllCache drops all 45 lists so that each reloads on its next
 * read, except the Gardenor status list, which it reloads at once. FillAllCache loads all 45 up
 * front instead. The constructor routes both GTDatabaseLoaded and GTClearCacheMessage to
 * ClearAllCache, so either message empties the cache.
 */
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Collections.Generic;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;

namespace GARDENOR.Shared.DB;

/// <summary>
/// Each instance holds its own 45 fields and registers its own handlers in the constructor. A list
/// cached in one GTDataBaseCache is therefore not reached through another instance, and clearing
/// one instance leaves another instance's fields untouched.
/// </summary>
public class GTDataBaseCache
{
    #region Fields

    /// <summary>
    /// A backing field that is null has not been loaded yet or was dropped by ClearAllCache. A
    /// non-null value is returned unchanged by its property until ClearAllCache, FillAllCache or
    /// the property's setter replaces it. ClearAllCache resets every field in this region, and
    /// FillAllCache reloads every one of them.
    /// </summary>
    private List<GTRoleRightDto> _roleRightDto;
    private List<IGTAcadSystemEnvs> _tblAcadSystemEnv;
    private List<GTTblAccessGroupDto> _tblAccessGroupDto;
    private List<GTAccessGroupMemberEntity> _tblAccessGroupMembersDto;
    private List<GTAccessGroupUsageEntity> _tblAccessGroupUsageDto;
    private List<IGTAcadProject> _tblAutoCadProjectDto;
    /// <summary>
    /// This field and _tblCedProjectEnvAddDto, _tblInventorProjectEnvAddDto, _tblProjectenvaddDto
    /// and _tblSolidWorksProjectEnvAddDto all hold GTTblProjectEnvAddDto items, but five different
    /// loaders fill them. The element type alone does not show which list an item belongs to.
    /// </summary>
    private List<GTTblProjectEnvAddDto> _tblAutoCadProjectEnvAddDto;
    private List<GTTblCedProjectDTO> _tblCedProjectDto;
    private List<GTTblProjectEnvAddDto> _tblCedProjectEnvAddDto;
    private List<IGTCedSystemEnvs> _tblCedSystemEnv;
    private List<GTComputerEntity> _tblComputerDto;
    private List<GTCreoLicFilesDto> _tblCreoLicFiles;
    private List<GTCreoLicServerDto> _tblCreoLicServer;
    private List<IGTCreoSystemEnvs> _tblCreoSystemEnv;
    private List<GTCustomProjectGroupAssocEntity> _tblCustomProjectGroupAssociationDto;
    /// <summary>
    /// This field backs the ProjectGroupingDto property, not a property with a similar name, and it
    /// is filled by CreateProjectGroupingCache.
    /// </summary>
    private List<GTProjectGroupingDto> _tblCustomProjectGroupDto;
    private List<GTCustomUserGroupAssocEntity> _tblCustomUserGroupAssocDto;
    private List<GTFreeStyleProjectDto> _tblFreeStyleProjectDto;
    private List<GTGitUserDTO> _tblGitUserDto;
    private List<GARDENORLicServer> _tblGardenorLicServer;
    /// <summary>
    /// ClearAllCache nulls this field and then reloads it; every other field is left null.
    /// </summary>
    private List<GTGardenorStatusEntity> _tblGardenorStatusDto;
    private List<GTTblInvContentCenterLibDto> _tblInvContentCenterLibDto;
    private List<IGTInvProject> _tblInventorProjectDto;
    private List<GTTblProjectEnvAddDto> _tblInventorProjectEnvAddDto;
    private List<GTTblInvProjectPathLibDto> _tblInvProjectPathLibDto;
    private List<GTTblInvProteinLibDto> _tblInvProteinLibDto;
    private List<IGTInvSystemEnvs> _tblInvSystemEnv;
    private List<GTLdapQueryEntity> _tblLdapQueryDto;
    private List<GTMultiUnitEntity> _tblMultiUnitAggregationDto;
    private List<GTTblPrjUnitAggregation> _tblPrjUnitAggregationDto;
    /// <summary>
    /// The field holds GTCreoProjectDto items and is exposed as TblProjectDto.
    /// </summary>
    private List<GTCreoProjectDto> _tblProjectDto;
    private List<GTTblProjectEnvAddDto> _tblProjectenvaddDto;
    private List<GTPsfFileAggregationEntity> _tblPsfFileGroupAggregationDto;
    private List<GTShadowCustomGroupEntity> _tblShadowCustomGroupDto;
    private List<GTShadowCustomUserEntity> _tblShadowCustomUserDto;
    private List<GTShadowUserEntity> _tblShadowUserDto;
    private List<IGTSwxProject> _tblSolidWorksProjectDto;
    private List<GTTblProjectEnvAddDto> _tblSolidWorksProjectEnvAddDto;
    private List<IGTSwxSystemEnvs> _tblSwxSystemEnv;
    private List<GTSyncServerDto> _tblSyncserverDto;
    private List<GTTblSystemEnvAddDto> _tblSystemenvaddDto;
    private List<IGTStandardSystemEnvs> _tblSystemenvDto;
    private List<GTUnitDto> _tblUnitDto;
    private List<GTUserEntity> _tblUserDto;
    private List<GTUserRightGroupAssocEntity> _tblUserRightGroupAssociationDto;

    #endregion

    #region Public Properties

    /// <summary>
    /// Every property below uses the same lazy-load pattern. The ?? returns the cached list when
    /// the field is set. Otherwise the assignment in parentheses calls the loader, stores the
    /// result and yields it. If a loader returns null, the field stays null and the next get calls
    /// the loader again. The setter stores any list, including null, without loading anything, so
    /// setting null forces a reload on the next get. The getter hands out the cached instance
    /// itself, so adding to or removing from it changes what later readers see until the next clear
    /// or fill.
    /// </summary>
    public List<IGTAcadSystemEnvs> AcadSystemEnv
    {
        get => _tblAcadSystemEnv ?? (_tblAcadSystemEnv = GTDataBase.GetCacheCreate().CreateAcadSystemEnvCache());
        set => _tblAcadSystemEnv = value;
    }

    public List<IGTCedSystemEnvs> CedSystemEnv
    {
        get => _tblCedSystemEnv ?? (_tblCedSystemEnv = GTDataBase.GetCacheCreate().CreateCedSystemEnvCache());
        set => _tblCedSystemEnv = value;
    }

    public List<IGTCreoSystemEnvs> CreoSystemEnv
    {
        get => _tblCreoSystemEnv ?? (_tblCreoSystemEnv = GTDataBase.GetCacheCreate().CreateCreoSystemEnvCache());
        set => _tblCreoSystemEnv = value;
    }

    /// <summary>
    /// FillAllCache calls the same CreateCustomProjectGroupAssociationDtoCache loader for this
    /// field, so eager and lazy loading fill it from the same source.
    /// </summary>
    public List<GTCustomProjectGroupAssocEntity> CustomProjectGroupAssociationDto
    {
        get => _tblCustomProjectGroupAssociationDto ?? (_tblCustomProjectGroupAssociationDto = GTDataBase.GetCacheCreate().CreateCustomProjectGroupAssociationDtoCache());
        set => _tblCustomProjectGroupAssociationDto = value;
    }

    public List<GTGitUserDTO> GitUsers
    {
        get => _tblGitUserDto ?? (_tblGitUserDto = GTDataBase.GetCacheCreate().CreateGitUserCache());
        set => _tblGitUserDto = value;
    }

    public List<IGTInvSystemEnvs> InvSystemEnv
    {
        get => _tblInvSystemEnv ?? (_tblInvSystemEnv = GTDataBase.GetCacheCreate().CreateInvSystemEnvCache());
        set => _tblInvSystemEnv = value;
    }

    /// <summary>
    /// The loader here is CreateMultiUnitUnitAggregationDtoCache, and FillAllCache calls the same
    /// method for _tblMultiUnitAggregationDto. Renaming the loader therefore needs both call sites
    /// changed.
    /// </summary>
    public List<GTMultiUnitEntity> MultiUnitAggregationDto
    {
        get => _tblMultiUnitAggregationDto ?? (_tblMultiUnitAggregationDto = GTDataBase.GetCacheCreate().CreateMultiUnitUnitAggregationDtoCache());
        set => _tblMultiUnitAggregationDto = value;
    }

    public List<GTTblPrjUnitAggregation> PrjUnitAggregationDto
    {
        get => _tblPrjUnitAggregationDto ?? (_tblPrjUnitAggregationDto = GTDataBase.GetCacheCreate().CreatePrjUnitAggregationDtoCache());
        set => _tblPrjUnitAggregationDto = value;
    }

    /// <summary>
    /// This property reads and writes _tblCustomProjectGroupDto. ClearAllCache and FillAllCache
    /// reset this list through that field name, not through a field named after the property.
    /// </summary>
    public List<GTProjectGroupingDto> ProjectGroupingDto
    {
        get => _tblCustomProjectGroupDto ?? (_tblCustomProjectGroupDto = GTDataBase.GetCacheCreate().CreateProjectGroupingCache());
        set => _tblCustomProjectGroupDto = value;
    }

    public List<GTRoleRightDto> RoleRightDto
    {
        get => _roleRightDto ?? (_roleRightDto = GTDataBase.GetCacheCreate().CreateRoleRightDtoCache());
        set => _roleRightDto = value;
    }

    public List<IGTSwxSystemEnvs> SwxSystemEnv
    {
        get => _tblSwxSystemEnv ?? (_tblSwxSystemEnv = GTDataBase.GetCacheCreate().CreateSwxSystemEnvCache());
        set => _tblSwxSystemEnv = value;
    }

    public List<GTTblAccessGroupDto> TblAccessGroupDto
    {
        get => _tblAccessGroupDto ?? (_tblAccessGroupDto = GTDataBase.GetCacheCreate().CreateAccessGroupsCache());
        set => _tblAccessGroupDto = value;
    }

    public List<GTAccessGroupMemberEntity> TblAccessGroupMembersDto
    {
        get => _tblAccessGroupMembersDto ?? (_tblAccessGroupMembersDto = GTDataBase.GetCacheCreate().CreateGroupMembersCache());
        set => _tblAccessGroupMembersDto = value;
    }

    public List<GTAccessGroupUsageEntity> TblAccessGroupUsageDto
    {
        get => _tblAccessGroupUsageDto ?? (_tblAccessGroupUsageDto = GTDataBase.GetCacheCreate().CreateAccessGroupUsagesCache());
        set => _tblAccessGroupUsageDto = value;
    }

    public List<IGTAcadProject> TblAutoCadProjectDto
    {
        get => _tblAutoCadProjectDto ?? (_tblAutoCadProjectDto = GTDataBase.GetCacheCreate().CreateTblAutoCadProjectCache());
        set => _tblAutoCadProjectDto = value;
    }

    /// <summary>
    /// This is one of the five GTTblProjectEnvAddDto lists, loaded by
    /// CreateTblAutoCadProjectEnvAddCache. It stays separate from TblProjectenvaddDto,
    /// TblCedProjectEnvAddDto, TblInventorProjectEnvAddDto and TblSolidWorksProjectEnvAddDto, so a
    /// change to one list leaves the others unchanged.
    /// </summary>
    public List<GTTblProjectEnvAddDto> TblAutoCadProjectEnvAddDto
    {
        get => _tblAutoCadProjectEnvAddDto ?? (_tblAutoCadProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblAutoCadProjectEnvAddCache());
        set => _tblAutoCadProjectEnvAddDto = value;
    }

    public List<GTTblCedProjectDTO> TblCedProjectDto
    {
        get => _tblCedProjectDto ?? (_tblCedProjectDto = GTDataBase.GetCacheCreate().CreateTblCedProjectCache());
        set => _tblCedProjectDto = value;
    }

    public List<GTTblProjectEnvAddDto> TblCedProjectEnvAddDto
    {
        get => _tblCedProjectEnvAddDto ?? (_tblCedProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblCedProjectEnvAddCache());
        set => _tblCedProjectEnvAddDto = value;
    }

    public List<GTComputerEntity> TblComputerDto
    {
        get => _tblComputerDto ?? (_tblComputerDto = GTDataBase.GetCacheCreate().CreateComputerCache());
        set => _tblComputerDto = value;
    }

    public List<GTCreoLicFilesDto> TblCreoLicFilesDto
    {
        get => _tblCreoLicFiles ?? (_tblCreoLicFiles = GTDataBase.GetCacheCreate().CreateCreoLicFilesCache());
        set => _tblCreoLicFiles = value;
    }

    public List<GTCreoLicServerDto> TblCreoLicServerDto
    {
        get => _tblCreoLicServer ?? (_tblCreoLicServer = GTDataBase.GetCacheCreate().CreateCreoLicServerCache());
        set => _tblCreoLicServer = value;
    }

    public List<GTCustomUserGroupAssocEntity> TblCustomUserGroupAssocDto
    {
        get => _tblCustomUserGroupAssocDto ?? (_tblCustomUserGroupAssocDto = GTDataBase.GetCacheCreate().CreateCustomUserGroupAssocCache());
        set => _tblCustomUserGroupAssocDto = value;
    }

    public List<GTFreeStyleProjectDto> TblFreeStyleProjectDto
    {
        get => _tblFreeStyleProjectDto ?? (_tblFreeStyleProjectDto = GTDataBase.GetCacheCreate().CreateFreeStyleProjectEntityCache());
        set => _tblFreeStyleProjectDto = value;
    }

    public List<GARDENORLicServer> TblGardenorLicServer
    {
        get => _tblGardenorLicServer ?? (_tblGardenorLicServer = GTDataBase.GetCacheCreate().CreateGardenorLicServerCache());
        set => _tblGardenorLicServer = value;
    }

    /// <summary>
    /// ClearAllCache ends by reloading _tblGardenorStatusDto, so after a clear this getter finds a
    /// list already in place unless that reload returned null. The getter itself calls
    /// CreateGardenorStatiCache only before the first clear or fill, or after the setter stored
    /// null.
    /// </summary>
    public List<GTGardenorStatusEntity> TblGardenorStatusDto
    {
        get => _tblGardenorStatusDto ?? (_tblGardenorStatusDto = GTDataBase.GetCacheCreate().CreateGardenorStatiCache());
        set => _tblGardenorStatusDto = value;
    }

    public List<GTTblInvContentCenterLibDto> TblInvContentCenterLibDto
    {
        get => _tblInvContentCenterLibDto ?? (_tblInvContentCenterLibDto = GTDataBase.GetCacheCreate().CreateInvContentCenterLibCache());
        set => _tblInvContentCenterLibDto = value;
    }

    public List<IGTInvProject> TblInventorProjectDto
    {
        get => _tblInventorProjectDto ?? (_tblInventorProjectDto = GTDataBase.GetCacheCreate().CreateTblInventorProjectCache());
        set => _tblInventorProjectDto = value;
    }

    public List<GTTblProjectEnvAddDto> TblInventorProjectEnvAddDto
    {
        get => _tblInventorProjectEnvAddDto ?? (_tblInventorProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblInventorProjectEnvAddCache());
        set => _tblInventorProjectEnvAddDto = value;
    }

    public List<GTTblInvProjectPathLibDto> TblInvProjectPathLibDto
    {
        get => _tblInvProjectPathLibDto ?? (_tblInvProjectPathLibDto = GTDataBase.GetCacheCreate().CreateInvProjectPathLibCache());
        set => _tblInvProjectPathLibDto = value;
    }

    public List<GTTblInvProteinLibDto> TblInvProteinLibDto
    {
        get => _tblInvProteinLibDto ?? (_tblInvProteinLibDto = GTDataBase.GetCacheCreate().CreateInvProteinLibCache());
        set => _tblInvProteinLibDto = value;
    }

    public List<GTLdapQueryEntity> TblLdapQueryDto
    {
        get => _tblLdapQueryDto ?? (_tblLdapQueryDto = GTDataBase.GetCacheCreate().CreateLdapQueryCache());
        set => _tblLdapQueryDto = value;
    }

    /// <summary>
    /// Despite its general name, this property holds GTCreoProjectDto items from
    /// CreateProjectsCache. The Ced, Inventor, SolidWorks, AutoCad and free-style project lists
    /// each have their own field and loader, so none of them is reached through this property.
    /// </summary>
    public List<GTCreoProjectDto> TblProjectDto
    {
        get => _tblProjectDto ?? (_tblProjectDto = GTDataBase.GetCacheCreate().CreateProjectsCache());
        set => _tblProjectDto = value;
    }

    /// <summary>
    /// This is the GTTblProjectEnvAddDto list that pairs with TblProjectDto, loaded by
    /// CreateProjectenvaddCache. The per-program env-add lists above each use a loader of their
    /// own.
    /// </summary>
    public List<GTTblProjectEnvAddDto> TblProjectenvaddDto
    {
        get => _tblProjectenvaddDto ?? (_tblProjectenvaddDto = GTDataBase.GetCacheCreate().CreateProjectenvaddCache());
        set => _tblProjectenvaddDto = value;
    }

    public List<GTPsfFileAggregationEntity> TblPsfFileGroupAggregationDto
    {
        get => _tblPsfFileGroupAggregationDto ?? (_tblPsfFileGroupAggregationDto = GTDataBase.GetCacheCreate().CreateTblPsfFileGroupAggregationCache());
        set => _tblPsfFileGroupAggregationDto = value;
    }

    public List<GTShadowCustomGroupEntity> TblShadowCustomGroupDto
    {
        get => _tblShadowCustomGroupDto ?? (_tblShadowCustomGroupDto = GTDataBase.GetCacheCreate().CreateShadowCustomGroupCache());
        set => _tblShadowCustomGroupDto = value;
    }

    public List<GTShadowCustomUserEntity> TblShadowCustomUserDto
    {
        get => _tblShadowCustomUserDto ?? (_tblShadowCustomUserDto = GTDataBase.GetCacheCreate().CreateShadowCustomUserCache());
        set => _tblShadowCustomUserDto = value;
    }

    public List<GTShadowUserEntity> TblShadowUserDto
    {
        get => _tblShadowUserDto ?? (_tblShadowUserDto = GTDataBase.GetCacheCreate().CreateShadowUsersCache());
        set => _tblShadowUserDto = value;
    }

    public List<IGTSwxProject> TblSolidWorksProjectDto
    {
        get => _tblSolidWorksProjectDto ?? (_tblSolidWorksProjectDto = GTDataBase.GetCacheCreate().CreateTblSolidWorksProjectCache());
        set => _tblSolidWorksProjectDto = value;
    }

    public List<GTTblProjectEnvAddDto> TblSolidWorksProjectEnvAddDto
    {
        get => _tblSolidWorksProjectEnvAddDto ?? (_tblSolidWorksProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblSolidWorksProjectEnvAddCache());
        set => _tblSolidWorksProjectEnvAddDto = value;
    }

    public List<GTSyncServerDto> TblSyncserverDto
    {
        get => _tblSyncserverDto ?? (_tblSyncserverDto = GTDataBase.GetCacheCreate().CreateSyncServerCache());
        set => _tblSyncserverDto = value;
    }

    public List<GTTblSystemEnvAddDto> TblSystemenvaddDto
    {
        get => _tblSystemenvaddDto ?? (_tblSystemenvaddDto = GTDataBase.GetCacheCreate().CreateSystemEnvAddCache());
        set => _tblSystemenvaddDto = value;
    }

    /// <summary>
    /// This property exposes the standard system environments as IGTStandardSystemEnvs.
    /// AcadSystemEnv, CedSystemEnv, CreoSystemEnv, InvSystemEnv and SwxSystemEnv are separate
    /// fields with separate loaders, and TblSystemenvaddDto holds the GTTblSystemEnvAddDto items
    /// from CreateSystemEnvAddCache.
    /// </summary>
    public List<IGTStandardSystemEnvs> TblSystemenvDto
    {
        get => _tblSystemenvDto ?? (_tblSystemenvDto = GTDataBase.GetCacheCreate().CreateSystemEnvCache());
        set => _tblSystemenvDto = value;
    }

    public List<GTUnitDto> TblUnitDto
    {
        get => _tblUnitDto ?? (_tblUnitDto = GTDataBase.GetCacheCreate().CreateUnitsCache());
        set => _tblUnitDto = value;
    }

    public List<GTUserEntity> TblUserDto
    {
        get => _tblUserDto ?? (_tblUserDto = GTDataBase.GetCacheCreate().CreateUserCache());
        set => _tblUserDto = value;
    }

    /// <summary>
    /// This is the last cached table. Adding a new one takes a field, a property like this one, a
    /// reset in ClearAllCache and a load in FillAllCache. Without the reset, a clear leaves that
    /// table's old list in place and later reads never reload it.
    /// </summary>
    public List<GTUserRightGroupAssocEntity> TblUserRightGroupAssociationDto
    {
        get => _tblUserRightGroupAssociationDto ?? (_tblUserRightGroupAssociationDto = GTDataBase.GetCacheCreate().CreateUserRightGroupsCache());
        set => _tblUserRightGroupAssociationDto = value;
    }

    #endregion

    #region Ctors

    /// <summary>
    /// Both registrations pass this as the recipient and end in ClearAllCache, so no list is loaded
    /// during construction. The first read of each property, or a FillAllCache call, triggers the
    /// database work.
    /// </summary>
    public GTDataBaseCache()
    {
        // When a GTDatabaseLoaded message arrives, ClearCache drops every list. Any list read
        // before that message is then reloaded on its next read instead of staying as it was.
        GTMessenger.Register<GTDatabaseLoaded>(this, ClearCache);
        // StartClearCache ignores the contents of the message, so every GTClearCacheMessage clears
        // all lists and none is cleared on its own.
        GTMessenger.Register<GTClearCacheMessage>(this, StartClearCache);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets all 45 fields to null, so each property reloads on its next get. Lists already handed
    /// to callers keep their contents but are no longer reached through this cache. Apart from the
    /// status list at the end, no loader runs here, so the database cost of a clear moves to the
    /// first reads afterwards.
    /// </summary>
    public void ClearAllCache()
    {
        _tblPsfFileGroupAggregationDto = null;
        _tblGardenorStatusDto = null;
        _tblCreoLicFiles = null;
        _tblCreoLicServer = null;
        _tblLdapQueryDto = null;
        _tblAccessGroupDto = null;
        _tblAccessGroupUsageDto = null;
        _tblAccessGroupMembersDto = null;
        _tblShadowUserDto = null;
        _tblUnitDto = null;
        _tblUserRightGroupAssociationDto = null;
        _tblComputerDto = null;
        _tblGardenorLicServer = null;
        _tblProjectDto = null;
        _tblProjectenvaddDto = null;
        _tblSyncserverDto = null;
        _tblSystemenvDto = null;
        _tblSystemenvaddDto = null;
        _tblUserDto = null;
        _tblFreeStyleProjectDto = null;
        _tblMultiUnitAggregationDto = null;
        _tblCustomProjectGroupAssociationDto = null;
        _tblCustomProjectGroupDto = null;
        _tblCedProjectDto = null;
        _tblCedProjectEnvAddDto = null;
        _roleRightDto = null;
        _tblSolidWorksProjectDto = null;
        _tblSolidWorksProjectEnvAddDto = null;

        _tblInventorProjectDto = null;
        _tblInventorProjectEnvAddDto = null;
        _tblAcadSystemEnv = null;
        _tblAutoCadProjectDto = null;
        _tblAutoCadProjectEnvAddDto = null;
        _tblGitUserDto = null;
        _tblCedSystemEnv = null;
        _tblCreoSystemEnv = null;
        _tblInvSystemEnv = null;
        _tblSwxSystemEnv = null;
        _tblInvProteinLibDto = null;
        _tblInvProjectPathLibDto = null;
        _tblInvContentCenterLibDto = null;
        _tblShadowCustomUserDto = null;
        _tblShadowCustomGroupDto = null;
        _tblCustomUserGroupAssocDto = null;
        _tblPrjUnitAggregationDto = null;
        // The status list is nulled above and reloaded here, making it the one list that is filled
        // straight after a clear rather than on first read. This line runs a database load on
        // every clear, including each clear triggered by a message.
        _tblGardenorStatusDto = GTDataBase.GetCacheCreate().CreateGardenorStatiCache();
    }

    /// <summary>
    /// Loads all 45 lists in one pass and overwrites whatever is cached, including lists stored
    /// through a setter. Each line calls GTDataBase.GetCacheCreate() again before its loader. The
    /// loads run in order, so if one throws, the fields assigned before it keep their new lists and
    /// the fields after it keep their previous values.
    /// </summary>
    public void FillAllCache()
    {
        _tblPsfFileGroupAggregationDto = GTDataBase.GetCacheCreate().CreateTblPsfFileGroupAggregationCache();
        _tblGardenorStatusDto = GTDataBase.GetCacheCreate().CreateGardenorStatiCache();
        _tblCreoLicFiles = GTDataBase.GetCacheCreate().CreateCreoLicFilesCache();
        _tblCreoLicServer = GTDataBase.GetCacheCreate().CreateCreoLicServerCache();
        _tblLdapQueryDto = GTDataBase.GetCacheCreate().CreateLdapQueryCache();
        _tblAccessGroupDto = GTDataBase.GetCacheCreate().CreateAccessGroupsCache();
        _tblAccessGroupUsageDto = GTDataBase.GetCacheCreate().CreateAccessGroupUsagesCache();
        _tblAccessGroupMembersDto = GTDataBase.GetCacheCreate().CreateGroupMembersCache();
        _tblShadowUserDto = GTDataBase.GetCacheCreate().CreateShadowUsersCache();
        _tblUnitDto = GTDataBase.GetCacheCreate().CreateUnitsCache();
        _tblUserRightGroupAssociationDto = GTDataBase.GetCacheCreate().CreateUserRightGroupsCache();
        _tblComputerDto = GTDataBase.GetCacheCreate().CreateComputerCache();
        _tblGardenorLicServer = GTDataBase.GetCacheCreate().CreateGardenorLicServerCache();
        _tblProjectDto = GTDataBase.GetCacheCreate().CreateProjectsCache();
        _tblProjectenvaddDto = GTDataBase.GetCacheCreate().CreateProjectenvaddCache();
        _tblSyncserverDto = GTDataBase.GetCacheCreate().CreateSyncServerCache();
        _tblSystemenvDto = GTDataBase.GetCacheCreate().CreateSystemEnvCache();
        _tblSystemenvaddDto = GTDataBase.GetCacheCreate().CreateSystemEnvAddCache();
        _tblUserDto = GTDataBase.GetCacheCreate().CreateUserCache();
        _tblFreeStyleProjectDto = GTDataBase.GetCacheCreate().CreateFreeStyleProjectEntityCache();
        _tblMultiUnitAggregationDto = GTDataBase.GetCacheCreate().CreateMultiUnitUnitAggregationDtoCache();
        _tblCustomProjectGroupAssociationDto = GTDataBase.GetCacheCreate().CreateCustomProjectGroupAssociationDtoCache();
        _tblCustomProjectGroupDto = GTDataBase.GetCacheCreate().CreateProjectGroupingCache();
        _tblCedProjectDto = GTDataBase.GetCacheCreate().CreateTblCedProjectCache();
        _tblCedProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblCedProjectEnvAddCache();
        _roleRightDto = GTDataBase.GetCacheCreate().CreateRoleRightDtoCache();
        _tblSolidWorksProjectDto = GTDataBase.GetCacheCreate().CreateTblSolidWorksProjectCache();
        _tblSolidWorksProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblSolidWorksProjectEnvAddCache();
        _tblInventorProjectDto = GTDataBase.GetCacheCreate().CreateTblInventorProjectCache();
        _tblInventorProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblInventorProjectEnvAddCache();
        _tblAcadSystemEnv = GTDataBase.GetCacheCreate().CreateAcadSystemEnvCache();
        _tblAutoCadProjectDto = GTDataBase.GetCacheCreate().CreateTblAutoCadProjectCache();
        _tblAutoCadProjectEnvAddDto = GTDataBase.GetCacheCreate().CreateTblAutoCadProjectEnvAddCache();
        _tblGitUserDto = GTDataBase.GetCacheCreate().CreateGitUserCache();
        _tblCedSystemEnv = GTDataBase.GetCacheCreate().CreateCedSystemEnvCache();
        _tblCreoSystemEnv = GTDataBase.GetCacheCreate().CreateCreoSystemEnvCache();
        _tblInvSystemEnv = GTDataBase.GetCacheCreate().CreateInvSystemEnvCache();
        _tblSwxSystemEnv = GTDataBase.GetCacheCreate().CreateSwxSystemEnvCache();
        _tblInvProteinLibDto = GTDataBase.GetCacheCreate().CreateInvProteinLibCache();
        _tblInvProjectPathLibDto = GTDataBase.GetCacheCreate().CreateInvProjectPathLibCache();
        _tblInvContentCenterLibDto = GTDataBase.GetCacheCreate().CreateInvContentCenterLibCache();
        _tblShadowCustomUserDto = GTDataBase.GetCacheCreate().CreateShadowCustomUserCache();
        _tblShadowCustomGroupDto = GTDataBase.GetCacheCreate().CreateShadowCustomGroupCache();
        _tblCustomUserGroupAssocDto = GTDataBase.GetCacheCreate().CreateCustomUserGroupAssocCache();
        // Every field that ClearAllCache nulls is also assigned in this method, and each
        // assignment uses the same loader as the field's property getter.
        _tblPrjUnitAggregationDto = GTDataBase.GetCacheCreate().CreatePrjUnitAggregationDtoCache();
    }

    /// <summary>
    /// The signature matches the messenger's (recipient, message) callback. Both arguments are
    /// ignored, so the handler always clears everything.
    /// </summary>
    private void ClearCache(object recipient, GTDatabaseLoaded obj) => ClearAllCache();

    /// <summary>
    /// This handler works the same way as ClearCache but takes GTClearCacheMessage. Each message
    /// type needs a method with a matching parameter type, and both methods forward to
    /// ClearAllCache.
    /// </summary>
    private void StartClearCache(object recipient, GTClearCacheMessage message) => ClearAllCache();

    #endregion
}
