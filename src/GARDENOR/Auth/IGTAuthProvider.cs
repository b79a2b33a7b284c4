/*
 * Declares what an authorization provider must offer: it checks an auth group's rights on projects
 * and units, lists groups, their users and the current user's group ids, and saves or removes
 * links between groups and roles.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.DB.Enums;
using GARDENOR.ValidationContext;

namespace GARDENOR.Auth;

#region Using Directives
using Shared.DB.DTO;
#endregion

#region Template

    public interface IGTAuthProvider {
        #region Properties

        public string ProviderName { get; }

        #endregion

        #region Methods

        bool AuthGroupHasProjectRights(long prjId, GTProjectType prjType);
        bool AuthGroupHasUnitRights(long unitId);
        GTAccessType GetAccessType();
        IEnumerable<GTSimpleGroupEntryDto> GetAllUsersForAuthGroup(string? groupName, long groupId);
        List<long> GetAuthGroupIdsForCurrentUser();
        IEnumerable<GTSimpleAuthGroupDto> GetAuthGroups(long roleId);
        IEnumerable<GTRoleRightDto> GetUserRightsForAuthGroup(GTUserContext userContext);
        void RemoveAuthGroupAssoc(long groupId, long roleId);
        void RemoveAuthGroupFromRole(long groupId, long roleId);
        /// <summary>
        /// The nullable return means a save can yield no group, so callers must handle null.
        /// </summary>
        GTSimpleAuthGroupDto? SaveAuthGroup(GTSimpleAuthGroupDto dto, long roleId);

        #endregion
    }

#endregion
