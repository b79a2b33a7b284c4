/*
 * Read-side database contract made of bool queries, one count, and getters that return single DTOs
 * or entities, List<T>, IEnumerable<T>, a dictionary or nested lists. Units, groups and computers
 * are addressed by long ids, while some user and group lookups take string ids or names. It also
 * carries cache reset, with a default non-generic overload that forwards to the generic one.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB;

public interface IGTDataBaseRead
{
    /// <summary>
    /// Both arguments are longs with the ancestor first; swapping them still compiles.
    /// </summary>
    bool CheckChildUnitIsInTree(long ancestorId, long unitId);
    /// <summary>
    /// Despite its Check name this returns a list of entities, not a bool.
    /// </summary>
    List<GTMultiUnitEntity> CheckChildUnitIsLeaf(long intId);
    /// <summary>
    /// Like most project lookups here, this addresses a project by its long id together with
    /// GTProjectType; GetPrjEnvSettings and GetFreeStyleProjectById are the exceptions.
    /// </summary>
    bool CheckEveryoneForProject(long prjId, GTProjectType prjType);

    /// <summary>
    /// roleId is long?, so callers can pass null without a cast.
    /// </summary>
    bool CheckIsRoleMember(long? roleId, List<long> currentMemberIds,
        GTAccessType accessType);

    bool CheckPrjStandardAccess(long prjId, GTProjectType prjType);
    bool ComputerNameExists(long ownId, string name);
    long CountProjectConfigRights();

    GTTblAccessGroupDto GetAccessGroupById(long id);
    /// <summary>
    /// The second parameter is named unit but has the enum type GTAccessGroupType, the same pairing
    /// with an id that GetChildItems and GetPsfKeyUsage use.
    /// </summary>
    GTTblAccessGroupDto GetAccessGroupForGroup(long unitIntId, GTAccessGroupType unit);
    List<GTTblAccessGroupDto> GetAllAccessGroups();
    List<GTAccessGroupUsageEntity> GetAllAccessGroupUsages();
    IEnumerable<GTUnitDto> GetAllAlwaysLastUnits();
    IEnumerable<GTTblAccessGroupDto> GetAllAuthorizationGroupViewModel();
    IEnumerable<long> GetAllChildUnits();
    List<GTComputerEntity> GetAllComputer();
    IEnumerable<GTSimpleGroupEntryDto> GetAllComputerAsList();
    List<GTAccessGroupMemberEntity> GetAllGroupMembers();
    /// <summary>
    /// Has the same signature as GetGroupsForGrouping. Likewise GetAllProjectGroupingAssoc and
    /// GetProjectGroupingAssoc, GetAllSyncServer and GetSyncServers, and GetAllSystemEnv and
    /// GetSysEnvs share parameters and return types, so only the name separates each pair.
    /// </summary>
    List<GTCustomProjectGroupAssocEntity> GetAllGroupsForGrouping(long id, GTProjectType projectType);
    List<GARDENORLicServer> GetAllGardenorLicServer();
    IEnumerable<GTGardenorStatusEntity> GetAllGardenorStati();
    List<GTLdapQueryEntity> GetAllLdapQuery();

    IEnumerable<GTSimpleGroupEntryDto>
        GetAllNamedComputerNotInGroupAsList(long groupId);

    IEnumerable<GTSimpleGroupEntryDto>
        GetAllNamedUsersNotInGroupAsList(long groupId);

    List<GTTblProjectEnvAddDto> GetAllProjectenvadd();
    List<GTCustomProjectGroupAssocEntity> GetAllProjectGroupingAssoc();
    List<GTCreoProjectDto> GetAllProjects();
    IEnumerable<GTSimpleProjectDto> GetAllProjectsNotRestricted();
    IEnumerable<GTSimpleProjectDto> GetAllProjectsRestricted();
    List<GTRoleRightDto> GetAllRightGroupsRights();
    List<GTTreeViewUnitItemDto> GetAllRootUnits();
    List<GTShadowUserEntity> GetAllShadowUsers();
    List<GTSyncServerDto> GetAllSyncServer();
    List<IGTStandardSystemEnvs> GetAllSystemEnv();
    List<GTTblSystemEnvAddDto> GetAllSystemEnvAdd();
    IEnumerable<GTUnitDto> GetAllUnits();
    IEnumerable<string> GetAllUnitTypes();
    List<GTUserEntity> GetAllUser();
    List<GTUserRightGroupAssocEntity> GetAllUserRightGroups();
    IEnumerable<GTSimpleGroupEntryDto> GetAllUsersAsList();
    IEnumerable<GTSimpleGroupEntryDto> GetAllUsersNotInUnitAsList();
    /// <summary>
    /// Like GetCurrentComputerIds, GetCurrentUserIds and GetLdapQueryIdsForCurrentUser, this takes
    /// no argument, so its result rests on state held by the implementation, not on anything the
    /// caller passes.
    /// </summary>
    List<long> GetAuthGroupIdsForCurrentUser();
    bool GetCanBeAlwaysLastUnit(long unitId);
    IEnumerable<GTTreeViewPrjItemDto> GetChildItems(long id, GTAccessGroupType type);
    IEnumerable<string> GetChildTypes(long id);
    GTTreeViewUnitItemDto GetChildUnit(long ancestorId, long level);
    IEnumerable<GTTreeViewUnitItemDto> GetChildUnits(long id);
    IEnumerable<string> GetComputerForProject(long prjId, GTProjectType prjType);
    IEnumerable<GTComputerEntity> GetComputerForUnit(long unitId);
    IEnumerable<GTConfigGroup> GetConfigGroups();
    List<long> GetCurrentComputerIds();
    /// <summary>
    /// Returns a single server object although the name is plural.
    /// </summary>
    GARDENORLicServer GetCurrentLicServers();

    IEnumerable<GTTreeViewUnitItemDto> GetCurrentUnits(GTTreeViewUnitItemDto lastUnit);

    List<long> GetCurrentUserIds();
    GTShadowCustomGroupEntity GetCustomAuthGroupById(long groupId);
    IEnumerable<GTShadowCustomGroupEntity> GetCustomAuthGroups(long roleId);
    IEnumerable<string> GetCustomAuthGroupsForProject(long prjId, GTProjectType prjType);
    IEnumerable<string> GetCustomAuthGroupsForUnit(long unitId);
    /// <summary>
    /// userId here is a string, while most ids in this interface are long;
    /// GetUserRightsForAuthGroup and GetUsersForCustomAuthGroup also take string ids.
    /// </summary>
    IEnumerable<string> GetCustomAuthGroupsForUser(string userId);
    IEnumerable<GTTblSystemEnvAddDto> GetEnvSettings(long systemEnvId);
    IEnumerable<GTTblSystemEnvAddDto> GetEnvSettingsForUnit(long currentUnitIntId);
    IEnumerable<GTRoleRightDto> GetEverybodyRights();
    GTFreeStyleProjectDto GetFreeStyleProjectById(long id);
    List<GTFreeStyleProjectDto> GetFreeStyleProjects();
    GTGitUserDTO GetGitCredentials();
    List<GTCustomProjectGroupAssocEntity> GetGroupsForGrouping(long id, GTProjectType projectType);
    GARDENORLicServer GetGardenorLicServer(long envId);
    IEnumerable<string> GetLdapForUnit(long unitId);
    IEnumerable<GTLdapQueryEntity> GetLdapQueries(long groupId);
    IEnumerable<string> GetLdapQueriesForProject(long prjId, GTProjectType prjType);
    List<long> GetLdapQueryIdsForCurrentUser();

    IEnumerable<GTSimpleGroupEntryDto>
        GetNamedComputerGroupsEntriesAsList(long id);

    IEnumerable<GTSimpleGroupEntryDto>
        GetNamedUserGroupsEntriesAsList(long id);

    /// <summary>
    /// Takes a System.Type rather than GTProjectType, unlike the other project lookups, so the
    /// compiler cannot limit the argument to project types.
    /// </summary>
    IEnumerable<GTTblProjectEnvAddDto> GetPrjEnvSettings(long prjId, Type t);

    /// <summary>
    /// Returns a dictionary keyed by string whose values are lists; reading a missing key through
    /// the indexer throws KeyNotFoundException, so use TryGetValue when a key may be absent.
    /// </summary>
    Dictionary<string, List<IGTProjectConfiguration>>
        GetProjectForUser(string userName);

    IEnumerable<GTProjectGroupingDto> GetProjectGrouping();
    List<GTCustomProjectGroupAssocEntity> GetProjectGroupingAssoc();
    List<GTCustomProjectGroupAssocEntity> GetProjectsForCustomGroup(long customGroupId);

    IEnumerable<GTSimpleProjectDto> GetProjectsForCustomGroupAsSimpleGroup(
        long groupIntId);

    IEnumerable<GTPsfKeyUsageDto> GetPsfKeyUsage(long id,
        GTAccessGroupType type);

    IEnumerable<GTRoleRightDto> GetRightGroupRights(long groupId);
    /// <summary>
    /// Nested lists of nullable longs, so each element needs a null check before use.
    /// </summary>
    List<List<long?>> GetRolesPerPrjAggregation(long prjId, GTProjectType prjType);
    GTShadowUserEntity GetShadowUser(string sid);
    GTSyncServerDto GetSyncServer(long id);
    List<GTSyncServerDto> GetSyncServers();
    List<IGTStandardSystemEnvs> GetSysEnvs();
    GTUnitDto GetUnitById(long id);
    GTUnitDto GetUnitGroup(long configGroupId);
    GTUserEntity GetUserById(long userId);
    GTUserEntity GetUserByName(string userName);
    IEnumerable<GTRoleRightDto> GetUserRights(string userName);
    IEnumerable<GTRoleRightDto> GetUserRightsForAuthGroup(string userId);
    IEnumerable<GTRoleRightDto> GetUserRightsForComputer(string name);
    IEnumerable<GTRoleRightDto> GetUserRightsForLdap();
    IEnumerable<GTShadowCustomUserEntity> GetUsersForCustomAuthGroup(string groupId);
    IEnumerable<string> GetUsersForProject(long prjId, GTProjectType prjType);
    IEnumerable<GTUserEntity> GetUsersForUnit(long unitId);
    bool HasLdapQueries();
    void ResetCache<T>(Type type);

    /// <summary>
    /// A default interface method: ResetCache(typeof(X)) forwards to
    /// ResetCache&lt;object&gt;(typeof(X)). Implementations get it unless they define their own,
    /// and the inherited version is reachable only through the interface type.
    /// </summary>
    void ResetCache(Type type) => ResetCache<object>(type);

    /// <summary>
    /// Takes the caller's own id alongside the name, as ComputerNameExists does.
    /// </summary>
    bool UsernameExists(long ownId, string name);
}
