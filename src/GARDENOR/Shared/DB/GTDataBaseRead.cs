using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.ValidationContext;
using FunctionHandler.ExpressionValidation;
using GARDENOR.Shared.DApp.Configuration;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared;
using Shared.DB;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.DB.Selection;
using Shared.Enums.SUT;
using static Shared.DBConstants;
using GTDbConstants = Shared.DB.GTDbConstants;
using Shared.DB.DTO;


namespace GARDENOR.Shared.DB
{
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public GTDataBaseRead(GTUserDatabaseContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Retrieves the right groups entries based on the specified ID.
        /// </summary>
        /// <param name="id">The ID to filter the right group entries by.</param>
        /// <returns>An enumerable collection of user entities that match the specified ID.</returns>
        protected IEnumerable<GTUserEntity> GetRightGroupsEntries(long id)
        {
            // The filter is lazy. The association cache is scanned again for each user on each
            // enumeration. Users with no link to the group are left out.
            return Cache.TblUserDto.Where(x => Cache.TblUserRightGroupAssociationDto.Where(y => y.IntRightGroupId == id).Select(z => z.IntUserId).Contains(x.IntUserId));
        }

        /// <summary>
        /// Searches for a project by its project name.
        /// </summary>
        /// <param name="text">The project name to search for.</param>
        /// <returns>The project entity if found; otherwise, null.</returns>
        protected GTTblProject SearchProjectByProjectName(string text)
        {
            try
            {
                // First throws when no project has this name. The exception is logged and becomes
                // null. With duplicate names, the first match in cache order wins.
                return MapTo<GTCreoProjectDto, GTTblProject>(Cache.TblProjectDto.First(x => x.TxtApplProiName == text));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Checks if a child unit exists in the tree structure.
        /// </summary>
        /// <param name="ancestorId">The ID of the ancestor unit.</param>
        /// <param name="unitId">The ID of the unit to check.</param>
        /// <returns>True if the child unit exists in the tree; otherwise, false.</returns>
        public override bool CheckChildUnitIsInTree(long ancestorId, long unitId)
        {
            try
            {
                return Cache.MultiUnitAggregationDto.Exists(x => x.AncestorId == ancestorId && x.UnitId == unitId);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the child unit is a leaf node in the tree structure.
        /// </summary>
        /// <param name="intId">The ID of the unit to check.</param>
        /// <returns>A list of multi-unit entities representing the leaf node.</returns>
        public override List<GTMultiUnitEntity> CheckChildUnitIsLeaf(long intId)
        {
            // Returns all rows under this ancestor. An empty list means the unit has no children
            // in the aggregation.
            return Cache.MultiUnitAggregationDto.Where(x => x.AncestorId == intId).ToList();
        }

        /// <summary>
        /// Checks if everyone has access to a specific project.
        /// </summary>
        /// <param name="prjId"> The project ID.</param>
        /// <param name="prjType"> The project type.</param>
        /// <returns>True if everyone has access; otherwise, false.</returns>
        public override bool CheckEveryoneForProject(long prjId, GTProjectType prjType)
        {
            // A project row whose ancestor is a computer entry with id -1 grants access to
            // everyone on its own, so no role lookup is needed.
            if (Cache.PrjUnitAggregationDto.Any(a => a.ItemId == prjId && a.ItemType == GTAccessGroupType.Project && a.PrjType == prjType && a.AncestorType == GTAccessGroupType.Computer && a.AncestorId == -1))
            {
                return true;
            }

            var currentUnits = Globals.CurrentUnits;
            // Computer rows are skipped here because only the -1 computer entry counts, and that
            // case returned above.
            foreach (var item in Cache.PrjUnitAggregationDto.Where(a => a.ItemId == prjId && a.ItemType == GTAccessGroupType.Project && a.PrjType == prjType && a.AncestorType != GTAccessGroupType.Computer))
            {
                // Items that resolve to no roles are skipped rather than treated as denying
                // access, so they never block a later item from granting it.
                List<long?> accessGroupIdOriginals = GetRoleIdsForPrjTreeItem(item, new List<long?>(), currentUnits);
                if (accessGroupIdOriginals.Count == 0)
                {
                    continue;
                }

                var flag = true;
                foreach (var id in accessGroupIdOriginals)
                {
                    // Every role of the item must contain the -1 member. A role with no member
                    // rows fails the Exists test even though the Any test alone would also be
                    // false; one failing role makes the whole item fail.
                    flag &= Cache.TblAccessGroupMembersDto.Exists(x => x.IntGroupId == id) && Cache.TblAccessGroupMembersDto.Where(x => x.IntGroupId == id).Any(x => x.IntMemberId == -1);
                }
                if (flag)
                {
                    return true;
                }
            }
            return false;
        }

        #region AccessType

        /// <summary>
        /// Checks if the specified member IDs are members of the specified role and access type.
        /// </summary>
        /// <param name="roleId"> The role ID.</param>
        /// <param name="currentMemberIds"> The current member IDs.</param>
        /// <param name="accessType"> The access type.</param>
        /// <returns>True if the member IDs are members of the role and access type; otherwise, false.</returns>
        public override bool CheckIsRoleMember(long? roleId, List<long> currentMemberIds, GTAccessType accessType)
        {
            var accessGroupMembers = Cache.TblAccessGroupMembersDto.Where(x => x.IntGroupId == roleId).ToList();
            // Members with a null id never match. The access type must match as well as the id.
            return accessGroupMembers.Any(x => x.AccessType == accessType && x.IntMemberId != null && currentMemberIds.Contains(x.IntMemberId.Value));
        }

        /// <summary>
        /// Checks if the standard access configuration exists for the given project.
        /// </summary>
        /// <param name="prjId"> The project ID.</param>
        /// <param name="prjType"> The project type.</param>
        /// <returns>True if the standard access configuration exists; otherwise, false.</returns>
        public override bool CheckPrjStandardAccess(long prjId, GTProjectType prjType)
        {
            return Cache.PrjUnitAggregationDto.Any(x => x.ItemId == prjId && x.ItemType == GTAccessGroupType.Project && x.PrjType == prjType && x.AncestorType == GTAccessGroupType.Standard);
        }

        #endregion

        #region Computer

        /// <summary>
        /// Checks if a computer with a specific name exists, excluding the computer with the specified ID.
        /// </summary>
        /// <param name="ownId"> The ID of the computer to exclude.</param>
        /// <param name="name"> The name to check for existence.</param>
        /// <returns>True if a computer with the specified name exists, excluding the excluded computer; otherwise, false.</returns>
        public override bool ComputerNameExists(long ownId, string name)
        {
            // The comparison ignores case, and the computer's own id is excluded so that renaming
            // it to its current name is not reported as a clash.
            return Cache.TblComputerDto.Exists(x =>
                string.Equals(x.TxtComputerName, name, StringComparison.OrdinalIgnoreCase) && x.IntComputerId != ownId);
        }
        #endregion

        /// <summary>
        ///     Counts the number of projects rights which are config project rights.
        /// </summary>
        public override long CountProjectConfigRights()
        {
            try
            {
                // Counts role rights with RightId 0 whose role has at least one user association.
                // On any failure the count is 0.
                return Cache.RoleRightDto.Count(x => x.RightId == 0 && Cache.TblUserRightGroupAssociationDto.Exists(y => y.IntRightGroupId == x.RoleId));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Retrieves an access group by its ID.
        /// </summary>
        /// <param name="id">The ID of the access group.</param>
        /// <returns>The access group entity if found; otherwise, null.</returns>
        public override GTTblAccessGroupDto GetAccessGroupById(long id)
        {
            try
            {
                // Find returns null when no group has this id, which matches the catch result.
                return Cache.TblAccessGroupDto.Find(x => x.IntId == id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the access group for a specific unit and production unit.
        /// </summary>
        /// <param name="unitIntId">The ID of the unit.</param>
        /// <param name="unit">The production unit type.</param>
        /// <returns>The access group entity if found; otherwise, an empty access group.</returns>
        public override GTTblAccessGroupDto GetAccessGroupForGroup(long unitIntId, GTAccessGroupType unit)
        {
            try
            {
                // Both a missing usage row and a usage row pointing to an unknown group end in an
                // empty group object, never null. Callers cannot tell these two cases apart from a
                // real group by null checks.
                var accessUsage = Cache.TblAccessGroupUsageDto.First(x => x.UserId == unitIntId && x.UsageType == unit);
                return Cache.TblAccessGroupDto.First(x => x.IntId == accessUsage.GroupId);
            }
            catch
            {
                return new GTTblAccessGroupDto();
            }
        }

        /// <summary>
        /// Retrieves all units that need to be always last.
        /// </summary>
        /// <returns>An enumerable collection of unit entities.</returns>
        public override IEnumerable<GTUnitDto> GetAllAlwaysLastUnits()
        {
            // Matches the unit type text "Last" exactly, with case sensitivity.
            return Cache.TblUnitDto.Where(x => x.UnitTyp == "Last");
        }

        /// <summary>
        /// Retrieves all authorization groups as a list.
        /// </summary>
        /// <returns>An enumerable collection of authorization group DTOs.</returns>
        public override IEnumerable<GTTblAccessGroupDto> GetAllAuthorizationGroupViewModel()
        {
            try
            {
                // This reads the database context directly, not the cache, so it reflects rows
                // that have not yet been cached. Groups are sorted by name.
                var tblAccessGroups = Entities.TblAccessGroup?.OrderBy(x => x.TxtGroupName).ToList();
                // A null mapping result becomes an empty list, so callers never receive null.
                return MapTo<List<GTTblAccessGroup>, List<GTTblAccessGroupDto>>(tblAccessGroups) ?? [];
            }
            catch (Exception e)
            {
                Logger.Debug(e);
                return new List<GTTblAccessGroupDto>(0);
            }
        }

        /// <summary>
        /// Retrieves a list of all child units.
        /// </summary>
        /// <returns>An enumerable collection of child unit IDs.</returns>
        public override IEnumerable<long> GetAllChildUnits()
        {
            try
            {
                // The query is deferred, so the catch only covers building it. Errors raised
                // during enumeration reach the caller. Units that are locked or missing from
                // TblUnitDto, and rows with an ancestor id of 0 or less, are dropped. A unit under
                // several ancestors appears once per ancestor.
                return Cache.MultiUnitAggregationDto
                    .Join(Cache.TblUnitDto,
                        agg => agg.UnitId,
                        u => u.IntId,
                        (agg, u) => new { agg, u })
                    .Where(a => a.u.BlnLocked != GTYesNo.Yes)
                    .Where(a => a.agg.AncestorId > 0)
                    .Select(a => a.agg.UnitId);
            }
            catch
            {
                return new List<long>(0);
            }
        }

        /// <summary>
        /// Retrieves a list of all computers as simple group entries.
        /// </summary>
        /// <returns>An enumerable collection of simple group entry DTOs.</returns>
        public override IEnumerable<GTSimpleGroupEntryDto> GetAllComputerAsList()
        {
            // Computers without a group get -1 as their group id in the entry.
            return Cache.TblComputerDto.Select(g => new { g , id = g.IntComputerGroupId ?? -1L }).Select(a => a.g.ToSimpleGroupEntry(SimpleGroupEntryImageIdentifierComputer, a.id)).ToList();
        }

        /// <summary>
        /// Retrieves all groups for grouping by project ID and project type.
        /// </summary>
        /// <param name="id">The ID of the project.</param>
        /// <param name="projectType">The type of the project.</param>
        /// <returns>A list of custom project group association entities.</returns>
        public override List<GTCustomProjectGroupAssocEntity> GetAllGroupsForGrouping(long id, GTProjectType projectType)
        {
            try
            {
                var prjGroupingAssoc = GetGroupsForGrouping(id, projectType);
                var actFav = UserContext.UserCustomization.GetFav(id, projectType);
                if (actFav is null)
                {
                    return prjGroupingAssoc;
                }

                // The synthetic favourite id is 9000000 plus project id plus the enum value. For
                // example, project 42 of type value 2 gives 9000044. Different (id, type) pairs
                // can produce the same value, such as 43 with type 1.
                prjGroupingAssoc.Add(new GTCustomProjectGroupAssocEntity()
                {
                    IntId = 9000000L + id + (int)projectType,
                    CpgId = 0,
                    Pos = actFav.Pos,
                    PrjId = id,
                    PrjType = projectType,
                });
                return prjGroupingAssoc;
            }
            catch
            {
                return new List<GTCustomProjectGroupAssocEntity>(0);
            }
        }

        /// <summary>
        /// Retrieves all named computers that are not in a specific group as a list.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        /// <returns>An enumerable collection of simple group entry DTOs for the named computers.</returns>
        public override IEnumerable<GTSimpleGroupEntryDto> GetAllNamedComputerNotInGroupAsList(long groupId)
        {
            List<long?> usedComList; // Identifies already used computers
            try
            {
                usedComList = Cache.TblAccessGroupMembersDto
                    .Where(x => x.AccessType == GTAccessType.Computer && x.IntGroupId == groupId)
                    .Select(x => x.IntMemberId)
                    .ToList();
            }
            catch
            {
                usedComList = new List<long?>(0);
            }

            // Each user (computer) that is not in usedComList is added
            try
            {
                // A null IntMemberId in usedComList never matches a computer id, so members with a
                // null id exclude nothing.
                return Cache.TblComputerDto.Where(x => !usedComList.Contains(x.IntComputerId)).Select(x => x.ToSimpleGroupEntry(SimpleGroupEntryImageIdentifierComputer, groupId)).ToList();
            }
            catch
            {
                // If filtering fails, every computer is listed, including those already in the
                // group.
                return Cache.TblComputerDto.Select(x => x.ToSimpleGroupEntry(SimpleGroupEntryImageIdentifierComputer, groupId)).ToList();
            }
        }

        /// <summary>
        /// Retrieves all named users that are not in a specific group as a list.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        /// <returns>An enumerable collection of simple group entry DTOs for the named users.</returns>
        public override IEnumerable<GTSimpleGroupEntryDto> GetAllNamedUsersNotInGroupAsList(long groupId)
        {
            List<long?> usedComList; // Identifies already used users
            try
            {
                usedComList = Cache.TblAccessGroupMembersDto
                    .Where(x => x.AccessType == GTAccessType.User && x.IntGroupId == groupId)
                    .Select(x => x.IntMemberId)
                    .ToList();
            }
            catch
            {
                usedComList = new List<long?>(0);
            }

            var returnList = new List<GTSimpleGroupEntryDto>();

            // This is the idEverybody user!
            if (!usedComList.Contains(-1L))
            {
                returnList.Add(GenerateEverybody().ToSimpleGroupEntry(SimpleGroupEntryImageIdentifierUser, -1L));
            }

            // Each user (user name) that is not in usedComList is added
            try
            {
                returnList.AddRange(Cache.TblUserDto.Where(x => !usedComList.Contains(x.IntUserId)).Select(x => x.ToSimpleGroupEntry(SimpleGroupEntryImageIdentifierUser, groupId)).ToList());
            }
            catch
            {
                // If filtering fails, every user is listed, including those already in the group.
                // The everybody entry added above is kept.
                returnList.AddRange(Cache.TblUserDto.Select(x => x.ToSimpleGroupEntry(SimpleGroupEntryImageIdentifierUser, groupId)).ToList());
            }

            return returnList;
        }

        /// <summary>
        /// Retrieves all project grouping associations.
        /// </summary>
        /// <returns>A list of custom project group association entities.</returns>
        public override List<GTCustomProjectGroupAssocEntity> GetAllProjectGroupingAssoc()
        {
            try
            {
                var prjGroupingAssoc = GetProjectGroupingAssoc();
                var actFavs = UserContext.UserCustomization.GetFavs();
                // Favourite entries are numbered from 900000 upward in the order GetFavs returns
                // them, so their ids shift whenever the favourites list changes. CpgId 0 marks
                // them as favourites and not as real group links.
                long i = 900000L;
                foreach (var fav in actFavs)
                {
                    prjGroupingAssoc.Add(new GTCustomProjectGroupAssocEntity()
                    {
                        IntId = i,
                        CpgId = 0,
                        Pos = fav.Pos,
                        PrjId = fav.ProjectId,
                        PrjType = fav.ProjectType,
                    });
                    i++;
                }
                return prjGroupingAssoc;
            }
            catch
            {
                return new List<GTCustomProjectGroupAssocEntity>(0);
            }
        }
    }
}
