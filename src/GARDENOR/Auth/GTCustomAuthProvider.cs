/*
 * Implements IGTAuthProvider for custom auth groups kept in the SUT database, and does every read
 * and write through SutDbContext.Db. The three contexts arrive as Lazy handles from
 * GTContextProvider.LazyLoadContext, so none is resolved until a property first reads .Value.
 * Rights checks compare the group names tied to a project or unit with the current user's group
 * names. The save, remove and list methods translate between GTSimpleAuthGroupDto and
 * GTShadowCustomGroupEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using Shared.DB.Enums;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using GARDENOR.ValidationContext;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Patterns.Threading;

namespace GARDENOR.Auth
{
    public class GTCustomAuthProvider : IGTAuthProvider
    {
        private readonly Lazy<GTSutDatabaseContext> _sutDbContext;
        private readonly Lazy<GTUserContext> _userContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContext;

        /// <summary>
        /// Leaves ProviderName null; only the string constructor sets it.
        /// </summary>
        public GTCustomAuthProvider(): base()
        {
            _sutDbContext = GTContextProvider.LazyLoadContext.SutDbContext;
            _userContext = GTContextProvider.LazyLoadContext.UserContext;
            _userDbContext = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        }
        public string ProviderName { get; }
        protected GTSutDatabaseContext SutDbContext => _sutDbContext.Value;

        
        private GTUserContext UserContext => _userContext.Value;

        protected GTUserDatabaseContext UserDbContext => _userDbContext.Value;

        public GTCustomAuthProvider(string providerName)
        {
            _sutDbContext = GTContextProvider.LazyLoadContext.SutDbContext;
            _userContext = GTContextProvider.LazyLoadContext.UserContext;
            _userDbContext = GTContextProvider.LazyLoadContext.UserDatabaseContext;
            ProviderName = providerName;
        }

        /// <summary>
        /// Returns true when the project and the current user share at least one group name.
        /// Project groups {A, B} and user groups {B} give true, and an empty list on either side
        /// gives false. With no current user, a null id is passed to the user-group lookup.
        /// </summary>
        public bool AuthGroupHasProjectRights(long prjId, GTProjectType prjType)
        {
            IEnumerable<string> authGroupsForProject = SutDbContext.Db.GetCustomAuthGroupsForProject(prjId, prjType);
            IEnumerable<string> groupsForUser =
                SutDbContext.Db.GetCustomAuthGroupsForUser(UserContext.CurrentUser?.Id);
            return authGroupsForProject.ToArray().Any(x => groupsForUser.Contains(x));
        }

        /// <summary>
        /// Same intersection test as AuthGroupHasProjectRights, but the candidate groups come from
        /// the unit.
        /// </summary>
        public bool AuthGroupHasUnitRights(long unitId)
        {
            IEnumerable<string> authGroupsForProject = SutDbContext.Db.GetCustomAuthGroupsForUnit(unitId);
            IEnumerable<string> groupsForUser =
                SutDbContext.Db.GetCustomAuthGroupsForUser(UserContext.CurrentUser?.Id);
            return authGroupsForProject.ToArray().Any(x => groupsForUser.Contains(x));
        }

        public GTAccessType GetAccessType()
        {
            return GTAccessType.AuthProvider;
        }

        /// <summary>
        /// Looks the group up by groupId and lists its users, each converted by ToSimpleGroupEntry.
        /// If the lookup returns null, a null id is handed to GetUsersForCustomAuthGroup. The
        /// Select is lazy, so conversion happens as the caller enumerates.
        /// </summary>
        public IEnumerable<GTSimpleGroupEntryDto> GetAllUsersForAuthGroup(string groupName, long groupId)
        {
            GTShadowCustomGroupEntity authGroup =
                SutDbContext.Db.GetCustomAuthGroupById(groupId);
            return SutDbContext.Db.GetUsersForCustomAuthGroup(
                    authGroup?.Id)
                .Select(ToSimpleGroupEntry);
        }

        public List<long> GetAuthGroupIdsForCurrentUser()
        {
            return SutDbContext.Db.GetAuthGroupIdsForCurrentUser();
        }

        public IEnumerable<GTRoleRightDto> GetUserRightsForAuthGroup(GTUserContext userContext)
        {
            return SutDbContext.Db.GetUserRightsForAuthGroup(userContext.CurrentUser?.Id);
        }

        public void RemoveAuthGroupAssoc(long groupId, long roleId)
        {
            SutDbContext.Db.DeleteAuthGroupAssoc(groupId, roleId, GTAccessType.AuthProvider);
        }

        /// <summary>
        /// Only the role association is deleted; the custom group record itself stays.
        /// </summary>
        public void RemoveAuthGroupFromRole(long groupId, long roleId)
        {
            RemoveAuthGroupAssoc(groupId, roleId);
        }

        public IEnumerable<GTSimpleAuthGroupDto> GetAuthGroups(long roleId)
        {
            // StringId carries the entity's string Id, and Locked becomes true only for
            // GTYesNo.Yes.
            return SutDbContext.Db.GetCustomAuthGroups(roleId).Select(group => new GTSimpleAuthGroupDto()
            {
                Comment = group.Description,
                GroupName = group.Name,
                IntId = group.IntId,
                Locked = group.Locked == GTYesNo.Yes,
                StringId = group.Id
            });
        }

        public GTSimpleAuthGroupDto SaveAuthGroup(GTSimpleAuthGroupDto dto, long roleId)
        {
            GTShadowCustomGroupEntity entity =
                new GTShadowCustomGroupEntity()
                {
                    Id = dto.StringId.IsEmpty() ? dto.IntId.ToString() : dto.StringId,
                    IntId = dto.IntId,
                    Description = dto.Comment,
                    Name = dto.GroupName,
                    Locked = dto.Locked ? GTYesNo.Yes : GTYesNo.No
                };

            SutDbContext.Db.SaveCustomAuthGroup(entity, roleId);

            // The result is always null, so callers must not read the saved group from it.
            return null;
        }

        [Dispatched]
        private GTSimpleGroupEntryDto ToSimpleGroupEntry(GTShadowCustomUserEntity user)
        {
            // user.Name fills both of the first two positions, and GTGroupType.User tags every
            // entry as a user.
            return new GTSimpleGroupEntryDto(user.Name, user.Name, user.AlternateUserName1, user.FullName, "",
                user.Email,
                user.Locked == GTYesNo.Yes, false, GTGroupType.User, user.IntId, -1L, "");
        }
    }
}
