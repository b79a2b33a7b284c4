/*
 * Reads access-control data out of the in-memory Cache tables to describe who and what may reach
 * items in a project and unit tree. The role helpers share one pattern. For a list of role ids,
 * each role's members of one kind are joined with a cache table, and the results are intersected
 * across roles, so only members common to every contributing role survive.
 * GetRoleIdsForPrjTreeItem gathers those role ids by climbing a tree item's ancestors, while
 * GetPrjAsSimplePrj and SetTreeItemName fill in display names. GetUnitChain builds a root-first
 * chain of units, either by handing off to GetCurrentUnits or by following ancestor links upward.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;

namespace GARDENOR.Shared.DB;

// ReSharper disable once InconsistentNaming
public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
{
    /// <summary>
    /// Returns the ids of shadow custom groups that are AuthProvider members of every role that has
    /// any such member. A role with no matching members is skipped instead of emptying the result,
    /// so roles A {x, y}, B with none and C {y, z} give {y}.
    /// </summary>
    private List<string> GetAuthGroupsForRoles(List<long?> roleIds)
    {
        List<string> list = null;
        foreach (long? roleId in roleIds)
        {
            // ReSharper disable once ReplaceWithSingleCallToAny
            if ((from lq in (from agm in Cache.TblAccessGroupMembersDto
                                where agm.IntGroupId == roleId
                                select agm).Join(Cache.TblShadowCustomGroupDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTShadowCustomGroupEntity lq) => lq.IntId, (agm, lq) => new { agm, lq })
                where lq.agm.AccessType == GTAccessType.AuthProvider
                select lq.lq.Id).Any())
            {
                // The first role that has members seeds the list, and each later one narrows it.
                // Once the intersection becomes empty it stays empty, because a null list is the
                // seeding test.
                list = ((list == null) ? (from lq in (from agm in Cache.TblAccessGroupMembersDto
                                                            where agm.IntGroupId == roleId
                                                            select agm).Join(Cache.TblShadowCustomGroupDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTShadowCustomGroupEntity lq) => lq.IntId, (agm, lq) => new { agm, lq })
                                        where lq.agm.AccessType == GTAccessType.AuthProvider
                                        select lq.lq.Id).ToList() : list.Intersect(from lq in (from agm in Cache.TblAccessGroupMembersDto
                                                                                    where agm.IntGroupId == roleId
                                                                                    select agm).Join(Cache.TblShadowCustomGroupDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTShadowCustomGroupEntity lq) => lq.IntId, (agm, lq) => new { agm, lq })
                                        where lq.agm.AccessType == GTAccessType.AuthProvider
                                        select lq.lq.Id).ToList());
            }
        }
        // With no roles, or no role having AuthProvider members, an empty list is returned rather
        // than null.
        return list ?? new List<string>();
    }

    /// <summary>
    /// Uses the same intersection scheme over Computer members, joined by computer id, and leaves
    /// out computers whose locked flag is Yes.
    /// </summary>
    private List<string> GetComputersForRoles(List<long?> roleIds)
    {
        List<string> list = null;
        foreach (long? roleId in roleIds)
        {
            // ReSharper disable once ReplaceWithSingleCallToAny
            if ((from a in (from agm in Cache.TblAccessGroupMembersDto
                    where agm.IntGroupId == roleId
                    select agm).Join(Cache.TblComputerDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTComputerEntity c) => c.IntComputerId, (agm, c) => new { agm, c })
                where a.agm.AccessType == GTAccessType.Computer && a.c.BlnLocked != GTYesNo.Yes
                select a.c.TxtComputerName.ToLower()).Any())
            {
                // Names are lowercased before intersecting, so "PC1" in one role and "pc1" in
                // another count as the same computer. The seeding ToList keeps duplicates, while
                // Intersect yields each name once, so a single role can return repeats.
                list = ((list == null) ? (from a in (from agm in Cache.TblAccessGroupMembersDto
                            where agm.IntGroupId == roleId
                            select agm).Join(Cache.TblComputerDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTComputerEntity c) => c.IntComputerId, (agm, c) => new { agm, c })
                    where a.agm.AccessType == GTAccessType.Computer && a.c.BlnLocked != GTYesNo.Yes
                    select a.c.TxtComputerName.ToLower()).ToList() : list.Intersect(from a in (from agm in Cache.TblAccessGroupMembersDto
                        where agm.IntGroupId == roleId
                        select agm).Join(Cache.TblComputerDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTComputerEntity c) => c.IntComputerId, (agm, c) => new { agm, c })
                    where a.agm.AccessType == GTAccessType.Computer && a.c.BlnLocked != GTYesNo.Yes
                    select a.c.TxtComputerName.ToLower()).ToList());
            }
        }
        return list ?? new List<string>();
    }

    /// <summary>
    /// Uses the same intersection scheme for Ldap members and returns the stored query strings.
    /// These are not lowercased, so queries from different roles must match exactly, including
    /// case.
    /// </summary>
    private List<string> GetLdapForRoles(List<long?> roleIds)
    {
        List<string> list = null;
        foreach (long? roleId in roleIds)
        {  
            // ReSharper disable once ReplaceWithSingleCallToAny
            if ((from lq in (from agm in Cache.TblAccessGroupMembersDto
                    where agm.IntGroupId == roleId
                    select agm).Join(Cache.TblLdapQueryDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTLdapQueryEntity lq) => lq.IntId, (agm, lq) => new { agm, lq })
                where lq.agm.AccessType == GTAccessType.Ldap
                select lq.lq.Query).Any())
            {
                list = ((list == null) ? (from lq in (from agm in Cache.TblAccessGroupMembersDto
                            where agm.IntGroupId == roleId
                            select agm).Join(Cache.TblLdapQueryDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTLdapQueryEntity lq) => lq.IntId, (agm, lq) => new { agm, lq })
                    where lq.agm.AccessType == GTAccessType.Ldap
                    select lq.lq.Query).ToList() : list.Intersect(from lq in (from agm in Cache.TblAccessGroupMembersDto
                        where agm.IntGroupId == roleId
                        select agm).Join(Cache.TblLdapQueryDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTLdapQueryEntity lq) => lq.IntId, (agm, lq) => new { agm, lq })
                    where lq.agm.AccessType == GTAccessType.Ldap
                    select lq.lq.Query).ToList());
            }
        }
        return list ?? new List<string>();
    }

    /// <summary>
    /// Looks up a project of the given type in that type's own cache table, each keyed by its own
    /// id property. The project is converted to the common simple form with the same fixed
    /// arguments in every branch.
    /// </summary>
    private GTSimpleProjectDto GetPrjAsSimplePrj(long id, GTProjectType prjType)
    {
        switch (prjType)
        {
            case GTProjectType.Creo:
            {
                // Find returns null when nothing matches, and the check below turns that into a
                // null result. SetTreeItemName relies on this to report failure.
                GTCreoProjectDto gtCreoProjectDto = Cache.TblProjectDto.Find((GTCreoProjectDto x) => x.IntProjectId == id);
                if (gtCreoProjectDto == null)
                {
                    return null;
                }
                return gtCreoProjectDto.ToSimpleProject(string.Empty, -1L);
            }
            case GTProjectType.FreeStyle:
            {
                GTFreeStyleProjectDto gtFreeStyleProjectDto = Cache.TblFreeStyleProjectDto.Find((GTFreeStyleProjectDto x) => x.IntId == id);
                if (gtFreeStyleProjectDto == null)
                {
                    return null;
                }
                return gtFreeStyleProjectDto.ToSimpleProject(string.Empty, -1L);
            }
            case GTProjectType.Modeling:
            {
                GTTblCedProjectDTO gtTblCedProjectDTO = Cache.TblCedProjectDto.Find((GTTblCedProjectDTO x) => x.Id == id);
                if (gtTblCedProjectDTO == null)
                {
                    return null;
                }
                return gtTblCedProjectDTO.ToSimpleProject(string.Empty, -1L);
            }
            case GTProjectType.SolidWorks:
            {
                Database.Model.Templates.System.IGTSwxProject gtSwxProject = Cache.TblSolidWorksProjectDto.Find((Database.Model.Templates.System.IGTSwxProject x) => x.ProjectId == id);
                if (gtSwxProject == null)
                {
                    return null;
                }
                return gtSwxProject.ToSimpleProject(string.Empty, -1L);
            }
            case GTProjectType.Inventor:
            {
                Database.Model.Templates.System.IGTInvProject gtInvProject = Cache.TblInventorProjectDto.Find((Database.Model.Templates.System.IGTInvProject x) => x.ProjectId == id);
                if (gtInvProject == null)
                {
                    return null;
                }
                return gtInvProject.ToSimpleProject(string.Empty, -1L);
            }
            case GTProjectType.AutoCad:
            {
                Database.Model.Templates.System.IGTAcadProject gtAcadProject = Cache.TblAutoCadProjectDto.Find((Database.Model.Templates.System.IGTAcadProject x) => x.ProjectId == id);
                if (gtAcadProject == null)
                {
                    return null;
                }
                return gtAcadProject.ToSimpleProject(string.Empty, -1L);
            }
            // Any project type without a branch here also yields null.
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Climbs from a tree item through its ancestors, appending role ids to roleIds in place and
    /// returning that same list. Only ancestors' ids are added, not the starting item's own ItemId.
    /// For an item under role row A with ItemId 5, itself under unit U, the list gains 5 and then
    /// U's access group id.
    /// </summary>
    private List<long?> GetRoleIdsForPrjTreeItem(GTTblPrjUnitAggregation pa, List<long?> roleIds, GTUnitObservableCollection currentUnits)
    {
        try
        {
            // For a unit ancestor, AncestorId is matched against the tree items in currentUnits.
            // The group id comes from the first usage entry of type Unit for that unit, and the
            // climb ends here.
            if (pa.AncestorType == GTAccessGroupType.Unit)
            {
                GTTreeViewUnitItemDto treeItem = currentUnits.First((GTTreeViewUnitItemDto x) => x.IntId == pa.AncestorId);
                roleIds.Add(Cache.TblAccessGroupUsageDto.First((GTAccessGroupUsageEntity x) => x.UserId == treeItem.Unit.IntId && x.UsageType == GTAccessGroupType.Unit).GroupId);
                return roleIds;
            }
            if (pa.AncestorType == GTAccessGroupType.Role)
            {
                // A role ancestor is another aggregation row, found by its Id. Its ItemId is added
                // before recursing, so nearer roles come first in the list.
                GTTblPrjUnitAggregation child = Cache.PrjUnitAggregationDto.First((GTTblPrjUnitAggregation x) => x.Id == pa.AncestorId);
                roleIds.Add(child.ItemId);
                return GetRoleIdsForPrjTreeItem(child, roleIds, currentUnits);
            }
            // A Standard ancestor ends the climb without adding anything.
            if (pa.AncestorType == GTAccessGroupType.Standard)
            {
                return roleIds;
            }
        }
        catch
        {
        }
        // Reached for any other ancestor type, and whenever a First call finds no match and
        // throws. A fresh empty list is returned, but ids already appended to the caller's roleIds
        // stay there.
        return [];
    }

    /// <summary>
    /// Uses the same intersection scheme for User members, joined by user id, and skips users whose
    /// locked flag equals 1. Names are lowercased, so the comparison across roles ignores case.
    /// </summary>
    private List<string> GetUsersForRoles(List<long?> roleIds)
    {
        List<string> list = null;
        foreach (long? roleId in roleIds)
        {
            // ReSharper disable once ReplaceWithSingleCallToAny
            if ((from a in (from agm in Cache.TblAccessGroupMembersDto
                        where agm.IntGroupId == roleId
                        select agm).Join(Cache.TblUserDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTUserEntity u) => u.IntUserId, (agm, u) => new { agm, u })
                    where a.agm.AccessType == GTAccessType.User && a.u.BlnLocked != 1
                    select a.u.TxtUserName.ToLower()).Any())
            {
                list = ((list == null) ? (from a in (from agm in Cache.TblAccessGroupMembersDto
                                            where agm.IntGroupId == roleId
                                            select agm).Join(Cache.TblUserDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTUserEntity u) => u.IntUserId, (agm, u) => new { agm, u })
                        where a.agm.AccessType == GTAccessType.User && a.u.BlnLocked != 1
                        select a.u.TxtUserName.ToLower()).ToList() : list.Intersect(from a in (from agm in Cache.TblAccessGroupMembersDto
                                                                    where agm.IntGroupId == roleId
                                                                    select agm).Join(Cache.TblUserDto, (GTAccessGroupMemberEntity agm) => agm.IntMemberId, (GTUserEntity u) => u.IntUserId, (agm, u) =>
                          new
                          {
                              agm,
                              u
                          })
                        where a.agm.AccessType == GTAccessType.User && a.u.BlnLocked != 1
                        select a.u.TxtUserName.ToLower()).ToList());
            }
        }
        return list ?? new List<string>();
    }

    /// <summary>
    /// Sets newItem.Name for a project or role row and reports whether it did. Any other item type,
    /// or a project or group absent from the cache, returns false and leaves the name unchanged.
    /// </summary>
    private bool SetTreeItemName(GTTblPrjUnitAggregation child, GTTreeViewPrjItemDto newItem)
    {
        if (child.ItemType == GTAccessGroupType.Project)
        {
            GTSimpleProjectDto prjAsSimplePrj = GetPrjAsSimplePrj(child.ItemId, child.PrjType);
            if (prjAsSimplePrj == null)
            {
                return false;
            }
            newItem.Name = prjAsSimplePrj.Name;
            return true;
        }
        if (child.ItemType != GTAccessGroupType.Role)
        {
            return false;
        }
        // Role rows carry the access group id in ItemId, so the name comes from the access group
        // table.
        GTTblAccessGroupDto gTTblAccessGroupDto = Cache.TblAccessGroupDto.Find((GTTblAccessGroupDto x) => x.IntId == child.ItemId);
        if (gTTblAccessGroupDto == null)
        {
            return false;
        }
        newItem.Name = gTTblAccessGroupDto.TxtGroupName;
        return true;
    }

    /// <summary>
    /// Because it is static, one count is shared by every instance of this class and its
    /// subclasses. An initial count of 1 lets a single holder in at a time.
    /// </summary>
    protected static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1);

    /// <summary>
    /// Returns the units from the root down to lastUnit. When lastUnit has usable children, it
    /// instead returns whatever GetCurrentUnits gives for the first of them.
    /// </summary>
    private IEnumerable<GTTreeViewUnitItemDto> GetUnitChain(GTTreeViewUnitItemDto lastUnit)
    {
        if (lastUnit == null)
        {
            return [];
        }
        // Only children that are unlocked and whose unit reports UserIsInGroup qualify.
        List<GTTreeViewUnitItemDto> list = GetChildUnits(lastUnit.IntId).Where((GTTreeViewUnitItemDto x) => !x.Locked && x.Unit.UserIsInGroup()).ToList();
        if (list.Any())
        {
            return GetCurrentUnits(list.First());
        }
        List<GTMultiUnitEntity> multiUnitAggregationDto = Cache.MultiUnitAggregationDto;
        List<GTTreeViewUnitItemDto> list2 = [];
        // Walks upward from lastUnit through MultiUnitAggregationDto, where an AncestorId of -1
        // marks the top.
        long num = lastUnit.IntId;
        while (num != -1)
        {
            try
            {
                // If either First finds no match it throws. The catch then stops the walk and
                // keeps the units gathered so far, so a broken link yields a chain cut short at
                // that point.
                GTMultiUnitEntity item = multiUnitAggregationDto.First((GTMultiUnitEntity x) => x.IntId == num);
                list2.Add(new GTTreeViewUnitItemDto
                {
                    IntId = item.IntId,
                    AncestorId = item.AncestorId,
                    IsVisible = item.IsVisible,
                    Unit = Cache.TblUnitDto.First((GTUnitDto x) => x.IntId == item.UnitId)
                });
                num = item.AncestorId;
            }
            catch
            {
                break;
            }
        }
        // The walk collects units nearest-first, so reversing puts the root first. For lastUnit 7,
        // whose ancestor is 3, whose ancestor is -1, the list [7, 3] becomes [3, 7] and gets
        // levels 0 and 1.
        list2.Reverse();
        for (int num2 = 0; num2 < list2.Count; num2++)
        {
            // Level is written on the Unit of each item and counts depth from the root at 0.
            list2[num2].Unit.Level = num2;
        }
        return list2;
    }
}
