/*
 * Keeps the AutoCAD project list and the extra per-project environment settings as read from the
 * cache of the SUT database context when the object is built, and serves checks, lookups, copies,
 * saves and deletes on them. Writes go to the database context and are followed by a ResetCache
 * call for the settings DTO type. The project list is copied into a List once, in the constructor.
 * Neither DeleteProjectById nor any other method here changes that list afterwards. The system
 * environment comes from the stored record in admin state, and is otherwise merged from a fresh
 * AutoCAD environment and the given units.
 */
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.AppStatus;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Model;

namespace Database.Model.Templates.System;

public class GTAutoCadDatabase : GTAbstractAppDatabase<IGTAcadSystemEnvs>
{
    private readonly List<IGTAcadProject> _acadProjects;

    private readonly IEnumerable<GTTblProjectEnvAddDto> _tblProjectenvaddDto;

    public GTAutoCadDatabase()
    {
        _acadProjects = SutDbContext.Db.GetCache<IGTAcadProject>().ToList();
        _tblProjectenvaddDto = SutDbContext.Db.GetCache<GTTblProjectEnvAddDto>();
    }

    public bool CheckProjectName(string prjName, bool isNew = false, long prjId = 0)
    {
        try
        {
            // A new project needs a name nobody uses yet. When editing, only the project with
            // prjId (the one being edited) may hold the name.
            if (isNew) return _acadProjects.Where(x => x.ProjectName == prjName).ToList().Count == 0;
            // For example, if project 5 is named "A", editing project 5 with "A" gives true, while
            // editing project 6 with "A" gives false.
            return _acadProjects.Where(x => x.ProjectName == prjName && x.ProjectId != prjId).ToList().Count == 0;
        }
        catch
        {
            // Any exception during the lookup makes the name count as available.
            return true;
        }
    }

    public void CopyProjectEnvSettings(long origProjectId, long copyProjectId)
    {
        // ToList fixes the matching rows before any Save runs; each row's parameter and value are
        // saved again under copyProjectId.
        foreach (var param in _tblProjectenvaddDto.Where(x => x.IntProjectId == origProjectId).ToList())
        {
            SutDbContext.Db.Save(new GTTblAutoCadProjectEnvAdd
            {
                ProjectId = copyProjectId,
                Param = param.TxtParam,
                ParamValue = param.TxtParamValue
            });
        }
        SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(typeof(GTTblProjectEnvAddDto));
    }

    public override IGTSystemEnvs CreateNewSysEnv()
    {
        return new GTTblAcadSystemEnv().AsInterface();
    }

    public override IGTSystemEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units)
    {
        // In admin state the stored AutoCAD environment read with key 1 is returned and units are
        // ignored.
        return AppContext.AppStatus.Contains(GTAppStates.Admin)
            ? SutDbContext.Db.GetSystemEnv<IGTAcadSystemEnvs>(1)
            : GetMergedSystemEnvs(new GTTblAcadSystemEnv().AsInterface(), units);
    }

    public bool DeletePrjEnvAddSetting(GTTblProjectEnvAddDto itemToDelete)
    {
        try
        {
            // The DTO is mapped to the table entity type, because Delete is called with that
            // entity.
            SutDbContext.Db.Delete(
                GTAbstractDataBase.MapTo<GTTblProjectEnvAddDto, GTTblAutoCadProjectEnvAdd>(itemToDelete));
            SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToDelete.GetType());
            return true;
        }
        catch
        {
            // Any failure, in the mapping, the delete or the cache reset, becomes false rather
            // than an exception.
            return false;
        }
    }

    public IGTAcadProject DeleteProjectById(long id)
    {
        // First throws InvalidOperationException when no project has this id.
        var prj = _acadProjects.First(x => x.ProjectId == id);
        SutDbContext.Db.Delete<IGTAcadProject>(prj);
        return prj;
    }

    public IGTAcadProject GetProjectById(long id)
    {
        try
        {
            // List.Find returns null when no project matches.
            return _acadProjects.Find(x => x.ProjectId == id);
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            return null;
        }
    }

    public List<IGTAcadProject> GetProjects()
    {
        try
        {
            // Callers get the same list instance this object holds, not a copy.
            return _acadProjects;
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
            throw;
        }
    }

    public GTTblProjectEnvAddDto SavePrjEnvAddSetting(GTTblProjectEnvAddDto itemToSave)
    {
        var tblItem = SutDbContext.Db.Save(
            GTAbstractDataBase.MapTo<GTTblProjectEnvAddDto, GTTblAutoCadProjectEnvAdd>(itemToSave));
        SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToSave.GetType());
        // The entity returned by Save is mapped back, so the caller gets that record rather than
        // the DTO it passed in.
        return GTAbstractDataBase.MapTo<GTTblAutoCadProjectEnvAdd, GTTblProjectEnvAddDto>(tblItem);
    }
}
