/*
 * Declares one parameterless factory per cached data set. Each returns a List of DTOs, entities or
 * interface types covering users, groups, computers, licence servers, units, projects, and
 * per-application environment and project settings. Since no member takes arguments, nothing a
 * caller passes can narrow a result, and a List return lets callers add or remove items in what
 * they receive. Method names do not always match element types, so go by the return types when
 * mapping a method to its data.
 */
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.DTO;
using Shared.DB.Model;

namespace GARDENOR.Shared.DB;

public interface IGTDataBaseCache
{
    List<IGTAcadSystemEnvs> CreateAcadSystemEnvCache();

    List<GTTblAccessGroupDto> CreateAccessGroupsCache();

    List<GTAccessGroupUsageEntity> CreateAccessGroupUsagesCache();

    List<IGTCedSystemEnvs> CreateCedSystemEnvCache();

    List<GTComputerEntity> CreateComputerCache();

    List<GTCreoLicFilesDto> CreateCreoLicFilesCache();

    List<GTCreoLicServerDto> CreateCreoLicServerCache();

    List<IGTCreoSystemEnvs> CreateCreoSystemEnvCache();

    /// <summary>
    /// Despite Dto in its name this returns entity objects, as
    /// CreateMultiUnitUnitAggregationDtoCache does.
    /// </summary>
    List<GTCustomProjectGroupAssocEntity> CreateCustomProjectGroupAssociationDtoCache();

    List<GTCustomUserGroupAssocEntity> CreateCustomUserGroupAssocCache();

    List<GTFreeStyleProjectDto> CreateFreeStyleProjectEntityCache();

    List<GTGitUserDTO> CreateGitUserCache();

    List<GTAccessGroupMemberEntity> CreateGroupMembersCache();

    List<GARDENORLicServer> CreateGardenorLicServerCache();

    List<GTGardenorStatusEntity> CreateGardenorStatiCache();

    List<GTTblInvContentCenterLibDto> CreateInvContentCenterLibCache();

    List<GTTblInvProjectPathLibDto> CreateInvProjectPathLibCache();

    List<GTTblInvProteinLibDto> CreateInvProteinLibCache();

    List<IGTInvSystemEnvs> CreateInvSystemEnvCache();

    List<GTLdapQueryEntity> CreateLdapQueryCache();

    List<GTMultiUnitEntity> CreateMultiUnitUnitAggregationDtoCache();

    List<GTTblPrjUnitAggregation> CreatePrjUnitAggregationDtoCache();

    /// <summary>
    /// One of five methods returning List&lt;GTTblProjectEnvAddDto&gt;, alongside the AutoCad, Ced,
    /// Inventor and SolidWorks EnvAdd variants, so the element type alone does not show which
    /// method produced a list.
    /// </summary>
    List<GTTblProjectEnvAddDto> CreateProjectenvaddCache();

    List<GTProjectGroupingDto> CreateProjectGroupingCache();

    /// <summary>
    /// Returns GTCreoProjectDto although the name carries no application prefix, unlike the
    /// Tbl...ProjectCache methods for the other applications.
    /// </summary>
    List<GTCreoProjectDto> CreateProjectsCache();

    List<GTRoleRightDto> CreateRoleRightDtoCache();

    List<GTShadowCustomGroupEntity> CreateShadowCustomGroupCache();

    List<GTShadowCustomUserEntity> CreateShadowCustomUserCache();

    List<GTShadowUserEntity> CreateShadowUsersCache();

    List<IGTSwxSystemEnvs> CreateSwxSystemEnvCache();

    List<GTSyncServerDto> CreateSyncServerCache();

    List<GTTblSystemEnvAddDto> CreateSystemEnvAddCache();

    List<IGTStandardSystemEnvs> CreateSystemEnvCache();

    List<IGTAcadProject> CreateTblAutoCadProjectCache();

    List<GTTblProjectEnvAddDto> CreateTblAutoCadProjectEnvAddCache();

    /// <summary>
    /// Returns a concrete DTO list, while the AutoCad, Inventor and SolidWorks project caches
    /// return interface-typed lists.
    /// </summary>
    List<GTTblCedProjectDTO> CreateTblCedProjectCache();

    List<GTTblProjectEnvAddDto> CreateTblCedProjectEnvAddCache();

    List<IGTInvProject> CreateTblInventorProjectCache();

    List<GTTblProjectEnvAddDto> CreateTblInventorProjectEnvAddCache();

    List<GTPsfFileAggregationEntity> CreateTblPsfFileGroupAggregationCache();

    List<IGTSwxProject> CreateTblSolidWorksProjectCache();

    List<GTTblProjectEnvAddDto> CreateTblSolidWorksProjectEnvAddCache();

    List<GTUnitDto> CreateUnitsCache();

    List<GTUserEntity> CreateUserCache();

    List<GTUserRightGroupAssocEntity> CreateUserRightGroupsCache();
}
