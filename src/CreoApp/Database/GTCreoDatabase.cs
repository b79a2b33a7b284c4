/*
 * Wraps the shared database context SutDbContext.Db for Creo projects, license servers, PSF
 * license keys, PSF key usage links and extra project environment settings. The constructor copies
 * several caches into fields, and most read methods answer from those copies. Write methods map a
 * DTO to its table entity, save or delete it through the context, then reset the matching cache
 * type. The List fields are copied at construction, so saves and deletes made through this
 * instance do not change their membership; a new instance reads the reset caches.
 */
using NLog;
using GARDENOR.Shared.AppStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using Database;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;

namespace CreoApp.Database
{
    public class GTCreoDatabase : GTAbstractAppDatabase<IGTCreoSystemEnvs>
    {
        /// <summary>
        /// Project snapshot that CheckProjectName, the Delete/Get project methods and GetProjects
        /// all search; deleted or newly saved projects stay absent or present as they were at
        /// construction.
        /// </summary>
        private readonly List<GTCreoProjectDto> _creoProjectDto;

        /// <summary>
        /// Usage links from a PSF key (PsfKeyId) to an owner id (UserId), qualified by AccessType;
        /// for Project links, UserId holds the project id, as CopyProjectPsfSettings matches it
        /// against project ids.
        /// </summary>
        private readonly IEnumerable<GTPsfFileAggregationEntity>
            _psfFileGroupAggregationDto;

        /// <summary>
        /// Shared by GetAllCreoLicFiles, GetAllPsfKeys and the join in GetPsfKeyForProject.
        /// </summary>
        private readonly List<GTCreoLicFilesDto> _tblCreoLicFilesDto;
        private readonly List<GTCreoLicServerDto> _tblCreoLicServerDto;

        private readonly IEnumerable<GTTblProjectEnvAddDto> _tblProjectenvaddDto;

        public GTCreoDatabase()
        {
            _creoProjectDto = SutDbContext.Db.GetCache<GTCreoProjectDto>().ToList();
            _psfFileGroupAggregationDto = SutDbContext.Db.GetCache<GTPsfFileAggregationEntity>();
            _tblCreoLicFilesDto = SutDbContext.Db.GetCache<GTCreoLicFilesDto>().ToList();
            _tblCreoLicServerDto = SutDbContext.Db.GetCache<GTCreoLicServerDto>().ToList();
            _tblProjectenvaddDto = SutDbContext.Db.GetCache<GTTblProjectEnvAddDto>();
        }

        /// <summary>
        /// The access type comes from the DTO's Type, unlike AddPsfToProject, which forces Project;
        /// there is no duplicate check, so two calls save two identical links.
        /// </summary>
        public void AddPsfToGroup(GTPsfKeyUsageDto psfKeyUsageDto)
        {
            var newEntity = new GTPsfFileAggregationEntity
            {
                PsfKeyId = psfKeyUsageDto.KeyId, UserId = psfKeyUsageDto.UserId, AccessType = psfKeyUsageDto.Type
            };

            // Reset after saving so caches fetched afterwards include the new link; this
            // instance's field is not re-read.
            SutDbContext.Db.Save(newEntity);
            SutDbContext.Db.ResetCache(newEntity.GetType());
        }

        public void AddPsfToProject(GTPsfKeyUsageDto psfKeyUsageDto)
        {
            var newEntity = new GTPsfFileAggregationEntity
            {
                PsfKeyId = psfKeyUsageDto.KeyId, UserId = psfKeyUsageDto.UserId, AccessType = GTAccessGroupType.Project
            };

            SutDbContext.Db.Save(newEntity);
            SutDbContext.Db.ResetCache(newEntity.GetType());
        }

        /// <summary>
        /// With isNew the name must be unused; otherwise only the project being edited (prjId) may
        /// hold the name. Any exception counts as the name being free.
        /// </summary>
        public bool CheckProjectName(string prjName, bool isNew = false, long prjId = 0)
        {
            try
            {
                // Test, ob der Name bereits in einem anderen Projekt verwendet wird
                if (isNew)
                    return _creoProjectDto.Where(x => x.TxtProjectName == prjName).ToList().Count == 0;

                // Excludes the edited project's own id: with a project "A" of id 5, ("A", false,
                // 5) returns true and ("A", false, 7) returns false, while ("A", true) returns
                // false; the comparison is case-sensitive.
                return _creoProjectDto.Where(x => x.TxtProjectName == prjName && x.IntProjectId != prjId).ToList().Count == 0;
            }
            catch
            {
                return true;
            }
        }

        public void CopyProjectEnvSettings(long origProjectId, long copyProjectId)
        {
            // Resets before reading so the copy uses current rows rather than the constructor's
            // snapshot.
            SutDbContext.Db.ResetCache(typeof(GTTblProjectEnvAddDto));
            var origEnvs = SutDbContext.Db.GetCache<GTTblProjectEnvAddDto>().Where(x => x.IntProjectId == origProjectId)
                .ToList();

            // Each row becomes a new row with the same parameter and value under copyProjectId;
            // calling twice copies the settings twice.
            foreach (var origEnv in origEnvs)
            {
                SutDbContext.Db.Save(new GTTblProjectEnvAdd
                {
                    IntProjectId = copyProjectId, TxtParam = origEnv.TxtParam, TxtParamValue = origEnv.TxtParamValue
                });
            }

            SutDbContext.Db.ResetCache(typeof(GTTblProjectEnvAddDto));
        }

        /// <summary>
        /// Reads links from the constructor's snapshot, so links added after construction are not
        /// copied; any exception is swallowed, which can leave a partial copy without notice.
        /// </summary>
        public void CopyProjectPsfSettings(long origProjectId, long copyProjectId, GTAccessGroupType accessType)
        {
            try
            {
                foreach (var x in _psfFileGroupAggregationDto.Where(x =>
                             x.AccessType == accessType && x.UserId == origProjectId))
                {
                    SutDbContext.Db.Save(new GTPsfFileAggregationEntity
                    {
                        AccessType = accessType, PsfKeyId = x.PsfKeyId, UserId = copyProjectId
                    });
                }

                SutDbContext.Db.ResetCache(typeof(GTPsfFileAggregationEntity));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates an unlocked server row with placeholder display name and empty server string,
        /// then returns its DTO.
        /// </summary>
        public GTCreoLicServerDto CreateCreoLicServer()
        {
            var dbServer = new GTTblCreoLicServer
            {
                Locked = 0,
                Comment = string.Empty,
                DisplayName = "New Creo License Server",
                CreoLicServer = "",
                BackupBehavior = 0,
                Behavior = 0,
                IsBackup = 0
            };

            SutDbContext.Db.Save(dbServer);
            // Mapping happens after Save, so the DTO reflects the entity as it stands after
            // saving.
            var server = MapTo<GTTblCreoLicServer, GTCreoLicServerDto>(dbServer);
            // The reset uses the DTO type, the same type the constructor's server cache is fetched
            // by.
            SutDbContext.Db.ResetCache(server.GetType());
            return server;
        }

        public override IGTSystemEnvs CreateNewSysEnv()
        {
            return new GTTblCreoSystemEnv().AsInterface();
        }

        public GTCreoLicFilesDto CreatePsfKey()
        {
            var dbPsfKey = new GTTblCreoLicFiles
            {
                Locked = 0, Comment = string.Empty, DisplayName = "New PSF key", PsfKeyName = "parametric.psf"
            };

            SutDbContext.Db.Save(dbPsfKey);
            var psfKey = MapTo<GTTblCreoLicFiles, GTCreoLicFilesDto>(dbPsfKey);
            SutDbContext.Db.ResetCache(psfKey.GetType());
            return psfKey;
        }

        public override IGTSystemEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units)
        {
            // Admin sessions get the stored system environment with id 1; everyone else gets a
            // fresh environment merged with the given units.
            return
                AppContext.AppStatus.Contains(GTAppStates.Admin) ? SutDbContext.Db.GetSystemEnv<IGTCreoSystemEnvs>(1) :
                GetMergedSystemEnvs(new GTTblCreoSystemEnv().AsInterface(), units);
        }

        public void DeleteCreoLicServer(GTCreoLicServerDto key)
        {
            // Delete errors are logged at Debug level and swallowed, so callers can't tell whether
            // the row was removed.
            try
            {
                var dbServer = MapTo<GTCreoLicServerDto, GTTblCreoLicServer>(key);
                SutDbContext.Db.Delete(dbServer);
                SutDbContext.Db.ResetCache(key.GetType());
            }
            catch (Exception e)
            {
                Logger.Debug(e);
            }
        }

        /// <summary>
        /// Always returns true when it returns; errors from Delete propagate instead.
        /// </summary>
        public bool DeletePrjEnvAddSetting(GTTblProjectEnvAddDto itemToDelete)
        {
            var dbItem = MapTo<GTTblProjectEnvAddDto, GTTblProjectEnvAdd>(itemToDelete);
            SutDbContext.Db.Delete(dbItem);
            SutDbContext.Db.ResetCache(itemToDelete.GetType());
            return true;
        }

        public GTCreoProjectDto DeleteProjectById(long id)
        {
            // Searches the snapshot, so an id with no project throws InvalidOperationException,
            // and a project already deleted by this instance is still found and deleted again.
            var project = _creoProjectDto.First(x => x.IntProjectId == id);
            var dbProject = MapTo<GTCreoProjectDto, GTTblProject>(project);

            SutDbContext.Db.Delete(dbProject);
            SutDbContext.Db.ResetCache(project.GetType());
            return project;
        }

        public GTCreoProjectDto DeleteProjectByName(string projectName)
        {
            // Matches on TxtProjectName, the field CheckProjectName uses.
            var project = _creoProjectDto.First(x => x.TxtProjectName == projectName);
            var dbProject = MapTo<GTCreoProjectDto, GTTblProject>(project);

            SutDbContext.Db.Delete(dbProject);
            SutDbContext.Db.ResetCache(project.GetType());
            return project;
        }

        /// <summary>
        /// Same pattern as DeleteCreoLicServer: errors are logged at Debug and swallowed.
        /// </summary>
        public void DeletePsfKey(GTCreoLicFilesDto key)
        {
            try
            {
                var dbKey = MapTo<GTCreoLicFilesDto, GTTblCreoLicFiles>(key);
                SutDbContext.Db.Delete(dbKey);
                SutDbContext.Db.ResetCache(key.GetType());
            }
            catch (Exception e)
            {
                Logger.Debug(e);
            }
        }

        /// <summary>
        /// Returns the snapshot list itself, not a copy; GetAllPsfKeys returns the same list.
        /// </summary>
        public List<GTCreoLicFilesDto> GetAllCreoLicFiles()
        {
            return _tblCreoLicFilesDto;
        }

        public List<GTCreoLicServerDto> GetAllCreoLicServer()
        {
            return _tblCreoLicServerDto;
        }

        public IEnumerable<GTCreoLicFilesDto> GetAllPsfKeys()
        {
            return _tblCreoLicFilesDto;
        }

        public GTCreoProjectDto GetProjectById(long id)
        {
            try
            {
                // List.Find returns null when no project has the id.
                var tblProject = _creoProjectDto.Find(x => x.IntProjectId == id);
                return tblProject;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return null;
            }
        }

        public GTCreoProjectDto GetProjectByProjectName(string text)
        {
            try
            {
                // Matches TxtApplProiName, not TxtProjectName, which CheckProjectName and
                // DeleteProjectByName use; no match makes First throw, which is logged as an error
                // and turned into null.
                var project = _creoProjectDto.First(x => x.TxtApplProiName == text);
                return project;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return null;
            }
        }

        public List<GTCreoProjectDto> GetProjects()
        {
            try
            {
                // Returns the snapshot list itself, so callers share and can change it.
                return _creoProjectDto;
            }
            catch (Exception e)
            {
                Logger.Debug(e);
                throw;
            }
        }

        public IEnumerable<GTPsfKeyUsageDto> GetPsfKeyForProject(long id, GTAccessGroupType type)
        {
            try
            {
                // Inner join: links whose key id has no license file row drop out. The query runs
                // lazily when enumerated, so this try/catch only covers building it, not errors
                // while iterating.
                return _psfFileGroupAggregationDto.Join(_tblCreoLicFilesDto, psfUsage => psfUsage.PsfKeyId,
                        psf => psf.IntId,
                        (psfUsage, psf) => new
                        {
                            psfUsage, psf
                        })
                    .Where(a => a.psfUsage.AccessType == type && a.psfUsage.UserId == id)
                    .Select(a => new GTPsfKeyUsageDto(id, a.psf.IntId, a.psf.DisplayName, a.psf.Comment,
                        a.psf.PsfKeyName, a.psf.SortPos, !a.psf.Locked, type));
            }
            catch
            {
                return new List<GTPsfKeyUsageDto>(0);
            }
        }

        public GTCreoLicServerDto GetPtcLicServerById(long? id)
        {
            try
            {
                // A missing id and an unknown id both yield a new empty DTO rather than null.
                if (!id.HasValue)
                    return new GTCreoLicServerDto();

                var tblCreoLicServer = _tblCreoLicServerDto.First(x => x.IntId == id);
                return tblCreoLicServer;
            }
            catch
            {
                return new GTCreoLicServerDto();
            }
        }

        public void RemovePsfFromGroup(GTPsfKeyUsageDto psfKeyUsageDto)
        {
            // Reads the current cache, not the snapshot, and removes every non-project link for
            // this key and owner; ToList materializes matches before deleting.
            foreach (var x in SutDbContext.Db.GetCache<GTPsfFileAggregationEntity>().Where(x =>
                         x.AccessType != GTAccessGroupType.Project && x.PsfKeyId == psfKeyUsageDto.KeyId &&
                         x.UserId == psfKeyUsageDto.UserId).ToList())
                SutDbContext.Db.Delete(x);

            SutDbContext.Db.ResetCache(typeof(GTPsfFileAggregationEntity));
        }

        public void RemovePsfFromProject(GTPsfKeyUsageDto psfKeyUsageDto)
        {
            // Non-admin callers return silently with nothing removed.
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                return;

            foreach (var x in SutDbContext.Db.GetCache<GTPsfFileAggregationEntity>().Where(x =>
                         x.AccessType == GTAccessGroupType.Project && psfKeyUsageDto.KeyId == x.PsfKeyId &&
                         x.UserId == psfKeyUsageDto.UserId).ToList())
                SutDbContext.Db.Delete(x);

            SutDbContext.Db.ResetCache(typeof(GTPsfFileAggregationEntity));
        }

        public GTTblProjectEnvAddDto SavePrjEnvAddSetting(GTTblProjectEnvAddDto itemToSave)
        {
            // Returns a DTO mapped from Save's result, not the passed-in DTO.
            var dbResult = SutDbContext.Db.Save(MapTo<GTTblProjectEnvAddDto, GTTblProjectEnvAdd>(itemToSave));
            SutDbContext.Db.ResetCache(itemToSave.GetType());
            return MapTo<GTTblProjectEnvAdd, GTTblProjectEnvAddDto>(dbResult);
        }

        public GTCreoProjectDto SaveProject(GTCreoProjectDto tblProject)
        {
            var dbResult = SutDbContext.Db.Save(MapTo<GTCreoProjectDto, GTTblProject>(tblProject));
            SutDbContext.Db.ResetCache(tblProject.GetType());
            return MapTo<GTTblProject, GTCreoProjectDto>(dbResult);
        }

        /// <summary>
        /// Save persists the mapped entity; the server cache is reset by DTO type so later
        /// instances see the change.
        /// </summary>
        public void UpdateCreoLicServer(GTCreoLicServerDto creoLicServerDto)
        {
            var dbServer = MapTo<GTCreoLicServerDto, GTTblCreoLicServer>(creoLicServerDto);
            SutDbContext.Db.Save(dbServer);
            SutDbContext.Db.ResetCache(creoLicServerDto.GetType());
        }

        public void UpdateCreoPsfFile(GTCreoLicFilesDto psf)
        {
            var dbPsf = MapTo<GTCreoLicFilesDto, GTTblCreoLicFiles>(psf);
            SutDbContext.Db.Save(dbPsf);
            SutDbContext.Db.ResetCache(psf.GetType());
        }
    }
}
