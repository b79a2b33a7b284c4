/*
 * Reads Git credentials, LDAP queries, access-group members, per-project environment settings and
 * project groupings by filtering in-memory cache tables with LINQ. Most methods wrap their lookup
 * in a try/catch and return null or an empty list on any exception, so callers see "no data"
 * rather than an error. LDAP lookups follow the chain of group usage, then group members, then
 * LDAP query rows, joined on group and member ids. GetLdapQueriesForProject depends on
 * Globals.CurrentUnits and on GetRoleIdsForPrjTreeItem and GetLdapForRoles. GetProjectForUser
 * fills one shared dictionary by passing it to a CheckAdd helper for each project table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DB;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;

// ReSharper disable All

namespace GARDENOR.Shared.DB
{
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
    {
        public override GTGitUserDTO GetGitCredentials()
        {
            try
            {
                // Admin status selects accounts whose names start with "contributor_"; everyone
                // else gets the "reader_" prefix.
                var groupName = GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.Admin)
                    ? "contributor_"
                    : "reader_";
                // First throws when no cached user name starts with the prefix, and the catch
                // turns that into null, so callers must handle a null result.
                var cred = Cache.GitUsers.First(x => x.UserName.StartsWith(groupName));
                return cred;
            }
            catch
            {
                return null;
            }
        }

        public override List<GTCustomProjectGroupAssocEntity> GetGroupsForGrouping(long id, GTProjectType projectType)
        {
            try
            {
                // Both the id and the project type must match; an unmatched pair yields an empty
                // list, not an exception.
                return Cache.CustomProjectGroupAssociationDto
                    .Where(x => x.PrjId == id && x.PrjType == projectType)
                    .ToList();
            }
            catch
            {
                return new List<GTCustomProjectGroupAssocEntity>(0);
            }
        }

        public override GARDENORLicServer GetGardenorLicServer(long envId)
        {
            try
            {
                // FirstOrDefault gives null when no server row has this environment id, the same
                // result the catch produces on failure.
                return Cache.TblGardenorLicServer.FirstOrDefault(x => x.SystemEnvId == envId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override IEnumerable<string> GetLdapForUnit(long unitId)
        {
            try
            {
                // Joins usage rows to member rows on group id, then member rows to LDAP query rows
                // on member id. It keeps only Unit usages for this unit whose members are LDAP
                // entries. Example: unit 7 uses group 3, group 3 has LDAP member 12, so the Query
                // text of LDAP row 12 is returned.
                var selectedQueryGroups = Cache.TblAccessGroupUsageDto
                    .Join(Cache.TblAccessGroupMembersDto,
                        agu => agu.GroupId,
                        agm => agm.IntGroupId,
                        (agu, agm) => new { agu, agm })
                    .Join(Cache.TblLdapQueryDto,
                        a => a.agm.IntMemberId,
                        lq => lq.IntId,
                        (a, lq) => new { a, lq })
                    .Where(a =>
                        a.a.agu.UserId == unitId
                        && a.a.agu.UsageType == GTAccessGroupType.Unit
                        && a.a.agm.AccessType == GTAccessType.Ldap)
                    .Select(a => a.lq.Query);
                // The query is returned without being materialised, so exceptions raised while the
                // caller enumerates it happen outside this try/catch.
                return selectedQueryGroups;
            }
            catch
            {
                return new List<string>(0);
            }
        }

        public override IEnumerable<GTLdapQueryEntity> GetLdapQueries(long groupId)
        {
            try
            {
                // The group's LDAP-type member ids are materialised first, so the Contains filter
                // below checks against a fixed list.
                var relevantIntMemberIds = Cache.TblAccessGroupMembersDto
                    .Where(x => x.IntGroupId == groupId && x.AccessType == GTAccessType.Ldap)
                    .Select(x => x.IntMemberId)
                    .ToList();

                var selectedQueryGroups = Cache.TblLdapQueryDto
                    .Where(x => relevantIntMemberIds.Contains(x.IntId))
                    .ToList();

                return selectedQueryGroups;
            }
            catch
            {
                return new List<GTLdapQueryEntity>(0);
            }
        }

        public override IEnumerable<string> GetLdapQueriesForProject(long prjId, GTProjectType prjType)
        {
            // Units come from global state, so the result depends on what Globals.CurrentUnits
            // holds at call time.
            var units = Globals.CurrentUnits;
            var ldapQueries = new List<string>();

            var relevantProjectTreeItems = Cache.PrjUnitAggregationDto
                .Where(x => x.ItemId == prjId && x.PrjType == prjType)
                .ToList();

            foreach (var item in relevantProjectTreeItems)
            {
                // Each matching aggregation row is resolved to role ids, starting from a fresh
                // empty list. Rows that yield no roles are skipped, so GetLdapForRoles is never
                // called with an empty set.
                var roleIdsForPrjTreeItem = GetRoleIdsForPrjTreeItem(item, new List<long?>(), units);
                if (roleIdsForPrjTreeItem.Count != 0)
                {
                    ldapQueries.AddRange(GetLdapForRoles(roleIdsForPrjTreeItem));
                }
            }

            // Several tree items can produce the same query, so duplicates are dropped. This
            // method has no try/catch, so cache or helper exceptions reach the caller.
            return ldapQueries.Distinct();
        }

        public override List<long> GetLdapQueryIdsForCurrentUser()
        {
            // Value creates the lazy user database context on first access. A cached LDAP row's id
            // is kept when that context accepts the row's Query as a valid LDAP group.
            var userDbContext = GTContextProvider.LazyLoadContext.UserDatabaseContext.Value;
            return Cache.TblLdapQueryDto
                .Where(x => userDbContext.Db.IsValidLdapGroup(x.Query))
                .Select(x => x.IntId).ToList();
        }

        public override IEnumerable<GTSimpleGroupEntryDto> GetNamedComputerGroupsEntriesAsList(long id)
        {
            try
            {
                // Only Computer-type members of this group are taken, as ids to match against the
                // computer table.
                var members = Cache.TblAccessGroupMembersDto
                    .Where(x => x.AccessType == GTAccessType.Computer && x.IntGroupId == id)
                    .Select(x => x.IntMemberId)
                    .ToList();
                // First throws when no group has this id. The catch then returns an empty list,
                // even if matching computers exist.
                var groupName = Cache.TblAccessGroupDto.First(x => x.IntId == id).TxtGroupName;
                var result = Cache.TblComputerDto.Where(x => members.Contains(x.IntComputerId)).Select(g => g.ToSimpleGroupEntry(groupName, id))
                    .ToList();
                return result;
            }
            catch
            {
                return
                    new List<GTSimpleGroupEntryDto>(0);
            }
        }

        public override IEnumerable<GTSimpleGroupEntryDto> GetNamedUserGroupsEntriesAsList(long id)
        {
            List<long?> members;
            try
            {
                // This first read serves only the -1 check below; a failure here leaves an empty
                // member list and does not stop the second attempt.
                members = Cache.TblAccessGroupMembersDto.Where(x => x.AccessType == GTAccessType.User
                                                                    && x.IntGroupId == id)
                    .Select(x => x.IntMemberId)
                    .ToList();
            }
            catch
            {
                members = new List<long?>(0);
            }

            List<GTSimpleGroupEntryDto> returnList = new();
            // When -1 is among the member ids, the entry built by GenerateEverybody is added with
            // an empty group name and id -1, ahead of the real users.
            if (members.Contains(-1)) returnList.Add(GenerateEverybody().ToSimpleGroupEntry("", -1));

            try
            {
                var groupMembers = Cache.TblAccessGroupMembersDto
                    .Where(x => x.AccessType == GTAccessType.User && x.IntGroupId == id)
                    .Select(x => x.IntMemberId)
                    .ToList();
                // If no group has this id, First throws and the catch returns returnList, which
                // may still hold the Everybody entry.
                var groupName = Cache.TblAccessGroupDto.First(x => x.IntId == id).TxtGroupName;
                returnList.AddRange(Cache.TblUserDto.Where(x => groupMembers.Contains(x.IntUserId)).Select(g => g.ToSimpleGroupEntry(groupName, id))
                    .ToList());
                return returnList;
            }
            catch
            {
                return returnList;
            }
        }

        public override IEnumerable<GTTblProjectEnvAddDto> GetPrjEnvSettings(long prjId, Type t)
        {
            // Picks the cached env-add table by exact type equality, so a subclass of these
            // project types matches no branch. Each branch filters rows by project id. Any other
            // type gets an empty list.
            if (t == typeof(GTCreoProject))
                return Cache.TblProjectenvaddDto.Where(x => x.IntProjectId == prjId);
            if (t == typeof(GTModelingProject))
                return Cache.TblCedProjectEnvAddDto.Where(x => x.IntProjectId == prjId);
            if(t == typeof(GTSolidWorksProject))
                return Cache.TblSolidWorksProjectEnvAddDto.Where(x => x.IntProjectId == prjId);
            if (t == typeof(GTInventorProject))
                return Cache.TblInventorProjectEnvAddDto.Where(x => x.IntProjectId == prjId);
            if (t == typeof(GTAutoCadProject))
                return Cache.TblAutoCadProjectEnvAddDto.Where(x => x.IntProjectId == prjId);
            return new List<GTTblProjectEnvAddDto>(0);
        }

        public override Dictionary<string, List<IGTProjectConfiguration>> GetProjectForUser(string userName)
        {
            var projects = new Dictionary<string, List<IGTProjectConfiguration>>();

            try
            {
                // Every project table is copied with ToList before its helper runs. An exception
                // from any table stops the remaining tables, and the catch returns whatever the
                // dictionary has collected so far.
                foreach (var project in Cache.TblProjectDto.ToList())
                {
                    CheckAddCreoProjectToDict(projects, project, userName);
                }

                foreach (var project in Cache.TblFreeStyleProjectDto.ToList())
                {
                    CheckAddFreeStyleProjectToDict(projects, project, userName);
                }

                foreach (var project in Cache.TblCedProjectDto.ToList())
                {
                    CheckAddModelingProjectToDict(projects, project, userName);
                }

                foreach (var project in Cache.TblSolidWorksProjectDto.ToList())
                {
                    CheckAddSolidWorksProjectToDict(projects, project, userName);
                }

                foreach (var project in Cache.TblInventorProjectDto.ToList())
                {
                    CheckAddInventorProjectToDict(projects, project, userName);
                }

                foreach (var project in Cache.TblAutoCadProjectDto.ToList())
                {
                    CheckAddAutoCadProjectToDict(projects, project, userName);
                }

                return projects;
            }
            catch
            {
                return projects;
            }
        }

        public override IEnumerable<GTProjectGroupingDto> GetProjectGrouping()
        {
            try
            {
                // For admins the cached grouping is assigned null just before it is read, so their
                // result comes from the cache property's getter after that reset. Other users read
                // the cached value unchanged.
                if (AppContext.AppStatus.Contains(GTAppStates.Admin)) Cache.ProjectGroupingDto = null;
                return Cache.ProjectGroupingDto;
            }
            catch
            {
                return new List<GTProjectGroupingDto>(0);
            }
        }

        public override List<GTCustomProjectGroupAssocEntity> GetProjectGroupingAssoc()
        {
            try
            {
                // ToList hands the caller a new list, so adding or removing items does not alter
                // the cached collection.
                return Cache.CustomProjectGroupAssociationDto.ToList();
            }
            catch
            {
                return
                    new List<GTCustomProjectGroupAssocEntity>(0);
            }
        }

        public override List<GTCustomProjectGroupAssocEntity> GetProjectsForCustomGroup(long customGroupId)
        {
            try
            {
                // Selects associations by custom group id (CpgId), the reverse direction of
                // GetGroupsForGrouping, which filters by project id and type.
                return Cache.CustomProjectGroupAssociationDto.Where(x => x.CpgId == customGroupId).ToList();
            }
            catch
            {
                return
                    new List<GTCustomProjectGroupAssocEntity>(0);
            }
        }
    }
}
