/*
 * Opens the user database when constructed and recovers if that fails: first by moving a ".bak"
 * copy from the user app folder over the database file, then by copying the file from the last
 * sync server's database folder. If neither works, it shows a message box and ends the process.
 * Save and Delete run only when the "gardenor:admin" command-line argument is present. Both find
 * the matching DbSet on Entities by reflection, clear that type's cache, locate the stored row
 * through Equals, and call SaveChanges while holding the semaphore. Their exceptions are logged,
 * not rethrown.
 */
namespace GARDENOR.Shared.DB
{
    using System;
    using System.Collections;
    using System.Linq;
    using GARDENOR.Shared.Config;
    using GARDENOR.Shared.Util;
    using GARDENOR.ValidationContext;
    using global::Shared.Util;
    using NLog;
    using Database.Model.Templates.System;

    /// <summary>
    /// The GARDENOR data base.
    /// </summary>
    public sealed class GTDataBase : GTDataBaseDelete
    {
        private readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        internal GTDataBase(GTUserDatabaseContext dbContext) : base(dbContext)
        {
            try
            {
                // Any exception from this first attempt starts the recovery chain below.
                StartingDatabase();
            }
            catch (Exception error)
            {
                Logger.Debug(error);
                Logger.Info("Looking for backup db");
                try
                {
                    // Get backup database
                    string? dbBackupPath = DatabasePath;
                    // The backup name is the database file name plus ".bak", so "sut.db" would be
                    // looked for as "sut.db.bak". The move overwrites DatabasePath and uses up the
                    // backup file.
                    System.IO.File.Move(
                        GTFileUtil.PathCombine(GTStageUtil.GetUserAppFolderWithStage(true), System.IO.Path.GetFileName(dbBackupPath) + ".bak"), dbBackupPath ?? throw new InvalidOperationException(), true);
                    StartingDatabase();
                }
                catch (Exception errorInner1)
                {
                    Logger.Debug(errorInner1);
                    Logger.Info("Looking for old sync server");
                    // The last sync server is read through UserDbContext, and its path decides
                    // where the remote copy comes from.
                    GTTblLastSyncServer? lastServer = UserDbContext.Db.GetLastSyncServer();
                    // Check if server exists
                    if (lastServer == null)
                    {
                        Logger.Error("Database corrupt and no sync server found");
                        ShowDatabaseCorrupt();
                        // ShowDatabaseCorrupt calls Environment.Exit, so this return only ends the
                        // method formally.
                        return;
                    }

                    // Get database from old server
                    Logger.Info("Get database from sync server {0}", lastServer.ServerPath);
                    string? backupDir = GTAppUtil.GetDatabaseFolder(lastServer.ServerPath, true);
                    try
                    {
                        // If GetFileName yields null, ShowDatabaseCorrupt exits the process. The
                        // throw exists only to give the expression a non-null type.
                        System.IO.File.Copy(
                            GTFileUtil.PathCombine(backupDir, System.IO.Path.GetFileName(DatabasePath) ?? ShowDatabaseCorrupt() ?? throw new InvalidOperationException()),
                            DatabasePath, true);
                    }
                    catch (Exception errorInner2)
                    {
                        Logger.Debug(errorInner2);
                        Logger.Error("Database corrupt and no sync server found");
                        ShowDatabaseCorrupt();
                        return;
                    }

                    // This call is outside any try, so a failure here leaves the constructor as an
                    // exception.
                    StartingDatabase();
                }
            }
        }

        public override void Delete<I>(I content) where I : class
        {
            // Without the gardenor:admin argument, Delete does nothing and reports nothing.
            if (!AppContext.CmdArgs.ContainsKey("gardenor:admin"))
            {
                return;
            }

            try
            {
                Semaphore.Wait();
                // If no DbSet matches, table is null and enumerating it in FindEntity throws,
                // which ends up in the catch below.
                IEnumerable table = GetEntity<I>(content.GetType());
                // Clearing the cache before the write makes later GetCache calls reload rather
                // than return the deleted row.
                this.ResetCache<I>(content.GetType());
                object? entity = FindEntity(table, content);
                if (entity == null)
                {
                    // noting to do
                    return;
                }

                // Marking the tracked entity Deleted makes the next SaveChanges remove it.
                Entities.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Deleted;
                Entities.SaveChanges();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                GTDataBaseRead.Semaphore.Release();
            }
        }

        public static IGTDataBaseCache GetCacheCreate()
        {
            return GTDataBaseCacheQuery.CacheManager;
        }

        public override I GetSystemEnv<I>(long id)
        {
            // Searches the cached list for this type by Id and returns default when no item
            // matches.
            return this.GetCache<I>().FirstOrDefault(x => x.Id == id);
        }

        public override I Save<I>(I content)
        {
            // Without gardenor:admin, Save writes nothing and hands back the same instance it was
            // given.
            if (!AppContext.CmdArgs.ContainsKey("gardenor:admin"))
            {
                return content;
            }

            try
            {
                Semaphore.Wait();
                IEnumerable table = GetEntity<I>(content.GetType());
                this.ResetCache<I>(content.GetType());
                object? entity = FindEntity(table, content);
                // This is an upsert. An unknown entity is added; a known one has its tracked
                // instance overwritten property by property from content.
                if (entity == null)
                {
                    Entities.Add(content);
                }
                else
                {
                    Entities.Entry(entity).CurrentValues.SetValues(content);
                }

                Entities.SaveChanges();
                // The caller gets back the same instance it passed, whether the write succeeded or
                // not.
                return content;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return content;
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Get database table / IEnumerable.
        /// </summary>
        /// <param name="type">Entity type to search for.</param>
        /// <typeparam name="T">Interface for searching.</typeparam>
        /// <returns>Return list.</returns>
        private IEnumerable? GetEntity<T>(Type type)
            where T : class
        {
            // Two passes over the public properties of Entities are made. The first matches a
            // property whose type accepts DbSet<T>, or whose generic argument accepts the runtime
            // type. The second matches a property whose generic argument implements T. The first
            // hit wins; a failing GetValue is printed and the search goes on.
            System.Reflection.PropertyInfo[] properties = Entities!.GetType().GetProperties();
            // Search for tables with name
            foreach (System.Reflection.PropertyInfo prop in properties)
            {
                Type? propDataType = prop.PropertyType.GenericTypeArguments.FirstOrDefault();
                if (!prop.PropertyType.IsAssignableFrom(typeof(Microsoft.EntityFrameworkCore.DbSet<T>)) &&
                    (propDataType == null || !propDataType.IsAssignableFrom(type)))
                {
                    continue;
                }

                try
                {
                    return (IEnumerable?)prop.GetValue(Entities);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }

            // Search for tables with type of interface
            foreach (System.Reflection.PropertyInfo prop in properties)
            {
                if (!(prop.PropertyType.GenericTypeArguments.FirstOrDefault()?.GetInterfaces().Contains(typeof(T)) ?? false))
                {
                    continue;
                }

                try
                {
                    return (IEnumerable?)prop.GetValue(Entities);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }

            return null;
        }

        /// <summary>
        /// Search for a entity in a IEnumerable.
        /// </summary>
        /// <param name="table">Table to search in.</param>
        /// <param name="content">Entity to find.</param>
        /// <typeparam name="I">Type of entity.</typeparam>
        /// <returns>Return entity or null.</returns>
        private object? FindEntity<I>(IEnumerable table, I content)
            where I : class
        {
            foreach (object tableEntry in table)
            {
                // Matching depends on content's Equals. Without an override, only the same object
                // instance matches. The whole table is enumerated to find it.
                if (content.Equals(tableEntry))
                {
                    return tableEntry;
                }
            }

            return null;
        }

        /// <summary>
        /// Declared to return string? so it can sit inside the ?? chain in the constructor;
        /// Environment.Exit means it never really returns.
        /// </summary>
        private string? ShowDatabaseCorrupt()
        {
            System.Windows.MessageBox.Show(
                "Database not found or corrupt. Please create a new with GTSA.",
                "Error");
            Environment.Exit(-1);
            return null;
        }

        private void StartingDatabase()
        {
            // The third argument tells GetDatabaseFile whether the app status includes Admin.
            ChangeDatabase(GTAppUtil.GetDatabaseFile("sut.db", null, AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin)));
            Logger.Info("Finished starting Database");
        }
    }
}
