/*
 * Keeps the user's local settings and history in a SQLite database opened through one
 * GTConfigContext, and offers reads and writes on its tables. The constructor subscribes to
 * sync-success, project-start and app-status messages, promotes any fallback copy over the main
 * file, writes an empty database from resources if none exists, and opens the context; if that
 * fails, it tries numbered fallback files. Most methods take the static Lock before using the
 * context. Two lists cached at open, Creo analyses and protk entries, are updated alongside the
 * matching database writes.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Properties;
using GARDENOR.Shared.Config.Model;
using GARDENOR.Shared.ViewModel.StatusBar;
using GARDENOR.Shared.Util;
using Microsoft.EntityFrameworkCore;
using NLog;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace GARDENOR.Shared.Config
{
    public class GTUserDb
    {
        /// <summary>
        /// The logger is named after the App type, not this class, so entries go to the
        /// application's logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        /// <summary>
        /// Fallback files add a suffix of ".0" to ".9" to this name in the same stage-specific user
        /// folder.
        /// </summary>
        private const string GardenorConfigDb = "gardenorConf.db";
        private const string LastSync = "LastSync";
        /// <summary>
        /// The key of the TblConfig row whose presence means sync is paused.
        /// </summary>
        private const string NoSync = "NO_SYNC";
        /// <summary>
        /// It is static, so every instance shares it; it serializes use of the DbContext, which EF
        /// Core does not allow from several threads at once.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// This cache is filled by InitEntities and reloaded when null; AddToAnalysisContext and
        /// ChangeAnalysisContext mirror their saves into it, so SearchAnalysisContext can look up a
        /// path without a query.
        /// </summary>
        private List<GTCreoPrjAnalysis> _creoAnalysis;
        private GTConfigContext _entities;
        /// <summary>
        /// Only RemoveFromProtkDatContext changes this cache after it is loaded.
        /// </summary>
        private List<GTProtkDatEntries> _protkAnalysis;
        public GTUserDb()
        {
            var db = GTFileUtil.PathCombine(new[] { GTStageUtil.GetUserAppFolderWithStage(true), GardenorConfigDb });
            // FindOldVersions copies this second file over db when both exist, then deletes it.
            var db2 = GTFileUtil.PathCombine(new[] { GTStageUtil.GetUserAppFolderWithStage(true), "gardenorConf2.db" });

            // A successful sync writes the LastSync time, a project start updates the
            // TblProjectStarts counters, and an app status change adds or removes the NO_SYNC
            // flag.
            GTMessenger.Register<GTSuccessSyncMessage>(this, AddLastSync);
            GTMessenger.Register<GTProjectStartMessage>(this, IncrementProjectStart);
            
            GTMessenger.Register<GTAppStatusChangedMessage> (this, AfterAppStatusChanged);

            try
            {
                // Recovery runs before the existence check, so a promoted fallback is opened
                // instead of being replaced by an empty file.
                FindOldVersions(db, db2);


                if (!System.IO.File.Exists(db))
                {
                    Logger.Info("config.db {0} not found.", db);
                    Logger.Info("Create new config.db {0}.", db);
                    // Resources.empty is written as the file's bytes, which gives the context an
                    // existing database file to open.
                    System.IO.File.WriteAllBytes(db, Resources.empty);
                }

                InitEntities(GTFileUtil.NormalizePath(db));
            }
            catch (Exception)
            {
                // Any failure above, during recovery, writing or opening, lands here. The loop
                // tries db.0 through db.9 in order and stops at the first that is written and
                // opened; no exception leaves the constructor. On the next start, FindOldVersions
                // copies the file used, for example db.0, back over the main file.
                for (int i = 0; i < 10; i++)
                {

                    try
                    {
                        var dbNew = db + $".{i}";
                        Logger.Info("Create new config.db {0}.", dbNew);
                        // WriteAllBytes overwrites an existing file, so each fallback attempt
                        // starts from the empty template.
                        System.IO.File.WriteAllBytes(dbNew, Resources.empty);
                        InitEntities(dbNew);
                        break;
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Gives access to the global app state for the Admin checks.
        /// </summary>
        GARDENOR.Context.GTAppContext AppContext => GTContextProvider.AppContext;

        public void AddToAnalysisContext(GTCreoPrjAnalysis analysis)
        {
            // A nonzero Id means the row is already stored, so it is updated; Id 0 marks a new
            // object, such as the empty one returned by SearchAnalysisContext.
            if (analysis.Id != 0)
            {
                ChangeAnalysisContext(analysis);
                return;
            }

            lock (Lock)
            {
                if (_creoAnalysis == null)
                {
                    _creoAnalysis = _entities.TblCreoPrjAnalysis.ToList();
                }

                _entities.TblCreoPrjAnalysis.Add(analysis);
                _entities.SaveChanges();

                // The object is added to the cache only after SaveChanges succeeds, so an insert
                // that throws leaves the cache unchanged.
                _creoAnalysis.Add(analysis);
            }
        }

        public void ChangeAnalysisContext(GTCreoPrjAnalysis analysis)
        {
            lock (Lock)
            {
                if (_creoAnalysis == null)
                {
                    _creoAnalysis = _entities.TblCreoPrjAnalysis.ToList();
                }

                // Find returns the tracked instance, which is the same object the cache holds if
                // the cache was loaded from this context, so IndexOf by reference finds it. If no
                // row has this Id, Find returns null and Entry throws, so nothing is saved.
                var dbAnalysis = _entities.TblCreoPrjAnalysis.Find(analysis.Id);
                var index = _creoAnalysis.IndexOf(dbAnalysis);
                // SetValues copies the caller's scalar values onto the tracked entity, so the
                // caller's object itself stays untracked.
                _entities.Entry(dbAnalysis).CurrentValues.SetValues(analysis);
                _entities.SaveChanges();

                if (index != -1)
                {
                    _creoAnalysis[index] = dbAnalysis;
                }
                else
                {
                    // This covers a row that exists in the database but was missing from the
                    // cache.
                    _creoAnalysis.Add(dbAnalysis);
                }
            }
        }

        /// <summary>
        /// Each call takes one row and deletes it. For example, after GenerateNewHashes creates 16
        /// rows, the first call leaves 15, and that count goes to the status bar if one is
        /// registered. The FailSafe status is added each time. An empty table makes First throw,
        /// and the method returns null.
        /// </summary>
        public GTTblConfigHash CheckOutLicense()
        {
            lock (Lock)
            {
                try
                {
                    var license = _entities.TblConfigHash.First();
                    _entities.TblConfigHash.Remove(license);
                    _entities.SaveChanges();

                    Ioc.Default.GetService<GTAbstractClientStatusBarViewModel>()?.ChangeStartsLeft(_entities.TblConfigHash.ToList().Count);
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.FailSafe, null));
                    return license;
                }
                catch
                {
                    return null;
                }
            }
        }

        public bool ContainsSynFlag()
        {
            try
            {
                lock (Lock)
                {
                    // A lookup error counts as no flag, so sync is treated as not paused.
                    return _entities.TblConfig.Count(x => x.Key == NoSync) > 0;
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e);
                return false;
            }
        }

        /// <summary>
        /// The two try blocks are separate, so a failure while clearing the old rows still lets new
        /// rows be generated.
        /// </summary>
        public void GenerateNewHashes()
        {
            lock (Lock)
            {
                try
                {
                    Logger.Info("---------");
                    Logger.Info("Prepare Failsafe License....");


                    _entities.TblConfigHash.RemoveRange(_entities.TblConfigHash.ToList());
                    _entities.SaveChanges();

                    // SQLITE_SEQUENCE holds AUTOINCREMENT counters; setting it to 0 makes the new
                    // rows start again at Id 1.
                    _entities.Database.ExecuteSqlRaw("UPDATE SQLITE_SEQUENCE SET SEQ=0 WHERE NAME='TblConfigHash'");
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }

                try
                {
                    Logger.Info("\tGenerating Failsafe License");

                    // With i running from 0 to 15 inclusive, 16 rows are created.
                    for (int i = 0; i <= 15; i++)
                    {
                        _entities.TblConfigHash.Add(new GTTblConfigHash
                        {
                            File = "gardenor_main",
                            Hash = Guid.NewGuid().ToString(),
                        });
                    }

                    _entities.SaveChanges();
                    Logger.Info("\tFailsafe License ready to use.");
                }
                catch (Exception e)
                {
                    Logger.Error("\tERROR: Failed to generating Failsafe License.");
                    Logger.Error(e);
                }

                Logger.Info("---------");
            }
        }

        public GTTblProjectStarts GetLastStartedProject()
        {
            lock (Lock)
            {
                try
                {
                    // LastStartTime holds Unix seconds written by IncrementProjectStart, so the
                    // newest start comes first.
                    var project = _entities.TblProjectStarts.OrderByDescending(x => x.LastStartTime).FirstOrDefault();
                    return project;
                }
                catch
                {
                    return null;
                }
            }
        }

        public long GetLastStartedProjectId()
        {
            lock (Lock)
            {
                try
                {
                    // FirstOrDefault gives 0 when the table is empty, while a failing query gives
                    // -1.
                    return _entities.TblProjectStarts.OrderByDescending(x => x.LastStartTime).Select(x => x.Pid)
                        .FirstOrDefault();
                }
                catch
                {
                    return -1;
                }
            }
        }

        public GTTblConfig GetLastSync()
        {
            lock (Lock)
            {
                // In the Admin state no last sync is reported, and AddLastSync likewise writes
                // none.
                if (AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    return null;
                }

                try
                {
                    var value = _entities.TblConfig.FirstOrDefault(x => x.Key == LastSync);
                    return value;
                }
                catch
                {
                    return null;
                }
            }
        }

        public GTTblLastSyncServer GetLastSyncServer()
        {
            lock (Lock)
            {
                try
                {
                    var syncServer = _entities.TblLastSyncServer.FirstOrDefault();
                    return syncServer;
                }
                catch
                {
                    return null;
                }
            }
        }

        public GTTblLastUser GetLastUser()
        {
            lock (Lock)
            {
                try
                {
                    var user = _entities.TblLastUser.FirstOrDefault();
                    return user;
                }
                catch
                {
                    return null;
                }
            }
        }

        public bool IsValidLdapGroup(string query)
        {
            lock (Lock)
            {
                try
                {
                    int count = 0;
                    // A query containing "DC=" in any letter case is matched as a distinguished
                    // name, for example "CN=Eng,DC=corp" against Dn; otherwise, for example "Eng",
                    // it is matched against GroupName.
                    if (!query.ToUpper().Contains("DC="))
                    {
                         // AsEnumerable loads every row and compares in memory with
                         // current-culture, case-insensitive matching.
                         count = _entities.TblLdapResponses?.AsEnumerable().Count(x =>
                            string.Equals(x.GroupName, query, StringComparison.CurrentCultureIgnoreCase)) ?? 0;
                    }
                    else
                    {
                        count = _entities.TblLdapResponses?.AsEnumerable().Count(x =>
                            string.Equals(x.Dn, query, StringComparison.CurrentCultureIgnoreCase)) ?? 0;
                    }

                    return count > 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        public List<GTTblLastUnits> LastUsedUnit()
        {
            lock (Lock)
            {
                try
                {
                    // Rows are returned in ascending Level order; an error gives an empty list.
                    var value = _entities.TblLastUnits.OrderBy(x => x.Level).ToList();
                    return value;
                }
                catch
                {
                    return new List<GTTblLastUnits>(0);
                }
            }
        }

        public void MessageRead(string name, string messagePath, long length, DateTime lastWriteTime)
        {
            lock (Lock)
            {
                try
                {
                    // LastChanged is stored with the current culture's ToString format;
                    // WasMessageRead formats the time the same way, so a match needs the same
                    // format.
                    _entities.TblReadMessages.Add(new GTTblReadMessage
                    {
                        LastChanged = lastWriteTime.ToString(),
                        Length = length,
                        MessagePath = messagePath,
                        MessengerName = name
                    });

                    _entities.SaveChanges();
                }
                catch
                {
                    // ignored
                }
            }
        }

        public void RefreshLdapResult(List<Principal> g)
        {
            // A null or empty result keeps the stored entries instead of clearing them.
            if (g == null || !g.Any())
            {
                return;
            }

            // This method has no try block, so database errors reach the caller after the lock is
            // released.
            lock (Lock)
            {
                var ldapEntries = _entities.TblLdapResponses.ToList();

                _entities.TblLdapResponses.RemoveRange(ldapEntries);
                _entities.SaveChanges();

                _entities.Database.ExecuteSqlRaw("UPDATE SQLITE_SEQUENCE SET SEQ=0 WHERE NAME='GTLdapResponses'");

                // Principals without a distinguished name are skipped, and a missing Name is
                // stored as an empty string.
                foreach (var entry in g.Where(p => p.DistinguishedName != null))
                {
                    _entities.TblLdapResponses.Add(new GTLdapResponses
                    {
                        Dn = entry.DistinguishedName,
                        GroupName = entry.Name ?? ""
                    });
                    Logger.Debug("Gruppe: {0}", entry.DistinguishedName);
                    Logger.Debug("Gruppen Name: {0}", entry.Name);
                }

                _entities.SaveChanges();
            }
        }

        public void RemoveFromProtkDatContext(long analysisId)
        {
            lock (Lock)
            {
                if (_protkAnalysis == null)
                {
                    _protkAnalysis = _entities.TblProtkDatEntries.ToList();
                }

                // The cache and the table drop every entry with this analysis Id.
                _protkAnalysis.RemoveAll(x => x.AnalysisId == analysisId);

                _entities.TblProtkDatEntries.RemoveRange(
                    _entities.TblProtkDatEntries.Where(x => x.AnalysisId == analysisId));
                _entities.SaveChanges();
            }
        }

        public GTSyncServerDto SaveLastSyncServer(GTSyncServerDto syncServer)
        {
            lock (Lock)
            {
                try
                {
                    // Clearing first leaves one row at most after a normal run; errors while
                    // clearing are ignored, but the insert below is outside the try and can throw
                    // to the caller.
                    _entities.TblLastSyncServer.RemoveRange(_entities.TblLastSyncServer.ToList());
                    _entities.SaveChanges();

                    _entities.Database.ExecuteSqlRaw("UPDATE SQLITE_SEQUENCE SET SEQ=0 WHERE NAME='TblLastSyncServer'");
                }
                catch
                {
                    // ignored
                }

                // Only the path and the checksum flag are set; the other columns keep their
                // defaults. The input is returned unchanged.
                _entities.TblLastSyncServer.Add(new GTTblLastSyncServer
                {
                    ServerPath = syncServer.TxtPath,
                    CheckSumValid = (short)syncServer.CheckSumValidate
                });
                _entities.SaveChanges();

                return syncServer;
            }
        }

        public void SaveLastUsedUnit(IEnumerable<GTTreeViewUnitItemDto> units)
        {
            lock (Lock)
            {
                try
                {
                    var lastUnits = _entities.TblLastUnits.ToList();

                    _entities.TblLastUnits.RemoveRange(lastUnits);
                    // The clear is saved before the inserts, so a failure while adding leaves the
                    // table empty, and the error is swallowed.
                    _entities.SaveChanges();

                    _entities.Database.ExecuteSqlRaw("UPDATE SQLITE_SEQUENCE SET SEQ=0 WHERE NAME='GTTblLastUnits'");

                    // Level and name come from u.Unit and UnitId from IntId. The Select is
                    // deferred and runs inside the foreach, so a unit with no Unit throws there.
                    var tblLastUnits = units.Select(u => new GTTblLastUnits
                        {Level = u.Unit.Level, UnitId = u.IntId, Name = u.Unit.TxtUnitName });
                    foreach (var unitsItem in tblLastUnits)
                    {
                        _entities.TblLastUnits.Add(unitsItem);
                    }

                    _entities.SaveChanges();
                }
                catch
                {
                    // ignored
                }
            }
        }

        public void SaveLastUsedUser(string userName, bool success)
        {
            lock (Lock)
            {
                try
                {
                    var oldUsers = _entities.TblLastUser.ToList();
                    _entities.TblLastUser.RemoveRange(oldUsers);
                    _entities.SaveChanges();

                    _entities.Database.ExecuteSqlRaw("UPDATE SQLITE_SEQUENCE SET SEQ=0 WHERE NAME='GTTblLastUser'");

                    // Only the latest login is kept, with the local time as culture-formatted
                    // text.
                    var user = new GTTblLastUser {UserName = userName, LoginSuccess = success, LoginTime = DateTime.Now.ToString()};

                    _entities.TblLastUser.Add(user);

                    _entities.SaveChanges();
                }
                catch
                {
                    // ignored
                }
            }
        }

        public GTCreoPrjAnalysis SearchAnalysisContext(string path)
        {
            lock (Lock)
            {
                // Only the cache load is locked; the search below reads the cached list outside
                // the lock.
                if (_creoAnalysis == null)
                {
                    _creoAnalysis = _entities.TblCreoPrjAnalysis.ToList();
                }
            }

            // Paths are compared exactly. With no match, a new object with Id 0 is returned, which
            // AddToAnalysisContext would then insert.
            return _creoAnalysis.Find(x => x.Path == path) ?? new GTCreoPrjAnalysis {};
        }

        /// <summary>
        /// This method takes no lock. First throws when no row has the Id, and the catch inserts
        /// one with that explicit Id; for example, (3,1) on an empty table adds row 3 with Value 1,
        /// and a later (3,2) changes it to 2.
        /// </summary>
        public void SetGardenorStatus(int key, int value)
        {
            try
            {
                _entities.TblGardenorStatus.First(x => x.Id == key).Value = value; 
            }
            catch
            {
                _entities.TblGardenorStatus.Add(new GTTblGardenorStatus {Id = key, Value = value});
            }

            _entities.SaveChanges();
        }

        public bool WasMessageRead(string msgName, string messagePath, long length, DateTime lastWriteTime)
        {
            lock (Lock)
            {
                try
                {
                    // Every stored read record is loaded and tested in memory with CheckWasRead.
                    return _entities.TblReadMessages.ToList().Exists(x => CheckWasRead(x, msgName, messagePath, length, lastWriteTime));
                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// It updates the existing LastSync row; when First throws because none exists, it inserts
        /// one with the sync time as its value.
        /// </summary>
        private void AddLastSync(object recipient, GTSuccessSyncMessage obj)
        {
            lock (Lock)
            {
                if (AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    return;
                }

                try
                {
                    _entities.TblConfig.First(x => x.Key == LastSync).Value = obj.SyncTime;
                    _entities.SaveChanges();
                }
                catch
                {
                    _entities.TblConfig.Add(new GTTblConfig { Key = LastSync, Value = obj.SyncTime });
                    _entities.SaveChanges();
                }
            }
        }

        private void AddSyncFlag()
        {
            try
            {
                // The flag row, with Value "1", is added only when ContainsSynFlag finds none;
                // that check takes the lock separately from the insert.
                if (!ContainsSynFlag())
                {
                    lock (Lock)
                    {
                        var syncFlag = new GTTblConfig { Key = NoSync, Value = "1" };

                        _entities.TblConfig.Add(syncFlag);
                        _entities.SaveChanges();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e);
            }
        }

        private void AfterAppStatusChanged(object recipient, GTAppStatusChangedMessage sender)
        {
            // Only a change whose property name is "20" is handled; a name that is not a number
            // makes int.Parse throw.
            if (int.Parse(sender.PropertyChangedEventArgs.PropertyName) != 20)
            {
                return;
            }

            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
            {
                AddSyncFlag();
            }
            else
            {
                RemoveSyncFlag();
            }
        }

        private static bool CheckWasRead(GTTblReadMessage x, string msgName, string messagePath, long length, DateTime lastWriteTime)
        {
            // All four values must match: the name and path case-insensitively, with null read as
            // empty; the length exactly; and the time as its current ToString text against the
            // stored text.
            return string.Equals(msgName ?? "", x.MessengerName ?? "", StringComparison.OrdinalIgnoreCase) && string.Equals(messagePath ?? "", x.MessagePath ?? "", StringComparison.OrdinalIgnoreCase) && x.Length == length && string.Equals(lastWriteTime.ToString(), x.LastChanged ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Recovers from earlier fallbacks. When gardenorConf2.db or db.0 to db.9 sits beside the
        /// main file, it replaces the main file. With several present, the highest index copied
        /// last wins.
        /// </summary>
        private void FindOldVersions(string db, string db2)
        {
            // The second file is promoted only when the main file also exists; otherwise it stays
            // in place and an empty main file is created.
            if (System.IO.File.Exists(db2) && System.IO.File.Exists(db))
            {
                Logger.Info("Delete old config.db {0}.", db);
                System.IO.File.Delete(db);
                System.IO.File.Copy(db2, db);
                System.IO.File.Delete(db2);
            }

            for (var i = 0; i < 10; i++)
            {
                var dbNew = db + $".{i}";
                if (System.IO.File.Exists(dbNew) && System.IO.File.Exists(db))
                {
                    Logger.Info("Delete old config.db {0}.", db);
                    System.IO.File.Delete(db);
                    System.IO.File.Copy(dbNew, db);
                    System.IO.File.Delete(dbNew);
                }
            }
        }

        private void IncrementProjectStart(object recipient, GTProjectStartMessage obj)
        {
            lock (Lock)
            {
                // The start time is in UTC Unix seconds, which the GetLastStartedProject queries
                // sort by.
                long startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                try
                {
                    // A project is identified by Pid together with ProjectType. When none matches,
                    // First throws and the catch inserts a row with Count 1.
                    var project = _entities.TblProjectStarts.First(x => x.Pid == obj.Pid && x.ProjectType == obj.PrjType);

                    project.Count++;
                    project.LastStartTime = startTime;
                    project.PrjGroupId = obj.PrjGroupId;

                    _entities.SaveChanges();
                }
                catch
                {
                    _entities.TblProjectStarts.Add(new GTTblProjectStarts {Pid = obj.Pid, Count = 1, LastStartTime = startTime, ProjectType = obj.PrjType, PrjGroupId = obj.PrjGroupId});
                    _entities.SaveChanges();
                }
            }
        }

        private void InitEntities(string db)
        {
            _entities = GTConfigContext.Create(GTFileUtil.NormalizePath(db));

            // If a set is null, the cache falls back to an empty list, so later code can use it
            // without a null check.
            _creoAnalysis = _entities.TblCreoPrjAnalysis?.ToList() ?? new List<GTCreoPrjAnalysis>();
            _protkAnalysis = _entities.TblProtkDatEntries?.ToList() ?? new List<GTProtkDatEntries>();
        }

        private void RemoveSyncFlag()
        {
            lock (Lock)
            {
                try
                {
                    // Every NO_SYNC row is removed, so duplicates are cleared too.
                    _entities.TblConfig.RemoveRange(
                        _entities.TblConfig.Where(x => x.Key == NoSync));
                    _entities.SaveChanges();
                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                }
            }
        }
    }
}
