/*
 * Removal operations, addressed mostly by long ids and some by DTO or entity. Only
 * DeleteEnvSetting, which returns a bool, and DeleteFreeStyleProjectById, which returns a DTO,
 * give anything back.
 */
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;

namespace GARDENOR.Shared.DB;

public interface IGTDataBaseDelete
{
    void ClearComputers();
    void ClearUsers();
    void DeleteAccessGroup(GTTblAccessGroupDto groupToDelete);
    void DeleteAuthGroupAssoc(long groupId, long roleId, GTAccessType accessType);
    void DeleteComputer(long id);
    bool DeleteEnvSetting(GTTblSystemEnvAddDto itemToDelete);
    GTFreeStyleProjectDto DeleteFreeStyleProjectById(long id);
    void DeleteProjectGrouping(GTProjectGroupingDto key);
    void DeleteQueryString(GTLdapQueryEntity entry);
    void DeleteQueryStringById(long queryId);
    void DeleteSyncServer(long srvIntId);
    void DeleteUnit(long groupId);
    void DeleteUser(long id);
    /// <summary>
    /// The member id comes first and the role id second, as in RemoveUserFromRole and
    /// RemoveUserFromRightGroup; both are longs, so swapping them still compiles.
    /// </summary>
    void RemoveComputerFromRole(long cid, long rid);
    void RemoveProjectFromTree(long id, GTProjectType prjType);
    void RemoveProjFromGrouping(GTProjectGroupingDto currentGrouping, IGTGenericProject selectedPrj);
    void RemoveUserFromRightGroup(long userId, long groupId);

    void RemoveUserFromRole(long uid, long rid);
}
