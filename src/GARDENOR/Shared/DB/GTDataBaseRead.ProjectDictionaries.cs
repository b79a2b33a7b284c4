/*
 * Reads users, access groups, units and projects from the in-memory Cache tables and turns them
 * into access answers: who may use a unit, whether a username is taken, and which projects a user
 * sees, keyed by a group path. Each per-CAD-type CheckAdd method skips locked projects. It then
 * files the project under the empty key, or walks its aggregation rows through CheckTreePath and
 * CheckUnitPath to build backslash-joined path keys, and stores the result through AddPrjToDict.
 * ResetCache clears Cache properties by reflection, and CreateServer replaces every sync server
 * row with a single new one. Most exceptions are swallowed, so callers may get partial or empty
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;

namespace GARDENOR.Shared.DB
{
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
    {
        /// <summary>
        ///     Gets the users with access to the unit with the specified id.
        ///     Handles the everyone checkbox.
        /// </summary>
        /// <param name="unitId">The unit id.</param>
        public override IEnumerable<GTUserEntity> GetUsersForUnit(long unitId)
        {
            // The list is filled by two independent try blocks, so a failure in one still keeps
            // whatever the other added.
            var users = new List<GTUserEntity>();
            try
            {
                // A member id of -1 marks the everyone checkbox; if any group used by this unit
                // has it, a synthetic Everyone user is added first.
                if ((from agu in Cache.TblAccessGroupUsageDto
                    join agm in Cache.TblAccessGroupMembersDto on agu.GroupId equals agm.IntGroupId
                    where agu.UserId == unitId && agu.UsageType == GTAccessGroupType.Unit &&
                          agm.AccessType == GTAccessType.User && agm.IntMemberId == -1
                    select agm).Any())
                    users.Add(GenerateEverybody());
            }
            catch
            {
                // ignored
            }

            try
            {
                // The inner joins drop members with no matching user row. A user who belongs to
                // several groups used by the unit is added once per match, since no Distinct is
                // applied.
                users.AddRange((from agu in Cache.TblAccessGroupUsageDto
                    join agm in Cache.TblAccessGroupMembersDto on agu.GroupId equals agm.IntGroupId
                    join u in Cache.TblUserDto on agm.IntMemberId equals u.IntUserId
                    where agu.UserId == unitId && agu.UsageType == GTAccessGroupType.Unit &&
                          agm.AccessType == GTAccessType.User
                    select u));
            }
            catch
            {
                // ignored
            }

            // The result may be empty but is never null.
            return users;
        }


        /// <summary>
        ///     Checks whether any LDAP queries exist.
        /// </summary>
        /// <returns>Returns true when there are LDAP queries</returns>
        public override bool HasLdapQueries()
        {
            return Cache.TblLdapQueryDto.Any();
        }


        /// <summary>
        /// Nulls Cache properties in two passes: first those whose type accepts List&lt;T&gt; or
        /// whose element type accepts the given type, then those whose element type implements T.
        /// </summary>
        public override void ResetCache<T>(Type type)
        {
            var properties = Cache.GetType().GetProperties();

            foreach (var pi in properties)
            {
                // Every public property of Cache must be a generic type with at least one type
                // argument; otherwise this indexing throws outside any try.
                var t = pi.PropertyType.GenericTypeArguments[0];

                // Example: with T = GTUserEntity, a List<GTUserEntity> property matches the first
                // test, and so does one typed IEnumerable<GTUserEntity>.
                if (pi.PropertyType.IsAssignableFrom(typeof(List<T>)) || t != null && t.IsAssignableFrom(type))
                    try
                    {
                        pi.SetValue(Cache, null);
                    }
                    catch (Exception e)
                    {
                        // A failed SetValue is printed and the loop moves on to the next property.
                        Console.WriteLine(e.ToString());
                    }
            }


            // This second pass catches properties whose element type only implements T, which
            // matters when T is an interface.
            foreach (var pi in properties)
            {
                var genericArgs = pi.PropertyType.GenericTypeArguments[0]?.GetInterfaces() ?? Array.Empty<Type>();
                if (genericArgs.Contains(typeof(T)))
                    try
                    {
                        pi.SetValue(Cache, null);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
            }
        }
        /// <summary>
        ///     Checks whether another user has the same username.
        /// </summary>
        /// <param name="name">The username.</param>
        public override bool UsernameExists(long ownId, string name)
        {
            // The comparison ignores case and leaves out the caller's own id. For example, "Admin"
            // against an existing "admin" with another id returns true, while renaming oneself
            // from "admin" to "Admin" does not.
            return Cache.TblUserDto.Exists(x =>
                string.Equals(x.TxtUserName, name, StringComparison.OrdinalIgnoreCase) && x.IntUserId != ownId);
        }

        /// <summary>
        /// Creates the list the first time a key is seen, so keys never map to null.
        /// </summary>
        private static void AddPrjToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs, string key,
            IGTProjectConfiguration prj)
        {
            if (!filteredPrjs.ContainsKey(key))
                filteredPrjs.Add(key, new List<IGTProjectConfiguration>());
            filteredPrjs[key].Add(prj);
        }

        /// <summary>
        /// Unlocked group-based projects are added once per distinct path under which the user
        /// reaches them; a user with no path leaves the project out entirely. Any exception,
        /// including one from the user lookup, is swallowed and also drops the project.
        /// </summary>
        private void CheckAddAutoCadProjectToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs,
            IGTAcadProject prj, string userName)
        {
            try
            {
                if (prj.IsLocked == GTYesNo.Yes)
                    return;

                if (prj.UseGroups == GTYesNo.Yes)
                {
                    var userId = GetUserByName(userName).IntUserId;
                    var groups = new List<string>();
                    foreach (var pa in Cache.PrjUnitAggregationDto.Where(x =>
                                 x.ItemType == GTAccessGroupType.Project && x.PrjType == GTProjectType.AutoCad && x.ItemId == prj.ProjectId))
                        CheckTreePath(pa, userId, groups, new List<string>());

                    // Distinct keeps a project from being listed twice under one key when two
                    // aggregation rows give the same path.
                    foreach (var key in groups.Distinct())
                        AddPrjToDict(filteredPrjs, key, prj);
                }
                else
                {
                    // The empty key collects projects that do not use groups and are therefore
                    // visible without a path.
                    AddPrjToDict(filteredPrjs, "", prj);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Creo variant of the same steps, read from BlnLocked and BlnUseGroups.
        /// </summary>
        private void CheckAddCreoProjectToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs,
            GTCreoProjectDto prj, string userName)
        {
            try
            {
                if (prj.BlnLocked)
                    return;

                if (prj.BlnUseGroups)
                {
                    var userId = GetUserByName(userName).IntUserId;
                    var groups = new List<string>();
                    foreach (var pa in Cache.PrjUnitAggregationDto.Where(x =>
                                 x.ItemType == GTAccessGroupType.Project && x.PrjType == GTProjectType.Creo && x.ItemId == prj.ProjectId))
                        CheckTreePath(pa, userId, groups, new List<string>());

                    foreach (var key in groups.Distinct())
                        AddPrjToDict(filteredPrjs, key, prj);
                }
                else
                {
                    AddPrjToDict(filteredPrjs, "", prj);
                }
            }
            catch
            {
                // ignored
            }
        }


        /// <summary>
        /// FreeStyle variant of the same steps; the group flag here is UseProjectGroup.
        /// </summary>
        private void CheckAddFreeStyleProjectToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs,
            GTFreeStyleProjectDto prj, string userName)
        {
            try
            {
                if (prj.Locked == GTYesNo.Yes)
                    return;

                if (prj.UseProjectGroup == GTYesNo.Yes)
                {
                    var userId = GetUserByName(userName).IntUserId;
                    var groups = new List<string>();
                    foreach (var pa in Cache.PrjUnitAggregationDto.Where(x =>
                                 x.ItemType == GTAccessGroupType.Project && x.PrjType == GTProjectType.FreeStyle && x.ItemId == prj.ProjectId))
                        CheckTreePath(pa, userId, groups, new List<string>());

                    foreach (var key in groups.Distinct())
                        AddPrjToDict(filteredPrjs, key, prj);
                }
                else
                {
                    AddPrjToDict(filteredPrjs, "", prj);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Inventor variant of the same steps.
        /// </summary>
        private void CheckAddInventorProjectToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs,
            IGTInvProject prj, string userName)
        {
            try
            {
                if (prj.IsLocked == GTYesNo.Yes)
                    return;

                if (prj.UseGroups == GTYesNo.Yes)
                {
                    var userId = GetUserByName(userName).IntUserId;
                    var groups = new List<string>();
                    foreach (var pa in Cache.PrjUnitAggregationDto.Where(x =>
                                 x.ItemType == GTAccessGroupType.Project && x.PrjType == GTProjectType.Inventor && x.ItemId == prj.ProjectId))
                        CheckTreePath(pa, userId, groups, new List<string>());

                    foreach (var key in groups.Distinct())
                        AddPrjToDict(filteredPrjs, key, prj);
                }
                else
                {
                    AddPrjToDict(filteredPrjs, "", prj);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Modeling variant of the same steps.
        /// </summary>
        private void CheckAddModelingProjectToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs,
            GTTblCedProjectDTO prj, string userName)
        {
            try
            {
                if (prj.Locked == GTYesNo.Yes)
                    return;

                if (prj.UseGroups == GTYesNo.Yes)
                {
                    var userId = GetUserByName(userName).IntUserId;
                    var groups = new List<string>();
                    foreach (var pa in Cache.PrjUnitAggregationDto.Where(x =>
                                 x.ItemType == GTAccessGroupType.Project && x.PrjType == GTProjectType.Modeling && x.ItemId == prj.ProjectId))
                        CheckTreePath(pa, userId, groups, new List<string>());

                    foreach (var key in groups.Distinct())
                        AddPrjToDict(filteredPrjs, key, prj);
                }
                else
                {
                    AddPrjToDict(filteredPrjs, "", prj);
                }
            }
            catch
            {
                // ignored
            }
        }


        /// <summary>
        /// SolidWorks variant of the same steps.
        /// </summary>
        private void CheckAddSolidWorksProjectToDict(IDictionary<string, List<IGTProjectConfiguration>> filteredPrjs,
            IGTSwxProject prj, string userName)
        {
            try
            {
                if (prj.IsLocked == GTYesNo.Yes)
                    return;

                if (prj.UseGroups == GTYesNo.Yes)
                {
                    var userId = GetUserByName(userName).IntUserId;
                    var groups = new List<string>();
                    foreach (var pa in Cache.PrjUnitAggregationDto.Where(x =>
                                 x.ItemType == GTAccessGroupType.Project && x.PrjType == GTProjectType.SolidWorks && x.ItemId == prj.ProjectId))
                        CheckTreePath(pa, userId, groups, new List<string>());

                    foreach (var key in groups.Distinct())
                        AddPrjToDict(filteredPrjs, key, prj);
                }
                else
                {
                    AddPrjToDict(filteredPrjs, "", prj);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Walks up one aggregation row at a time. A Standard ancestor ends the walk, a Unit
        /// ancestor hands off to CheckUnitPath, and a Role ancestor checks membership and then
        /// recurses on the role's own row. The paths list is shared along the single recursion
        /// chain.
        /// </summary>
        private void CheckTreePath(GTTblPrjUnitAggregation pa, long userId, List<string> groups,
            List<string> paths)
        {
            try
            {
                if (pa.AncestorType == GTAccessGroupType.Standard)
                {
                    // A project hung directly under Standard with no roles on the way gets the
                    // plain key "Standard".
                    if (paths.Count == 0)
                        groups.Add("Standard");
                    else
                    {
                        // Names were appended from the project outward, so reversing puts the
                        // outermost first. For example, ["Role: B", "Role: A"] becomes "Role:
                        // A\Role: B".
                        paths.Reverse();
                        groups.Add(string.Join('\\', paths));
                    }
                }
                else if (pa.AncestorType == GTAccessGroupType.Unit)
                {
                    var group = CheckUnitPath(pa.AncestorId, userId, paths);
                    if (!group.IsEmpty())
                        groups.Add(group);
                }
                else if (pa.AncestorType == GTAccessGroupType.Role)
                {
                    // First throws when the role row is missing; the catch below then yields no
                    // group for this branch.
                    var role = Cache.PrjUnitAggregationDto.First(x => x.Id == pa.AncestorId);

                    // The user passes if listed directly or if the group holds the everyone marker
                    // -1; otherwise the branch adds nothing.
                    if (Cache.TblAccessGroupMembersDto.Count(x =>
                            x.AccessType == GTAccessType.User && x.IntGroupId == role.ItemId &&
                            (x.IntMemberId == userId || x.IntMemberId == -1)) == 0)
                        return;

                    // A group that cannot be found gives the bare label "Role: ".
                    paths.Add("Role: " + Cache.TblAccessGroupDto.Find(x => x.IntId == role.ItemId)?.TxtGroupName);

                    CheckTreePath(role, userId, groups, paths);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Climbs the unit chain until the ancestor id is -1, which is the root. At each unit, the
        /// unit's access group must contain the user or everyone. Any break leaves ancestorId not
        /// -1, and an empty string is returned.
        /// </summary>
        private string CheckUnitPath(long ancestorId, long userId, List<string> paths)
        {
            while (ancestorId != -1)
            {
                var unitId = Cache.MultiUnitAggregationDto.First(x => x.IntId == ancestorId);

                // First throws if a unit has no unit-type usage row; the exception surfaces in
                // CheckTreePath's catch.
                long? roleId = Cache.TblAccessGroupUsageDto.First(x =>
                    x.UserId == unitId.UnitId && x.UsageType == GTAccessGroupType.Unit).GroupId;

                if (Cache.TblAccessGroupMembersDto.Count(x =>
                        x.AccessType == GTAccessType.User && x.IntGroupId == roleId &&
                        (x.IntMemberId == userId || x.IntMemberId == -1)) == 0)
                    break;

                // Example: a role R under unit Line, under root unit Plant, gives paths ["Role:
                // R", "Line", "Plant"], which turns into "Plant\Line\Role: R".
                paths.Add(Cache.TblUnitDto.First(x => x.IntId == unitId.UnitId).TxtUnitName);
                ancestorId = unitId.AncestorId;
            }

            // The list is reversed even on failure, but the result is then discarded.
            paths.Reverse();

            return ancestorId != -1 ? string.Empty : string.Join('\\', paths);
        }

        /// <summary>
        /// The two delete helpers only mark rows for removal, so the single SaveChanges below
        /// commits the removals and the new row together. Errors from the deletes are swallowed,
        /// but errors from SaveChanges reach the caller.
        /// </summary>
        private GTSyncServer CreateServer(long id)
        {
            DeleteSyncServerAndReset();
            DeleteSyncServerRelationAndReset();

            var res = new GTSyncServer {IntId = id};
            Entities.TblSyncserver.Add(res);

            Entities.SaveChanges();
            return res;
        }

        private void DeleteSyncServerAndReset()
        {
            try
            {
                Entities.TblSyncserver.RemoveRange(Entities.TblSyncserver.ToList());
            }
            catch
            {
                // ignored
            }
        }
        private void DeleteSyncServerRelationAndReset()
        {
            try
            {
                Entities.TblSyncserverenvrelation.RemoveRange(Entities.TblSyncserverenvrelation.ToList());
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// The id -1 matches the member id that marks the everyone checkbox in access groups.
        /// </summary>
        private static GTUserEntity GenerateEverybody()
        {
            return new GTUserEntity {IntUserId = -1, TxtUserName = "Everyone"};
        }
    }
}
