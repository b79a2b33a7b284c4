/*
 * Looks up role rights in the cache by joining a principal table (users, custom auth groups,
 * computers or LDAP queries) to access group members on member id, and then to role rights on
 * group id. Each path filters the joined rows by a name match, access type or group membership,
 * and returns the matching role-right rows. The rights lookups catch any exception and return an
 * empty list. Join and Where are deferred, so those try blocks only cover building the query, and
 * errors in the filters surface when the caller enumerates.
 */
using GARDENOR.Shared.DApp.Generic;
using Shared.DB.Enums;
using Shared.DB.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GARDENOR.Shared.DB
{
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
    {
        #region -----------------ACCESS MANAGEMENT------------------------------
        /// <summary>
        /// A user matches if the name is equal ignoring case, or if the stored TxtUserName, used as
        /// a pattern anchored with ^ and $, matches the whole name. A stored "adm.*" matches
        /// "admin1". A new Regex is built for each joined row. Rows are not filtered by access
        /// type.
        /// </summary>
        public override IEnumerable<GTRoleRightDto> GetUserRights(string userName)
        {
            try
            {
                return Cache.TblUserDto.Join(
                        Cache.TblAccessGroupMembersDto,
                        u => u.IntUserId,
                        agm => agm.IntMemberId,
                        (u, agm) => new { u, agm })
                    .Join(Cache.RoleRightDto,
                        a => a.agm.IntGroupId,
                        rrg => rrg.RoleId,
                        (a, rrg) => new { a, rrg })
                    .Where(a => string.Equals(a.a.u.TxtUserName, userName, StringComparison.OrdinalIgnoreCase) ||
                                new Regex($"^{a.a.u.TxtUserName}$").Matches(userName).Count > 0)
                    .Select(a => a.rrg);
            }
            catch
            {
                return new List<GTRoleRightDto>();
            }
        }
        public override IEnumerable<GTRoleRightDto> GetUserRightsForAuthGroup(string userId)
        {
            try
            {
                // The group ids come from GetCustomAuthGroupsForUser and are checked in the filter
                // below against each group's Id. The join itself uses IntId.
                var groups = GetCustomAuthGroupsForUser(userId);
                return Cache.TblShadowCustomGroupDto.Join(
                        Cache.TblAccessGroupMembersDto,
                        g => g.IntId,
                        agm => agm.IntMemberId,
                        (g, agm) => new { g, agm })
                    .Join(Cache.RoleRightDto,
                        a => a.agm.IntGroupId,
                        rrg => rrg.RoleId,
                        (a, rrg) => new { a, rrg })
                    .Where(a => a.a.agm.AccessType == GTAccessType.AuthProvider && groups.Any(x => x == a.a.g.Id))
                    .Select(a => a.rrg);
            }
            catch
            {
                return new List<GTRoleRightDto>();
            }

        }
        /// <summary>
        /// Names match the same way as users, by equality ignoring case or as an anchored pattern,
        /// but only rows with the Computer access type are kept.
        /// </summary>
        public override IEnumerable<GTRoleRightDto> GetUserRightsForComputer(string name)
        {
            try
            {
                return Cache.TblComputerDto.Join(
                        Cache.TblAccessGroupMembersDto,
                        c => c.IntComputerId,
                        agm => agm.IntMemberId,
                        (c, agm) => new { c, agm })
                    .Join(Cache.RoleRightDto,
                        a => a.agm.IntGroupId,
                        rrg => rrg.RoleId,
                        (a, rrg) => new { a, rrg })
                    .Where(a => (string.Equals(a.a.c.TxtComputerName, name, StringComparison.OrdinalIgnoreCase) ||
                                 new Regex($"^{a.a.c.TxtComputerName}$").Matches(name).Count > 0) &&
                                 a.a.agm.AccessType == GTAccessType.Computer)
                    .Select(a => a.rrg);

            }
            catch
            {
                return new List<GTRoleRightDto>();
            }
        }
        /// <summary>
        /// Takes no caller identity. A row is kept when its access type is Ldap and
        /// UserDbContext.Db.IsValidLdapGroup accepts the LDAP query text.
        /// </summary>
        public override IEnumerable<GTRoleRightDto> GetUserRightsForLdap()
        {
            try
            {
                return Cache.TblLdapQueryDto.Join(
                    Cache.TblAccessGroupMembersDto,
                    l => l.IntId,
                    agm => agm.IntMemberId,
                    (l, agm) => new { l, agm })
                    .Join(Cache.RoleRightDto,
                        a => a.agm.IntGroupId,
                        rrg => rrg.RoleId,
                        (a, rrg) => new { a, rrg })
                    .Where(a => a.a.agm.AccessType == GTAccessType.Ldap && UserDbContext.Db.IsValidLdapGroup(a.a.l.Query))
                    .Select(a => a.rrg);
            }
            catch
            {
                return new List<GTRoleRightDto>();
            }
        }
        public override IEnumerable<GTShadowCustomUserEntity> GetUsersForCustomAuthGroup(string groupId)
        {
            try
            {
                // Both steps call ToList, so they run inside the try. An unknown group id gives an
                // empty user list.
                var userIds = Cache.TblCustomUserGroupAssocDto.Where(x => x.GroupId == groupId).Select(x => x.UserId).ToList();
                return Cache.TblShadowCustomUserDto.Where(x => userIds.Contains(x.Id)).ToList();
            }
            catch
            {
                return new List<GTShadowCustomUserEntity>();
            }
        }
        /// <summary>
        /// Has no try block, so exceptions from the cache or helper calls reach the caller.
        /// </summary>
        public override IEnumerable<string> GetUsersForProject(long prjId, GTProjectType prjType)
        {
            var units = Globals.CurrentUnits;
            var roleIds = new List<string>();
            var projectItems = Cache.PrjUnitAggregationDto.Where(x => x.ItemId == prjId && x.PrjType == prjType).ToList();
            foreach (var item in projectItems)
            {
                // Each aggregation row for the project id and type is resolved against
                // Globals.CurrentUnits, starting with an empty list of ids.
                var newRoleIdList = GetRoleIdsForPrjTreeItem(item, new List<long?>(), units);
                // Rows that resolve to no role ids are skipped, so GetUsersForRoles is not called
                // for them.
                if (newRoleIdList.Count > 0)
                {
                    roleIds.AddRange(GetUsersForRoles(newRoleIdList));
                }
            }
            // Results from several rows can repeat, so Distinct returns each value once.
            return roleIds.Distinct();
        }
        #endregion
    }
}
