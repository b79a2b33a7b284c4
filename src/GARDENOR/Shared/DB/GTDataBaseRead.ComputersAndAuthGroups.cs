using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using AutoMapper;
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared;
using Shared.DB;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB
{
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
    {
        public override  IEnumerable<string> GetComputerForProject(long prjId, GTProjectType prjType)
        {
            var currentUnits = Globals.CurrentUnits;
            // Only rows whose item id equals the project id and whose type matches are used.
            var agUsageEntities = Cache.PrjUnitAggregationDto.Where(pr => pr.ItemId == prjId && pr.PrjType == prjType)
                .ToList();

            var restrictedComputers = new List<string>();
            foreach (var agU in agUsageEntities)
            {
                // A fresh list is passed per aggregation row so role lookups for one row don't
                // carry over into the next.
                var roleIdsForPrjTreeItem = GetRoleIdsForPrjTreeItem(agU, new List<long?>(), currentUnits);
                if (roleIdsForPrjTreeItem.Count != 0)
                {
                    restrictedComputers.AddRange(GetComputersForRoles(roleIdsForPrjTreeItem));
                }
            }
            // Several rows can lead to the same computer through different roles, hence the
            // Distinct.
            return restrictedComputers.Distinct();
        }


        public override  IEnumerable<GTComputerEntity> GetComputerForUnit(long unitId)
        {
            // SELECT c.* 
            // FROM TblAccessGroupUsage AS agu
            // INNER JOIN TblAccessGroupMembers As agm Where AccessGroupUsageEntity.GroupId = AccessGroupMembersEntity.IntGroupid AND AccessGroupUsageEntity.IntUserId = unitId
            // INNER JOIN TblComputer AS c ON agm.IntMemberId = c.IntComputerId
            // WHERE usageType = unit AND AccessType = AccessType.Computer
            //
            try
            {
                // The query is deferred, so the catch only guards building it; errors raised while
                // enumerating reach the caller.
                return Cache.TblAccessGroupUsageDto
                    .Join(Cache.TblAccessGroupMembersDto, agu => agu.GroupId, agm => agm.IntGroupId, (agu, agm) => new { agu, agm })
                    .Join(Cache.TblComputerDto, a => a.agm.IntMemberId, c => c.IntComputerId, (a, c) => new { a, c }).Where(a => a.a.agu.UserId == unitId && a.a.agu.UsageType == GTAccessGroupType.Unit && a.a.agm.AccessType == GTAccessType.Computer)
                    .Select(a => a.c);
            }
            catch
            {
                return new List<GTComputerEntity>(0);
            }
        }

        public override  IEnumerable<GTConfigGroup> GetConfigGroups()
        {
            try
            {
                // A unit without a system environment gets -1 as its environment id. Results are
                // sorted by name and materialised so the catch also covers evaluation.
                var configGroups = Cache.TblUnitDto.Select(unit =>
                    new GTConfigGroup(unit.IntId, unit.TxtUnitName, unit.TxtComment, unit.UnitTyp,
                        unit.IntSysEnvId ?? -1, GTConfigType.Unit,
                        unit.BlnLocked == GTYesNo.Yes, unit.TxtConfigPath, true)).OrderBy(x => x.Name);
                return configGroups.ToList();
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
                return new GTConfigGroup[0];
            }
        }


        public override  List<long> GetCurrentComputerIds()
        {
            var computerName = Environment.MachineName;

            // A computer row matches by case-insensitive equality or by treating its stored name
            // as a regular expression anchored at both ends, so one row can cover several machines
            // and a machine can match several rows; a name holding regex metacharacters is matched
            // as a pattern, not literally.
            return Cache.TblComputerDto.Where(x =>
                    string.Equals(x.TxtComputerName, computerName, StringComparison.OrdinalIgnoreCase) ||
                    new Regex("^" + x.TxtComputerName + "$").Matches(computerName).Count > 0).Select(x => x.IntComputerId)
                .ToList();
        }


        public override  GARDENORLicServer GetCurrentLicServers()
        {
            // Only the licence server with id 1 is asked for; when none exists an empty server
            // object is returned instead of null.
            var sLicServer = GetGardenorLicServer(1);
            return sLicServer ?? new GARDENORLicServer();
        }

        public override  IEnumerable<GTTreeViewUnitItemDto> GetCurrentUnits(GTTreeViewUnitItemDto lastUnit)
        {
            IEnumerable<GTTreeViewUnitItemDto> authList;

            if (lastUnit == null)
            {
                authList = Globals.CurrentUnits;
            }
            else
            {
                // The chain from the root down to lastUnit (or on to its first usable leaf).
                authList = GetUnitChain(lastUnit);
            }

            return (authList);
        }

        /// <summary>
        ///     Gets the user ids of the current user. Is the list because users can be on windows and on activ directory at the
        ///     same time.
        /// </summary>
        /// <returns>List&lt;System.Int64&gt;.</returns>
        public override  List<long> GetCurrentUserIds()
        {
            var windowsName = GTAppUtil.GetUserName();

            // Same matching as for computers: the stored user name is used both as a literal
            // compared ignoring case and as an anchored regex pattern, so several ids can come
            // back for one login.
            return Cache.TblUserDto.Where(x =>
                    string.Equals(x.TxtUserName, windowsName, StringComparison.OrdinalIgnoreCase) ||
                    new Regex("^" + x.TxtUserName + "$").Matches(windowsName).Count > 0).Select(x => x.IntUserId)
                .ToList();
        }

        /// <summary>
        ///     Gets the custom authentication group by identifier.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>GTShadowCustomGroupEntity.</returns>
        public override  GTShadowCustomGroupEntity GetCustomAuthGroupById(long groupId)
        {
            return Cache.TblShadowCustomGroupDto.Find(x => x.IntId == groupId);
        }

        /// <summary>
        ///     Gets the custom authentication groups.
        /// </summary>
        /// <param name="roleId">The role id.</param>
        /// <returns>IList&lt;GTShadowCustomGroupEntity&gt;.</returns>
        public override  IEnumerable<GTShadowCustomGroupEntity> GetCustomAuthGroups(long roleId)
        {
            // SELECT cg.IntId
            // FROM TblAccessGroupMember As agm 
            // INNER JOIN TblCustomUserGroups As cug ON agm.AccessGroupMembersEntity.IntMemberId = CustomUserGroupEntity.IntId
            // WHERE agm.IntGroupId = roleId AND agm.AccessType =  AccessType.AuthProvider
            //
            try
            {
                // Member ids are materialised first so the second filter tests against a fixed
                // list.
                var ids = Cache.TblAccessGroupMembersDto.Where(x =>
                        x.IntGroupId == roleId && x.AccessType == GTAccessType.AuthProvider)
                    .Select(x => x.IntMemberId).ToList();
                return Cache.TblShadowCustomGroupDto.Where(x => ids.Contains(x.IntId)).ToList();
            }
            catch
            {
                return new List<GTShadowCustomGroupEntity>(0);
            }
        }


        public override  IEnumerable<string> GetCustomAuthGroupsForProject(long prjId, GTProjectType prjType)
        {
            var currentUnits = Globals.CurrentUnits;
            var agUsageEntities = Cache.PrjUnitAggregationDto.Where(pr => pr.ItemId == prjId && pr.PrjType == prjType)
                .ToList();

            var customAuthGroups = new List<string>();
            foreach (var agU in agUsageEntities)
            {
                var roleIdsForPrjTreeItem = GetRoleIdsForPrjTreeItem(agU, new List<long?>(), currentUnits);
                if (roleIdsForPrjTreeItem.Count != 0)
                {
                    customAuthGroups.AddRange(
                        GetAuthGroupsForRoles(roleIdsForPrjTreeItem));
                }
            }
            // Duplicates across rows are removed; order follows the first occurrence.
            return customAuthGroups.Distinct();
        }

        /// <summary>
        ///     Gets the custom authentication rights for unit.
        /// </summary>
        /// <param name="unitId">The unit id.</param>
        /// <returns>System.String.</returns>
        public override  IEnumerable<string> GetCustomAuthGroupsForUnit(long unitId)
        {
            // SELECT cg.Id
            // FROM TblAccessGroupUsage AS agu
            //  INNER JOIN TblAccessGroupMembers As agm Where AccessGroupUsageEntity.GroupId = AccessGroupMembersEntity.IntGroupid AND AccessGroupUsageEntity.IntUserId = unitId
            // INNER JOIN TblCustomUserGroups As cg ON agm.IntMemberId = CustomUserGroupEntity.IntId
            // WHERE usageType = unit AND AccessType = AccessType.AuthProvider
            //
            try
            {
                // Deferred like the computer query above; the try only covers query construction,
                // not enumeration.
                return Cache.TblAccessGroupUsageDto
                    .Join(Cache.TblAccessGroupMembersDto, agu => agu.GroupId, agm => agm.IntGroupId, (agu, agm) => new { agu, agm })
                    .Join(Cache.TblShadowCustomGroupDto, a => a.agm.IntMemberId, cg => cg.IntId, (a, cg) => new { a, cg })
                    .Where(a => a.a.agu.UserId == unitId && a.a.agu.UsageType == GTAccessGroupType.Unit && a.a.agm.AccessType == GTAccessType.AuthProvider)
                    .Select(a => a.cg.Id);
            }
            catch
            {
                return new List<string>(0);
            }
        }

        /// <summary>
        ///     Gets the custom authentication group memberships of a named user.
        /// </summary>
        /// <param name="userId">The logical id of the user.</param>
        public override  IEnumerable<string> GetCustomAuthGroupsForUser(string userId)
        {
            try
            {
                // Deferred; an unknown user id yields an empty sequence rather than an exception.
                return Cache.TblCustomUserGroupAssocDto.Where(x => x.UserId == userId).Select(x => x.GroupId);
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        ///     Reads the connection string and read entries like PythonScriptPath, MaxLoadersPerTask, ...
        /// </summary>
        /// <param name="systemEnvId">The system environment id.</param>
        /// <returns>IEnumerable&lt;GTTblSystemEnvAddDto&gt;.</returns>
        public override  IEnumerable<GTTblSystemEnvAddDto> GetEnvSettings(long systemEnvId)
        {
            // Select *
            // FROM TblSystemEnvAdd
            // WHERE IntSystemEnvId = systemEnvId
            return Cache.TblSystemenvaddDto.Where(x => x.IntSystemEnvId == systemEnvId);
        }

        /// <summary>
        ///     Gets the environment settings for a unit.
        /// </summary>
        /// <param name="currentUnitIntId">The unit int id.</param>
        /// <returns>System.Collections.IEnumerable.</returns>
        public override  IEnumerable<GTTblSystemEnvAddDto> GetEnvSettingsForUnit(long currentUnitIntId)
        {
            // Select sytemenvadd. * 
            // FROM Tblunit 
            // INNER JOIN TblSystemEnvAdd ON Tblunit.intsystemenvid = sytemenvadd.IntSystemEnvId
            // WHERE Tblunit.IntId = currentUnitIntId
            return Cache.TblUnitDto
                .Join(Cache.TblSystemenvaddDto, u => u.IntSysEnvId, env => env.IntSystemEnvId, (u, env) => new { u, env })
                .Where(a => a.u.IntId == currentUnitIntId).Select(a => a.env);
        }


        public override  IEnumerable<GTRoleRightDto> GetEverybodyRights()
        {
            try
            {
                // A User membership with member id -1 is the marker for everybody; each role
                // holding it contributes all its rights, so a right can appear more than once.
                return Cache.TblAccessGroupMembersDto
                    .Join(Cache.RoleRightDto, agm => agm.IntGroupId, g => g.RoleId, (agm, g) => new { agm, g })
                    .Where(a => a.agm.AccessType == GTAccessType.User && a.agm.IntMemberId == -1)
                    .Select(a => a.g);
            }
            catch
            {
                return new List<GTRoleRightDto>();
            }
        }

        /// <summary>
        ///     Gets the free style project by id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>GTFreeStyleProjectEntity.</returns>
        public override  GTFreeStyleProjectDto GetFreeStyleProjectById(long id)
        {
            try
            {
                // First throws when no project has the id, and the catch turns that into null.
                return Cache.TblFreeStyleProjectDto.First(x => x.IntId == id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     Gets the free style projects.
        /// </summary>
        /// <returns>System.Collections.Generic.IList&lt;GTFreeStyleProjectEntity&gt;.</returns>
        public override  List<GTFreeStyleProjectDto> GetFreeStyleProjects()
        {
            // The cached list itself is returned, so changes by the caller affect the cache.
            return Cache.TblFreeStyleProjectDto;
        }
    }
}
