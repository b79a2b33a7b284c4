/*
 * Keeps a per-user SQLite fav.db that holds favourite projects with display positions, and
 * key/value customizations per project. A row with CustomProjectId 0 customizes base project
 * ProjectId, and an id of 900000 or more marks a named custom project derived from ProjectId. On
 * first access the singleton may copy a newer fav.db from the main sync server, then opens a
 * GTFavContext. Each GTFavDbChangedMessage copies the local file back to that server. Public
 * methods share one static lock, and most swallow exceptions, returning 0, -1 or an empty list
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Database.Model.Templates.System;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Util;
using GARDENOR.ValidationContext;
using NLog;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages.Impl;
using Shared.Util;
namespace GARDENOR.Shared.Config;

public class GTFavDb
{
    private const string FavDb = "fav.db";
    private static GTFavDb _instance;
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    private static readonly object Lock = new object();
    private readonly GTFavContext _entities;
    /// <summary>
    /// Resolved only on first use, so the sync and validation contexts are not built unless a
    /// server lookup or sync check runs.
    /// </summary>
    private readonly Lazy<GTSyncContext> _syncContextLazy = LazyLoadContext.SyncContext;
    private readonly Lazy<GTValidationContext> _validationContextLazy = LazyLoadContext.ValidationContext;
    private GTSyncContext SyncContext => _syncContextLazy.Value;
    private GTValidationContext ValidationContext => _validationContextLazy.Value;

    /// <summary>
    /// Created on first access; construction copies or opens the database and registers for change
    /// messages.
    /// </summary>
    public static GTFavDb Instance => _instance ?? (_instance = new GTFavDb());

    /// <summary>
    /// If the copy or open fails, the error is logged and Create is tried once more; a second
    /// failure leaves the constructor as an exception.
    /// </summary>
    private GTFavDb()
    {
        string db = GTFileUtil.PathCombine(GTStageUtil.GetUserAppFolderWithStage(true), FavDb);

        try
        {
            CopyDbFromMain(db);
            _entities = GTFavContext.Create(GTFileUtil.NormalizePath(db));
        }
        catch (Exception e)
        {
            Logger.Error(e);
            _entities = null;
            _entities = GTFavContext.Create(GTFileUtil.NormalizePath(db));
        }
        GTMessenger.Register<GTFavDbChangedMessage>(this, SaveDb);
    }

    /// <summary>
    /// Returns the base ProjectId of any row belonging to the custom project, or 0 when none
    /// exists, because First throws and is caught.
    /// </summary>
    public long GetBasePrjId(long customPid)
    {
        lock (Lock)
        {
            try
            {
                return _entities.TblProjectCustom.First(x => x.CustomProjectId == customPid).ProjectId;
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Replaces any stored value for the key rather than adding a second one. For a custom id, the
    /// base project is looked up from that custom project's existing rows. If that lookup throws,
    /// the catch stores the row as built, with ProjectId equal to pid.
    /// </summary>
    public void AddToCustomContext(long pid, GTProjectType type, string key, string value)
    {
        lock (Lock)
        {
            var db = new GTTblProjectCustom
            {
                Key = key,
                Value = value,
                ProjectId = pid,
                ProjectType = type,
                CustomProjectId = pid >= 900000 ? pid : 0
            };
            try
            {
                List<GTTblProjectCustom> customInDb;
                if (pid >= 900000)
                {
                    long basePrjId = _entities.TblProjectCustom.First(x => x.CustomProjectId == pid).ProjectId;
                    db.ProjectId = basePrjId;
                    db.CustomProjectId = pid;

                    customInDb = _entities.TblProjectCustom
                        .Where(x => x.ProjectId == basePrjId)
                        .Where(x => x.ProjectType == type)
                        .Where(x => x.Key == key)
                        .Where(x => x.CustomProjectId == pid).ToList();
                }
                else
                {
                    customInDb = _entities.TblProjectCustom
                        .Where(x => x.ProjectId == pid)
                        .Where(x => x.ProjectType == type)
                        .Where(x => x.Key == key)
                        .Where(x => x.CustomProjectId == 0).ToList();
                }

                // Old rows are removed, and their custom id and name are carried onto the new row
                // so a renamed custom project keeps its name.
                if (customInDb.Count > 0)
                {
                    _entities.TblProjectCustom.RemoveRange(customInDb);
                    db.CustomProjectId = customInDb.First().CustomProjectId;
                    db.CustomProjectName = customInDb.First().CustomProjectName;
                }

                _entities.TblProjectCustom.Add(db);
                _entities.SaveChanges();
                _entities.TblProjectCustom.ToList(); //reload
            }
            catch
            {

                _entities.TblProjectCustom.Add(db);
                _entities.SaveChanges();
            }

        }
    }

    public bool CheckIsFav(long pid, GTProjectType type)
    {
        lock (Lock)
        {

            return _entities.TblFavProjects.Any(x => x.ProjectId == pid && x.ProjectType == type);
        }
    }

    public void DeleteCustomPrj(long customPid)
    {
        lock (Lock)
        {

            try
            {
                foreach (var item in _entities.TblProjectCustom.Where(x => x.CustomProjectId == customPid).ToList())
                {
                    _entities.TblProjectCustom.Remove(item);
                }

                _entities.SaveChanges();
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// For a base id, returns only that project's base customizations of this type. For a custom
    /// id, returns every row of that custom project whatever its type, including a keyless row that
    /// only records the project.
    /// </summary>
    public List<GTTblProjectCustom> GetCustomizations(long pid, GTProjectType type)
    {
        lock (Lock)
        {

            try
            {
                if (pid < 900000)
                {
                    return _entities.TblProjectCustom
                        .Where(x => x.ProjectId == pid)
                        .Where(x => x.ProjectType == type)
                        .Where(x => x.CustomProjectId == 0).ToList();
                }
                else
                {
                    return _entities.TblProjectCustom
                        .Where(x => x.CustomProjectId == pid).ToList();
                }
            }
            catch
            {
                return new List<GTTblProjectCustom>(0);
            }
        }
    }

    /// <summary>
    /// Folds rows into one GTCustomProject per custom id. The first row seen supplies the name and
    /// first key/value, and later rows append. For example, rows (900001,a), (900001,b), (900002,c)
    /// give two projects with two and one customizations.
    /// </summary>
    public List<GTCustomProject> GetCustomProjects(long pid, GTProjectType type)
    {
        lock (Lock)
        {

            try
            {
                List<GTTblProjectCustom> result = _entities.TblProjectCustom
                    .Where(x => x.ProjectId == pid)
                    .Where(x => x.ProjectType == type)
                    .Where(x => x.CustomProjectId >= 900000).ToList();

                List<GTCustomProject> projects = new();
                foreach (var item in result)
                {
                    if (projects.All(x => x.CustomProjectId != item.CustomProjectId))
                    {
                        projects.Add(new GTCustomProject(item.ProjectId, item.CustomProjectId, item.ProjectType,
                            item.CustomProjectName, new(item.Key, item.Value)));
                    }
                    else
                    {
                        projects.First(x => x.CustomProjectId == item.CustomProjectId).Customizations.Add(new(item.Key, item.Value));
                    }
                }

                return projects;
            }
            catch
            {
                return new List<GTCustomProject>(0);
            }
        }
    }

    public GTTblFavProjects GetFav(long pid, GTProjectType type)
    {
        lock (Lock)
        {
            return _entities.TblFavProjects.FirstOrDefault(x => x.ProjectId == pid && x.ProjectType == type);
        }
    }

    public List<GTTblFavProjects> GetFavs()
    {
        lock (Lock)
        {

            return _entities.TblFavProjects.ToList();
        }
    }

    /// <summary>
    /// Removes every favourite matching the id and type; failures are ignored.
    /// </summary>
    public void RemoveFav(long pid, GTProjectType type)
    {
        lock (Lock)
        {

            try
            {
                var favs = _entities.TblFavProjects.Where(x => x.ProjectId == pid).Where(x => x.ProjectType == type);

                _entities.TblFavProjects.RemoveRange(favs);
                _entities.SaveChanges();
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// For a custom id, rows are matched by CustomProjectId; for a base id, only rows with
    /// CustomProjectId 0 are matched.
    /// </summary>
    public void RemoveUserCustomization(long pid, GTProjectType type, string key)
    {
        lock (Lock)
        {

            try
            {
                IQueryable<GTTblProjectCustom> cust;
                if (pid >= 900000)
                {
                    cust = _entities.TblProjectCustom
                        .Where(x => x.CustomProjectId == pid)
                        .Where(x => x.ProjectType == type)
                        .Where(x => x.Key == key);
                }
                else
                {
                    cust = _entities.TblProjectCustom
                        .Where(x => x.ProjectId == pid)
                        .Where(x => x.ProjectType == type)
                        .Where(x => x.Key == key)
                        .Where(x => x.CustomProjectId == 0);
                }

                long basePid = 0;
                string basePrjName = string.Empty;

                // Keeps the base id and name of the last removed row. If nothing matched, they
                // stay 0 and empty.
                foreach (var item in cust)
                {
                    basePid = item.ProjectId;
                    basePrjName = item.CustomProjectName;
                    _entities.TblProjectCustom.Remove(item);
                }

                _entities.SaveChanges();

                if (pid < 900000)
                {
                    return;
                }

                // GetCustomizations takes the same lock again on this thread, which a C# lock
                // allows. If no row is left, a keyless row with the base id and name is added so
                // the custom project still exists and is still listed.
                if (GetCustomizations(pid,type).Count != 0)
                {
                    return;
                }

                GTTblProjectCustom base_db = new()
                {
                    ProjectId = basePid,
                    ProjectType = type,
                    CustomProjectId = pid,
                    CustomProjectName = basePrjName,
                };
                _entities.TblProjectCustom.Add(base_db);
                _entities.SaveChanges();
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Copies the base project's current customizations into a new custom project, adds it as a
    /// favourite, and saves everything in one SaveChanges. Returns the new id, or -1 on any
    /// failure, including an empty table where First throws.
    /// </summary>
    public long SaveAsCustomProject(long pid, GTProjectType type, string name)
    {
        lock (Lock)
        {

            try
            {
                List<GTTblProjectCustom> cust_in_db = _entities.TblProjectCustom
                    .Where(x => x.ProjectId == pid)
                    .Where(x => x.ProjectType == type)
                    .Where(x => x.CustomProjectId == 0).ToList();

                // The next id is the highest stored custom id plus one, raised to at least 900000.
                // For example, highest 0 gives 1, which becomes 900000; highest 900004 gives
                // 900005.
                var customPid = _entities.TblProjectCustom.OrderByDescending(x => x.CustomProjectId)
                    .First().CustomProjectId + 1;

                if (customPid < 900000)
                {
                    customPid = 900000;
                }

                foreach (var item in cust_in_db)
                {
                    GTTblProjectCustom newCustomItem = new()
                    {
                        Key = item.Key,
                        Value = item.Value,
                        ProjectId = pid,
                        ProjectType = type,
                        CustomProjectId = customPid,
                        CustomProjectName = name
                    };

                    _entities.TblProjectCustom.Add(newCustomItem);
                }

                // With no customizations to copy, a keyless row still records the new project's
                // base id and name.
                if (cust_in_db.Count == 0)
                {
                    _entities.TblProjectCustom.Add(new GTTblProjectCustom
                    {
                        ProjectId = pid,
                        ProjectType = type,
                        CustomProjectId = customPid,
                        CustomProjectName = name
                    });
                }

                // Pos int.MaxValue places the new favourite after all existing positions.
                GTTblFavProjects fav_db = new()
                {
                    ProjectId = customPid,
                    ProjectType = type,
                    Pos = int.MaxValue
                };
                _entities.TblFavProjects.Add(fav_db);

                _entities.SaveChanges();

                return customPid;
            }
            catch
            {
                // ignored
            }
        }

        return -1;
    }

    public void SaveAsFav(long pid, GTProjectType type)
    {
        lock (Lock)
        {

            try
            {
                // An existing favourite with the same id and type leaves the table unchanged, so
                // duplicates are not added.
                if (_entities.TblFavProjects.Any(x => x.ProjectId == pid && x.ProjectType == type))
                {
                    return;
                }

                GTTblFavProjects db = new()
                {
                    ProjectId = pid,
                    ProjectType = type,
                    Pos = int.MaxValue
                };
                _entities.TblFavProjects.Add(db);

                _entities.SaveChanges();
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Renames by rewriting CustomProjectName on every row of the custom project, because the name
    /// is stored per row.
    /// </summary>
    public void SaveCustomProjectName(long customPid, string name)
    {
        lock (Lock)
        {

            try
            {
                List<GTTblProjectCustom> customInDb = _entities.TblProjectCustom.Where(x => x.CustomProjectId == customPid).ToList();
                foreach (var item in customInDb)
                {
                    item.CustomProjectName = name;
                }

                _entities.SaveChanges();
            }
            catch
            {
                //ignored
            }
        }
    }

    /// <summary>
    /// Items with no matching favourite are skipped. The single SaveChanges runs outside the
    /// per-item try, so a failing save propagates to the caller.
    /// </summary>
    public void SaveFavPos(List<GTCustomProjectGroupAssocEntity> items)
    {
        lock (Lock)
        {

            foreach (var item in items)
            {
                try
                {
                    var db = _entities.TblFavProjects.First(x => x.ProjectId == item.PrjId && x.ProjectType == item.PrjType);
                    db.Pos = item.Pos;
                }
                catch
                {
                    // ignored
                }
            }

            _entities.SaveChanges();
        }
    }

    /// <summary>
    /// Runs only when sync is active and a main server with a path exists. Without a server copy,
    /// an empty local file is created if none exists. A local file newer than the server copy is
    /// kept; otherwise the server copy overwrites it. For example, server written an hour before
    /// the local file means no copy.
    /// </summary>
    private void CopyDbFromMain(string db)
    {
        lock (Lock)
        {
            if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SyncActive != GTYesNo.Yes)
            {

                return;
            }

            GTSyncServerDto server;

            try
            {
                server = SyncContext.GetSyncServer.First(x => x.IsMain);
            }
            catch
            {
                server = null;
            }

            if (server?.TxtPath == null)
            {

                return;
            }

            var serverPath = GTFileUtil.PathCombine(GTAppUtil.GetUserData(GTFileUtil.PathCombine(server.TxtPath, GTAppUtil.GetAppSystem())), FavDb);

            if (!File.Exists(serverPath))
            {
                CreateFavDb(db);

                return;
            }

            if (File.Exists(db))
            {
                if (new FileInfo(serverPath).LastWriteTimeUtc < new FileInfo(db).LastWriteTimeUtc)
                {

                    return;
                }
            }

            Logger.Info("Copy fav.db from main server {0}", serverPath);
            GTFileUtil.Copy(serverPath, db, true);
        }
    }

    /// <summary>
    /// Writes the bundled empty database only when the path is given and no file exists, so an
    /// existing file is never overwritten.
    /// </summary>
    private void CreateFavDb(string db)
    {
        if (db == null)
        {
            return;
        }

        if (File.Exists(db))
        {
            return;
        }

        Logger.Info("fav.db {0} not found.", db);
        Logger.Info("Create new fav.db {0}.", db);
        File.WriteAllBytes(db, Properties.Resources.empty);
    }

    /// <summary>
    /// Handler for GTFavDbChangedMessage; overwrites the main server's fav.db with the local file.
    /// Unlike CopyDbFromMain, it does not check whether sync is active. Failures are logged only at
    /// debug level.
    /// </summary>
    private void SaveDb(object recipient, GTFavDbChangedMessage message)
    {

        var db = GTFileUtil.PathCombine(GTStageUtil.GetUserAppFolderWithStage(true), FavDb);

        if (!File.Exists(db))
        {

            return;
        }

        try
        {
            GTSyncServerDto server = SyncContext.GetSyncServer.FirstOrDefault(x => x.IsMain);

            if (server?.TxtPath == null)
            {

                return;
            }

            var serverPath = GTFileUtil.PathCombine(GTAppUtil.GetUserData(GTFileUtil.PathCombine(server.TxtPath, GTAppUtil.GetAppSystem())), FavDb);

            Logger.Info("Copy fav.db to server {0}", serverPath);
            GTFileUtil.Copy(db, serverPath, true);
        }
        catch (Exception e)
        {
            Logger.Debug(e);
        }
    }
}

/// <summary>
/// Maps to table TblFavProjects. ProjectId may be a base id or a custom id of 900000 or more, and
/// Pos orders the favourites, with int.MaxValue for newly added ones.
/// </summary>
[Table("TblFavProjects")]
public class GTTblFavProjects
{
    public GTTblFavProjects()
    {
    }

    [System.ComponentModel.DataAnnotations.Key]
    public long Id { get; set; }

    public int Pos { get; set; }

    public long ProjectId { get; set; }

    public GTProjectType ProjectType { get; set; }
}
