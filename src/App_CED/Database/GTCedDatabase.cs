/*
 * Data access for CED projects and their extra environment settings. The constructor copies the
 * project cache into a list and keeps a reference to the env-setting cache. Name checks, id
 * lookups and the project list all read these fields. Saves and deletes write through
 * SutDbContext.Db and then reset the matching cache. The project list is a copy made at
 * construction, so its membership does not change when projects are saved or deleted later through
 * this instance.
 */
using App_CED.DApp.CoCreate.Enum;
using Database;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Model;
using System.Linq;

namespace App_CED.Database
{
    internal class GTCedDatabase : GTAbstractAppDatabase<IGTCedSystemEnvs>
    {
        /// <summary>
        /// Snapshot taken with ToList when the instance is built. DeleteProjectById and SaveProject
        /// do not add to or remove from it.
        /// </summary>
        private readonly System.Collections.Generic.List<GTTblCedProjectDTO> _cedProjectDto;
        private readonly System.Collections.Generic.IEnumerable<GTTblProjectEnvAddDto> _tblProjectenvaddDto;
        public GTCedDatabase()
        {
            _cedProjectDto = SutDbContext.Db.GetCache<GTTblCedProjectDTO>().ToList();
            _tblProjectenvaddDto = SutDbContext.Db.GetCache<GTTblProjectEnvAddDto>();
        }
        /// <summary>
        /// The check only passes when names and types are equal. A new project passes with no match
        /// at all, and an existing one passes when no project but itself (prjId) matches. Any failure
        /// during the lookup lets the name through.
        /// </summary>
        public bool CheckProjectName(string prjName, GTCedType type, bool isNew = false, long prjId = 0)
        {
            try
            {
                if (isNew)
                {
                    return _cedProjectDto.Where(x => x.Name == prjName && x.Type == type).ToList().Count == 0;
                }
                // For an existing project, its own row is excluded. Example: project 5 is named
                // "A". Checking "A" for prjId 5 passes, but for prjId 6 it fails.
                return _cedProjectDto.Where(x => x.Name == prjName && x.Type == type && x.Id != prjId).ToList().Count == 0;
            }
            catch
            {
                return true;
            }
        }
        public void CopyProjectEnvSettings(long origProjectId, long copyProjectId)
        {
            // Each setting row of the original project is saved as a new row under the copy's id.
            // The matches are materialized before any save.
            foreach (var pi in _tblProjectenvaddDto.Where(x => x.IntProjectId == origProjectId).ToList())
            {
                SutDbContext.Db.Save(new GTTblCedProjectEnvAdd { CedProjectId = copyProjectId, Param = pi.TxtParam, ParamValue = pi.TxtParamValue });
            }
            // The cache is reset once, after all rows are saved.
            SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(typeof(GTTblProjectEnvAddDto));
        }
        public override IGTSystemEnvs CreateNewSysEnv()
        {
            return new GTTblCedSystemEnv().AsInterface();
        }
        public override IGTSystemEnvs CreatesSystemEnvs(System.Collections.Generic.IEnumerable<GTTreeViewUnitItemDto> units)
        {
            // In admin mode the stored system env with id 1 is returned instead of one merged from
            // the units.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                return SutDbContext.Db.GetSystemEnv<IGTCedSystemEnvs>(1);
            }
            // Otherwise a fresh CED system env is merged with the given units, and the current
            // standard env is attached to it.
            return GetMergedSystemEnvs(new GTTblCedSystemEnv().AsInterface(), units);
        }
        public bool DeletePrjEnvAddSetting(GTTblProjectEnvAddDto itemToDelete)
        {
            try
            {
                // On failure the method returns false and the cache is not reset.
                SutDbContext.Db.Delete(itemToDelete.MapTo<Shared.DB.Model.GTTblCedProjectEnvAdd>());
                SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToDelete.GetType());
                return true;
            }
            catch
            {
                return false;
            }
        }
        public GTTblCedProjectDTO DeleteProjectById(long id)
        {
            // First throws when no project has this id. The deleted item stays in the in-memory
            // list.
            var item = _cedProjectDto.First(x => x.Id == id);
            SutDbContext.Db.Delete(item.MapTo<Shared.DB.Model.GTTblCedProject>());
            SutDbContext.Db.ResetCache<GTTblCedProjectDTO>(item.GetType());
            return item;
        }
        public GTTblCedProjectDTO GetProjectById(long id)
        {
            try
            {
                // Find returns null when no project matches.
                return _cedProjectDto.Find(x => x.Id == id);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }
        public System.Collections.Generic.List<GTTblCedProjectDTO> GetProjects()
        {
            try
            {
                // Returns the internal list itself, so callers that change it also change what
                // this instance's lookups see.
                return _cedProjectDto;
            }
            catch (System.Exception ex)
            {
                Logger.Debug(ex);
                throw;
            }
        }
        public GTTblProjectEnvAddDto SavePrjEnvAddSetting(GTTblProjectEnvAddDto itemToSave)
        {
            var ret = SutDbContext.Db.Save(itemToSave.MapTo<Shared.DB.Model.GTTblCedProjectEnvAdd>());
            SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToSave.GetType());
            return ret.MapTo<GTTblProjectEnvAddDto>();
        }
        public GTTblCedProjectDTO SaveProject(GTTblCedProjectDTO itemToSave)
        {
            // The DTO is mapped to the model for saving, and the saved model is mapped back so the
            // caller gets what the database returned.
            var ret = SutDbContext.Db.Save(itemToSave.MapTo<Shared.DB.Model.GTTblCedProject>());
            SutDbContext.Db.ResetCache<GTTblCedProjectDTO>(itemToSave.GetType());
            return ret.MapTo<GTTblCedProjectDTO>();
        }
    }
}
