/*
 * Entity Framework Core context over a local SQLite copy of the sut database. Create copies the
 * given database file into the user's stage folder, keeping a .bak of the earlier copy until the
 * new copy succeeds, then opens a context on the local file. The context owns one
 * SqliteConnection, built in the constructor and handed to EF in OnConfiguring. SaveChanges writes
 * only when the admin argument is present and announces saves that changed rows. CopyDbToServer
 * pushes the local copy back to the server folder and the original path, unless the local
 * executable is older; Close releases the connection and the pools so the file is free to copy.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.IO;
using System.Linq;
using Database.Model;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.Util;
using Microsoft.EntityFrameworkCore;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using NLog;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Logger = NLog.Logger;

namespace GARDENOR.Shared.DB.Model
{
    public class SutEntities : DbContext
    {
        /// <summary>
        /// The connection is built once in the constructor and given to UseSqlite, so every query
        /// of this context runs on it; Close shuts it explicitly.
        /// </summary>
        private readonly SqliteConnection _connection;

        private GTAppContext AppContext => GTContextProvider.AppContext;
        private static readonly Logger Logger = LogManager.GetLogger(typeof(SutEntities).ToString());

        /// <summary>
        /// Despite its name, providerConnectionString is used as a file path: it is tested with
        /// File.Exists and copied. The local file is the user stage folder plus that file's name.
        /// Copy errors are logged and swallowed, so a context is still returned for whatever local
        /// file exists.
        /// </summary>
        public static SutEntities Create(string providerConnectionString)
        {
            var userFolder = GTStageUtil.GetUserAppFolderWithStage(true);
            if (!userFolder.DirectoryExists())
            {
                Logger.Debug("Create User folder {0}", userFolder);
                Directory.CreateDirectory(userFolder);
            }

            // For example, a source path ending in sut.db maps to sut.db inside the user stage
            // folder, the same path CopyDbToServer later copies back from.
            var dbFile = GenerateLocalDbFile(providerConnectionString);
            try
            {
                // A backup is taken only when both the old local copy and the source exist; on
                // first use there is nothing to back up.
                if (File.Exists(dbFile) && File.Exists(providerConnectionString))
                {
                    Logger.Debug("Move old database {0}", dbFile);
                    // A .bak left from an earlier failed run is overwritten, so the refresh below
                    // still runs.
                    File.Copy(dbFile, dbFile + ".bak", true);
                }

                if (File.Exists(providerConnectionString))
                {
                    Logger.Debug("Copy database {0} to {1}", providerConnectionString, dbFile);
                    File.Copy(providerConnectionString.NormalizePath(), dbFile, true);
                    // The .bak is deleted only after the copy succeeded; if File.Copy throws, the
                    // catch is reached first and the .bak stays next to the local file.
                    var oldDb = dbFile + ".bak";
                    if (File.Exists(oldDb))
                    {
                        Logger.Debug("Delete old database");
                        File.Delete(oldDb);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Cannot copy database to user dir");
                Logger.Debug<Exception>(e);
            }
            Logger.Info("Using db {0}", dbFile);
            // Each pair of backslashes in the path becomes four; single backslashes are left as
            // they are.
            return new SutEntities($"data source={dbFile.Replace("\\\\", "\\\\\\\\")};Password=<DATABASE_PASSWORD>");
        }

        /// <summary>
        /// Makes a new sut.db from the schema shipped in the program (sut.sql: SutEntities' tables and the global
        /// settings of each product), opened with the database password.
        /// </summary>
        internal static void CreateDatabase(string dbFile)
        {
            // If the resource is not embedded under this name the stream is null, and the
            // StreamReader constructor then throws ArgumentNullException.
            using var stream = typeof(SutEntities).Assembly.GetManifestResourceStream("GARDENOR.Shared.DB.Model.sut.sql");
            using var connection = new SqliteConnection($"data source={dbFile};Password=<DATABASE_PASSWORD>");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = new StreamReader(stream!).ReadToEnd();
            // The whole script runs as one command; Microsoft.Data.Sqlite executes every statement
            // of the command text in turn.
            command.ExecuteNonQuery();
        }

        public override int SaveChanges()
        {
            // Saves are ignored unless the gardenor:admin argument was given. Returning 0 reports
            // that no rows were written, and no message is sent.
            if (!AppContext.CmdArgs.ContainsKey("gardenor:admin")) return 0;

            try
            {
                // The count comes from EF and is the number of entries written; a save with no
                // changes returns 0 and sends no message.
                var count = base.SaveChanges();
                if (count > 0)
                {
                    GTMessenger.Send<GTDbAfterSaveMessage>();
                }

                return count;
            }
            catch (Exception e)
            {
                Logger.Error("Cannot save database changes");
                Logger.Debug<Exception>(e);
                // The error is logged, then rethrown with its original stack, so callers still see
                // the failure.
                throw;
            }
        }
        
        /// <summary>
        /// Returns false only when the version check blocks the copy. A null databasePath means
        /// there is nothing to copy, and it reports true. Copy errors from GTFileUtil are not
        /// caught here.
        /// </summary>
        internal static bool CopyDbToServer(string databasePath, string serverDatabasePath, bool asBackup)
        {
            if (databasePath == null) return true;

            Logger.Info("Start copy database back to {0}", serverDatabasePath);
            // The source is always the local copy in the user stage folder, with the same file
            // name that GenerateLocalDbFile gives it.
            var databaseToCopy = GTFileUtil.PathCombine(GTStageUtil.GetUserAppFolderWithStage(true),
                Path.GetFileName(databasePath));
            var path = serverDatabasePath;
            // serverDatabasePath may name either the file or its folder; a folder gets the file
            // name appended, so a folder path plus sut.db becomes that folder's sut.db.
            if (!serverDatabasePath.EndsWith(Path.GetFileName(databasePath)))
            {
                path = GTFileUtil.PathCombine(serverDatabasePath, Path.GetFileName(databasePath));
                Logger.Debug("Database path {0}", path);
            }
            var localExeDir = GTAppUtil.GetExecutable(null);
            // The server executable is found from the root dir of the server path, the local one
            // from the running program.
            var serverExeDir = GTAppUtil.GetExecutable(GTAppUtil.GetRootDir(serverDatabasePath));
            // The version check only blocks the copy when the local executable's file version is
            // lower than the server's. The gardenor:inneose509 argument skips the check entirely.
            if (GTVersionUtil.FileVersionFromExeToLong(localExeDir) < GTVersionUtil.FileVersionFromExeToLong(serverExeDir) && !GTContextProvider.AppContext.CmdArgs.ContainsKey("gardenor:inneose509"))
            {
                GTMessenger.Send(new GTAskUserMessage("Config_Software_Too_Old", "Config_Software_Too_Old_Msg",
                    MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
                Logger.Info("Local Software older than server software");
                Logger.Info("Forbidden: Copy database back to server");
                // Nothing has been copied when this returns; the user only gets the message
                // dialog.
                return false;
            }
            
            // Bitwise | evaluates both sides, which is harmless here. The existing server file is
            // overwritten when it exists or when asBackup is set; otherwise the copy goes to the
            // server path combined with the folder name of the local root dir and the file name.
            CopyDbBack(databaseToCopy, File.Exists(path) |asBackup
                ? path
                : GTFileUtil.PathCombine(serverDatabasePath, Path.GetFileName(GTAppUtil.GetRootDir(null)) ?? throw new InvalidOperationException(),
                    Path.GetFileName(databasePath)));

            // The same local copy then overwrites databasePath itself, after the server copy; if
            // the server copy throws, this step never runs.
            CopyDbBack(databaseToCopy, databasePath);

            Logger.Info("Finished copy database back");
            return true;
        }

        /// <summary>
        /// Path.GetFileName returns null only for a null path, which is turned into an
        /// InvalidOperationException rather than a null file name.
        /// </summary>
        private static string GenerateLocalDbFile(string originalDbPath)
        {
            var path = GTFileUtil.PathCombine(GTStageUtil.GetUserAppFolderWithStage(true),
                Path.GetFileName(originalDbPath) ?? throw new InvalidOperationException());
            return path;
        }

        /// <summary>
        /// Each DbSet exposes one entity type of the model; the model is built from these
        /// properties together with OnModelCreating.
        /// </summary>
        public virtual DbSet<GTTblAcadSystemEnv> TblAcadSystemEnv { get; set; }

        public virtual DbSet<GTTblAccessGroup> TblAccessGroup { get; set; }

        public virtual DbSet<GTAccessGroupMemberEntity> TblAccessGroupMembers { get; set; }

        public virtual DbSet<GTAccessGroupUsageEntity> TblAccessGroupUsage { get; set; }

        public virtual DbSet<GTTblAutoCadProject> TblAutoCadProject { get; set; }

        public virtual DbSet<GTTblAutoCadProjectEnvAdd> TblAutoCadProjectEnvAdd { get; set; }

        public virtual DbSet<GTTblCedProject> TblCedProject { get; set; }

        public virtual DbSet<GTTblCedProjectEnvAdd> TblCedProjectEnvAdd { get; set; }

        public virtual DbSet<GTTblCedSystemEnv> TblCedSystemEnv { get; set; }

        public virtual DbSet<GTComputerEntity> TblComputer { get; set; }

        public virtual DbSet<GTTblCreoLicFiles> TblCreoLicFiles { get; set; }

        public virtual DbSet<GTTblCreoLicServer> TblCreoLicServer { get; set; }

        public virtual DbSet<GTTblCreoSystemEnv> TblCreoSystemEnv { get; set; }

        public virtual DbSet<GTTblProjectGrouping> TblCustomProjectGroup { get; set; }

        public virtual DbSet<GTCustomProjectGroupAssocEntity> TblCustomProjectGroupAssociation { get; set; }

        public virtual DbSet<GTCustomUserGroupAssocEntity> TblCustomUserGroupAssoc { get; set; }

        public virtual DbSet<GTFreeStyleProjectEntity> TblFreeStyleProject { get; set; }

        public virtual DbSet<GTTblFreeStyleSystemEnvs> TblFreeStyleSystemEnv { get; set; }

        public virtual DbSet<GTGitUserEntity> TblGitUser { get; set; }

        public virtual DbSet<GARDENORLicServer> TblGARDENORLicServer { get; set; }

        public virtual DbSet<GTGardenorStatusEntity> TblGardenorStatus { get; set; }

        public virtual DbSet<GTTblInvContentCenterLib> TblInvContentCenterLib { get; set; }

        public virtual DbSet<GTTblInventorProject> TblInventorProject { get; set; }

        public virtual DbSet<GTTblInventorProjectEnvAdd> TblInventorProjectEnvAdd { get; set; }

        public virtual DbSet<GTTblInvProjectPathLib> TblInvProjectPathLib { get; set; }

        public virtual DbSet<GTTblInvProteinLib> TblInvProteinLib { get; set; }

        public virtual DbSet<GTTblInvSystemEnv> TblInvSystemEnv { get; set; }

        public virtual DbSet<GTLdapQueryEntity> TblLdapQuery { get; set; }

        public virtual DbSet<GTMultiUnitEntity> TblMultiUnitAggregation { get; set; }

        public virtual DbSet<GTTblPrjUnitAggregation> TblPrjUnitAggregation { get; set; }

        public virtual DbSet<GTTblProject> TblProject { get; set; }

        public virtual DbSet<GTTblProjectEnvAdd> TblProjectenvadd { get; set; }

        public virtual DbSet<GTPsfFileAggregationEntity> TblPsfFileAggregation { get; set; }

        public virtual DbSet<GTRoleRightAssoc> TblRoleRightAssoc { get; set; }

        public virtual DbSet<GTShadowCustomGroupEntity> TblShadowCustomGroup { get; set; }

        public virtual DbSet<GTShadowCustomUserEntity> TblShadowCustomUser { get; set; }

        public virtual DbSet<GTShadowUserEntity> TblShadowUser { get; set; }

        public virtual DbSet<GTTblSolidWorksProject> TblSolidWorksProject { get; set; }

        public virtual DbSet<GTTblSolidWorksProjectEnvAdd> TblSolidWorksProjectEnvAdd { get; set; }

        public virtual DbSet<GTTblSwxSystemEnv> TblSwxSystemEnv { get; set; }

        public virtual DbSet<GTSyncServer> TblSyncserver { get; set; }

        public virtual DbSet<GTSyncServerEnvRelationEntity> TblSyncserverenvrelation { get; set; }

        public virtual DbSet<GTTblSystemEnv> TblSystemenv { get; set; }

        public virtual DbSet<GTTblSystemEnvAdd> TblSystemenvadd { get; set; }

        public virtual DbSet<GTUnit> TblUnit { get; set; }

        public virtual DbSet<GTUserEntity> TblUser { get; set; }

        public virtual DbSet<GTUserRightGroupAssocEntity> TblUserRightGroupAssociation { get; set; }

        /// <summary>
        /// The connection has no connection string, so the context cannot open a database until one
        /// is set on it.
        /// </summary>
        [Obsolete("Needed for testing only")]
        public SutEntities() => _connection = new SqliteConnection();

        /// <summary>
        /// The SqliteConnection is not opened here; EF opens and closes it as queries need.
        /// </summary>
        public SutEntities(string connectionString) => _connection = new SqliteConnection(connectionString);

        /// <summary>
        /// Passing a connection object rather than a string means EF uses this connection and does
        /// not dispose it. Ignoring the warning keeps migration steps that run outside a
        /// transaction from raising NonTransactionalMigrationOperationWarning.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
            optionsBuilder.UseSqlite(_connection).ConfigureWarnings(warnings =>
                warnings.Ignore(RelationalEventId.NonTransactionalMigrationOperationWarning));

        /// <summary>
        /// Columns of reference type are optional, as the database stores them, whatever the nullable annotations say.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder) =>
            configurationBuilder.Conventions.Remove<NonNullableReferencePropertyConvention>();

        /// <summary>
        /// StandardSystemEnvs on any entity implementing IGTHasStandardSystemEnvs is left out of
        /// the model, so EF maps no column or relation for it and never loads or saves it.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes()
                         .Where(t => typeof(IGTHasStandardSystemEnvs).IsAssignableFrom(t.ClrType))
                         .Select(entityType => modelBuilder.Entity(entityType.ClrType)))
            {
                entity.Ignore(nameof(IGTHasStandardSystemEnvs.StandardSystemEnvs));
            }
        }

        /// <summary>
        /// The order matters: the context's connection is closed, then ClearAllPools drops pooled
        /// connections that could still hold the database file open, and only then is the context
        /// disposed. Callers can then copy or replace the file.
        /// </summary>
        internal void Close()
        {
            _connection.Close();
            SqliteConnection.ClearAllPools();
            Dispose();
        }

        /// <summary>
        /// The destination is overwritten when it already exists.
        /// </summary>
        private static void CopyDbBack(string dbToCopy, string destinationDb)
        {
            Logger.Info("Copy database to {0}", destinationDb);
            GTFileUtil.Copy(dbToCopy, destinationDb, true);
        }
    }
}
