/*
 * Manages SolidWorks projects and their extra per-project environment settings through
 * SutDbContext.Db caches; library entries are not handled here. The constructor takes a snapshot
 * of the project list and keeps the env-settings sequence. Each write to the settings resets that
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Database.Model.System;

using GARDENOR.Shared;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using Shared.DB.DTO;
using Shared.DB.Model;

namespace Database.Model.Templates.System {
  public class GTSolidWorksDatabase : GTAbstractAppDatabase<IGTSwxSystemEnvs> {
    /// <summary>
    /// Private copy made by ToList at construction. DeleteProjectById leaves it as is.
    /// </summary>
    private readonly List<IGTSwxProject> _swxProjectDto;

    private readonly IEnumerable<GTTblProjectEnvAddDto> _tblProjectenvaddDto;

    public GTSolidWorksDatabase() {
      _swxProjectDto       = SutDbContext.Db.GetCache<IGTSwxProject>().ToList();
      _tblProjectenvaddDto = SutDbContext.Db.GetCache<GTTblProjectEnvAddDto>();
    }

    /// <summary>
    /// True when the name is free. Editing excludes prjId itself, and any exception also yields
    /// true.
    /// </summary>
    public bool CheckProjectName(string prjName, bool isNew = false, long prjId = 0) {
      try {
        // A new name must not exist yet. When editing, only the project with prjId (the one
        // being edited) may hold the name.
        if (isNew) {
          var cnt = _swxProjectDto.Where(x => x.ProjectName == prjName).ToList().Count;
          return cnt == 0;
        }

        return _swxProjectDto.Where(x => x.ProjectName == prjName && x.ProjectId != prjId).ToList().Count == 0;
      }
      catch {
        return true;
      }
    }

    /// <summary>
    /// ToList fixes the source rows before saving copies under copyProjectId, and the cache is
    /// reset once afterwards.
    /// </summary>
    public void CopyProjectEnvSettings(long origProjectId, long copyProjectId) {
      foreach (var gTblSwxProjectEnvAddDto in _tblProjectenvaddDto.Where(x => x.IntProjectId == origProjectId).ToList()) {
        SutDbContext.Db.Save(new GTTblSolidWorksProjectEnvAdd {
                                                                ProjectId   = copyProjectId,
                                                                Param       = gTblSwxProjectEnvAddDto.TxtParam,
                                                                ParamValue  = gTblSwxProjectEnvAddDto.TxtParamValue,
                                                              });
      }
      SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(typeof(GTTblProjectEnvAddDto));
    }

    public override IGTSystemEnvs CreateNewSysEnv() {
      return new GTTblSwxSystemEnv().AsInterface();
    }

    public override IGTSystemEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units) {
      // Admin state returns system env 1 directly. Otherwise a fresh env is merged with the units.
      return AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin) ? SutDbContext.Db.GetSystemEnv<IGTSwxSystemEnvs>(1) : GetMergedSystemEnvs(new GTTblSwxSystemEnv().AsInterface(), units);
    }

    /// <summary>
    /// Returns false instead of throwing on failure.
    /// </summary>
    public bool DeletePrjEnvAddSetting(GTTblProjectEnvAddDto itemToDelete) {
      try {
        SutDbContext.Db.Delete(itemToDelete.MapTo<GTTblProjectEnvAddDto, GTTblSolidWorksProjectEnvAdd>());
        SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToDelete.GetType());

        return true;
      }
      catch {
        return false;
      }
    }

    /// <summary>
    /// First throws InvalidOperationException for an unknown id. Only the database row is deleted
    /// here.
    /// </summary>
    public IGTSwxProject DeleteProjectById(long id) {
      var element = this._swxProjectDto.First(x => x.ProjectId == id);
      SutDbContext.Db.Delete(element);
      return element;
    }

    public IEnumerable<GTTblProjectEnvAddDto> GetPrjEnvSettings(long prjId) {
      return _tblProjectenvaddDto.Where(x => x.IntProjectId == prjId);
    }

    public IGTSwxProject GetProjectById(long id) {
      try {
        return _swxProjectDto.Find(x => x.ProjectId == id);
      }
      catch (Exception e) {
        Logger.Error(e);
      }

      return null;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy.
    /// </summary>
    public List<IGTSwxProject> GetProjects() {
      try {
        return _swxProjectDto;
      }
      catch (Exception e) {
        Logger.Debug(e);
        throw;
      }
    }

    /// <summary>
    /// Returns the saved entity mapped back to a DTO.
    /// </summary>
    public GTTblProjectEnvAddDto SavePrjEnvAddSetting(GTTblProjectEnvAddDto itemToSave) {
      var save = SutDbContext.Db.Save(itemToSave.MapTo<GTTblProjectEnvAddDto, GTTblSolidWorksProjectEnvAdd>());

      SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToSave.GetType());

      return save.MapTo<GTTblSolidWorksProjectEnvAdd, GTTblProjectEnvAddDto>();
    }
  }
}
