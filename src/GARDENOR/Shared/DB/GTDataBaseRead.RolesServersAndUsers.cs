/*
 * Answers read queries on projects, license keys, role rights, sync servers, units and users from
 * the in-memory Cache lists rather than from storage. Most methods catch their own exceptions and
 * return an empty, default or null result instead of throwing. The sync server listing expands the
 * first stored row's semicolon-separated path into several entries and copies that row's settings
 * onto every returned entry.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;

namespace GARDENOR.Shared.DB;

public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
{ 
    /// <summary>
    /// Handles six project kinds the same way. For each kind it gathers the ids linked to
    /// groupIntId in the association cache, then returns the projects of that kind whose id is not
    /// in that list. Each kind has its own try, so a failure in one kind keeps the results of the
    /// others. Example: Creo projects 1, 2 and 3, with 2 linked to the group, yield simple projects
    /// 1 and 3.
    /// </summary>
    public override IEnumerable<GTSimpleProjectDto> GetProjectsForCustomGroupAsSimpleGroup(long groupIntId)
    {
        List<GTSimpleProjectDto> ret = new List<GTSimpleProjectDto>();
        try
        {
            List<long> idList = Cache.CustomProjectGroupAssociationDto
                .Where(x => x.CpgId == groupIntId && x.PrjType == GTProjectType.Creo)
                .Select(x=>x.PrjId).ToList();
            ret.AddRange(Cache.TblProjectDto.Where(x => idList.Contains(x.IntProjectId) == false)
                .Select(prj => prj.ToSimpleProject()).ToList());
        }
        catch { }
        try
        {
            List<long> idList = Cache.CustomProjectGroupAssociationDto
                .Where(x => x.CpgId == groupIntId && x.PrjType == GTProjectType.Modeling)
                .Select(x=>x.PrjId).ToList();
            // Modeling projects must also have Type Modeling, so other CED types in this table are
            // left out even when they are unlinked.
            ret.AddRange(Cache.TblCedProjectDto.Where(x => idList.Contains(x.Id) == false && x.Type == App_CED.DApp.CoCreate.Enum.GTCedType.Modeling)
                .Select(prj => prj.ToSimpleProject()).ToList());

        }
        catch { }
        try
        {
            List<long> idList = Cache.CustomProjectGroupAssociationDto
                .Where(x => x.CpgId == groupIntId && x.PrjType == GTProjectType.SolidWorks)
                .Select(x=>x.PrjId).ToList();
            ret.AddRange(Cache.TblSolidWorksProjectDto.Where(x => idList.Contains(x.ProjectId) == false)
                .Select(prj => prj.ToSimpleProject()).ToList());
        }
        catch { }
        try
        {
            List<long> idList = Cache.CustomProjectGroupAssociationDto
                .Where(x => x.CpgId == groupIntId && x.PrjType == GTProjectType.Inventor)
                .Select(x=>x.PrjId).ToList();
            ret.AddRange(Cache.TblInventorProjectDto.Where(x => idList.Contains(x.ProjectId) == false)
                .Select(prj => prj.ToSimpleProject()).ToList());
        }
        catch { }
        try
        {
            List<long> idList = Cache.CustomProjectGroupAssociationDto
                .Where(x => x.CpgId == groupIntId && x.PrjType == GTProjectType.AutoCad)
                .Select(x=>x.PrjId).ToList();
            ret.AddRange(Cache.TblAutoCadProjectDto.Where(x => idList.Contains(x.ProjectId) == false)
                .Select(prj => prj.ToSimpleProject()).ToList());
        }
        catch { }
        try
        {
            List<long> idList = Cache.CustomProjectGroupAssociationDto
                .Where(x => x.CpgId == groupIntId && x.PrjType == GTProjectType.FreeStyle)
                .Select(x=>x.PrjId).ToList();
            ret.AddRange(Cache.TblFreeStyleProjectDto.Where(x => idList.Contains(x.IntId) == false)
                .Select(prj => prj.ToSimpleProject()).ToList());
        }
        catch { }
        return ret;
    }
    
    public override IEnumerable<GTPsfKeyUsageDto> GetPsfKeyUsage(long id, GTAccessGroupType type)
    {
        // Aggregation rows are joined to keys on PsfKeyId = IntId and filtered on type and UserId.
        // Each match becomes an entry flagged true, so a key with two matching rows appears twice.
        IEnumerable<GTPsfKeyUsageDto> usedPsf = Cache.TblPsfFileGroupAggregationDto.Join(Cache.TblCreoLicFilesDto,
                psfUsage => psfUsage.PsfKeyId,
                psf => psf.IntId, (psfUsage, psf) => new { psfUsage, psf })
            .Where(a => a.psfUsage.AccessType == type && a.psfUsage.UserId == id).Select(a => new GTPsfKeyUsageDto(id, a.psf.IntId, a.psf.DisplayName, a.psf.Comment, a.psf.PsfKeyName, a.psf.SortPos, true, type));
        // Keys with no aggregation row for this type and id become entries flagged false, so every
        // key appears at least once in the result.
        IEnumerable<GTPsfKeyUsageDto> unUsedPsf = Cache.TblCreoLicFilesDto.Where(psf => Cache.TblPsfFileGroupAggregationDto.Exists(
                    x => x.AccessType == type && x.PsfKeyId == psf.IntId && x.UserId == id) == false)
            .Select(psf => new GTPsfKeyUsageDto(id, psf.IntId, psf.DisplayName, psf.Comment, psf.PsfKeyName, psf.SortPos, false, type));
        List<GTPsfKeyUsageDto> ret = usedPsf.ToList();
        ret.AddRange(unUsedPsf);
        // Sorting by DisplayName mixes used and unused entries rather than grouping them.
        return ret.OrderBy(o => o.DisplayName).ToList();
    }

    public override IEnumerable<GTRoleRightDto> GetRightGroupRights(long groupId)
    {
        try
        {
            // Matches are copied into a new list. On any exception the catch returns an empty
            // list, not null.
            List<GTRoleRightDto> tmp = Cache.RoleRightDto.Where(x => x.RoleId == groupId).ToList();
            var ret = new List<GTRoleRightDto>(tmp.Count);
            ret.AddRange(tmp);
            return ret;
        }
        catch
        {
            return new List<GTRoleRightDto>(0);
        }
    }
    public override List<List<long?>> GetRolesPerPrjAggregation(long prjId, GTProjectType prjType)
    {
        var currentUnits = Globals.CurrentUnits;
        GTTblPrjUnitAggregation[] unitAggregation = Cache.PrjUnitAggregationDto.Where(x => x.ItemType == GTAccessGroupType.Project && x.ItemId == prjId && x.PrjType == prjType).ToArray();
        List<List<long?>> ret = new List<List<long?>>();
        // Each project-level aggregation row for this id and project type is walked by
        // GetRoleIdsForPrjTreeItem, starting from a fresh list and the units read once above.
        IEnumerable<List<long?>> tmp = unitAggregation.Select(pa => GetRoleIdsForPrjTreeItem(pa, new List<long?>(), currentUnits));
        // Rows that yield no role ids are dropped.
        ret.AddRange(tmp.Where(ids => ids.Count > 0));
        return ret;
    }
    public override GTShadowUserEntity? GetShadowUser(string sid)
    {
        try
        {
            // First throws when no row's ObjectSid matches. The catch then returns a new blank
            // entity, so an unknown sid still gives a non-null result.
            return Cache.TblShadowUserDto.First(x => string.Equals(x.ObjectSid, sid));
        }
        catch
        {
            return new GTShadowUserEntity();
        }
    }

    public override GTSyncServerDto GetSyncServer(long id)
    {
        try
        {
            // Find returns null for an unknown id, so a server from CreateServer(id) is mapped and
            // returned instead. Errors are logged and give a mapped default server.
            return Cache.TblSyncserverDto.Find(x => x.IntId == id) ?? MapTo<GTSyncServer, GTSyncServerDto>(CreateServer(id));
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            return MapTo<GTSyncServer, GTSyncServerDto>(new GTSyncServer());
        }
    }

    public override List<GTSyncServerDto> GetSyncServers()
    {

        try
        {
            List<GTSyncServerDto> ret = new List<GTSyncServerDto>();
            var tmp = Cache.TblSyncserverDto[0];
            // The first row acts as a template: splitting its TxtPath on ';' gives one entry per
            // path, each built from that row with TxtPath set to the single path. A null path adds
            // no entries. Example: a TxtPath holding two paths, plus two more rows, yields four
            // entries.
            ret.AddRange(Cache.TblSyncserverDto[0]?.TxtPath?.Split(';').Select(server => new GTSyncServerDto(tmp) { TxtPath = server }) ?? new List<GTSyncServerDto>());
            try
            {
                // The remaining rows are appended as the cache's own objects.
                ret.AddRange(Cache.TblSyncserverDto.Skip(1));
            }
            catch { }
            // Active, CheckSumValidate and SyncType from the first row overwrite those of every
            // entry, which also changes the appended cached rows.
            var prio = Cache.TblSyncserverDto[0];
            foreach (GTSyncServerDto dto in ret)
            {
                dto.Active = prio.Active;
                dto.CheckSumValidate = prio.CheckSumValidate;
                dto.SyncType = prio.SyncType;
            }
            return ret;
        }
        catch
        {
            // An empty cache makes the index throw, so the cached list itself is returned.
            return Cache.TblSyncserverDto;
        }
    }

    public override List<IGTStandardSystemEnvs> GetSysEnvs()
    {
        // Returns the cached list itself, so changes made by callers show up in the cache.
        return Cache.TblSystemenvDto;
    }

    public override GTUnitDto? GetUnitById(long id)
    {
        try
        {
            // First throws when no unit matches, and the catch turns that into null.
            return Cache.TblUnitDto.First(x => x.IntId == id);
        }
        catch
        {

            return null;
        }
    }

    public override GTUnitDto? GetUnitGroup(long configGroupId)
    {
        try
        {

            // configGroupId is matched against unit IntId in the same table that GetUnitById
            // reads. Find returns null when no unit matches.
            return Cache.TblUnitDto.Find(x => x.IntId == configGroupId);
        }
        catch
        {

            return null;
        }
    }

    public override GTUserEntity? GetUserById(long userId)
    {
        try
        {
            
            // Find yields null for an unknown id.
            return Cache.TblUserDto.Find(x => x.IntUserId == userId);

        }
        catch
        {
            
            return null;
        }
    }

    public override GTUserEntity? GetUserByName(string userName)
    {
        try
        {
            // The name match ignores case using ordinal rules. With several matches the first in
            // cache order wins, and no match gives null.
            return Cache.TblUserDto.FirstOrDefault(x => string.Equals(x.TxtUserName, userName, StringComparison.OrdinalIgnoreCase));
        }
        catch
        {
            return null;
        }

    }

}
