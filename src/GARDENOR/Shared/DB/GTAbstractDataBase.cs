/*
 * Locates the local database file, opens it through SutEntities and stores an MD5 hash of the file
 * each time it is opened. Subclasses supply the queries and writes behind the abstract members,
 * while the simple list getters read straight from a shared GTDataBaseCache. A lock file in the
 * main sync server's database folder decides whether this session may write: TryLockOnMain either
 * creates it or finds another user in it, and takes a backup when writing is allowed. In admin
 * sessions the constructor subscribes to messenger messages. Saves then go through SaveDb, and
 * shutdown goes through CopyDbBack, which can ask the user to save, run a test login, copy the
 * database to the server and finally delete the lock file before invoking the shutdown callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Database.Model.Templates.System;
using GARDENOR.Comm;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared.Import;
using GARDENOR.Shared.Util;
using GARDENOR.ValidationContext;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB
{
    /// <summary>
    /// Base for the concrete database classes. It holds the file location, the open entities, the
    /// cache, the lock-file state and the shutdown save dialog flow, and leaves the data access
    /// itself to subclasses.
    /// </summary>
    public abstract class GTAbstractDataBase : IGTDataBase, IGTDataBaseRead, IGTDataBaseCreate, IGTDataBaseDelete,
        IGTDataBaseUpdate
    {
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        /// <summary>
        /// Static lock shared by every instance. It serialises opening the entities, copying from
        /// the main server, taking the lock and deleting the lock file, so two instances cannot
        /// swap the database file at the same time.
        /// </summary>
        private static readonly object Obj = new object();
        internal const string Pwd = "DB_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// File name of the lock file. It is combined with the resolved database folder both when
        /// the lock is taken and when it is deleted.
        /// </summary>
        private const string DbLock = ".lock";
        /// <summary>
        /// Per-instance lock that guards the Entities field and the cache fill, so a fill cannot
        /// interleave with the setter replacing the entities.
        /// </summary>
        private readonly object _entitiesSync = new object();
        /// <summary>
        /// The context lazies are taken from the provider here but only resolved on first use
        /// through the properties below, so constructing this class does not force any context to
        /// be created.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy;
        private readonly Lazy<GTStarterContext> _starterContextLazy;
        private readonly Lazy<GTSyncContext> _syncContextLazy;
        private readonly Lazy<GTUserContext> _userContextLazy;
        private readonly Lazy<GTValidationContext> _validationContextLazy;
        private SutEntities _entities;
        /// <summary>
        /// Set by every GTDbAfterSaveMessage. It is cleared when the database is reopened and when
        /// a copy to the server succeeds. Together with _isReadOnly it decides whether shutdown
        /// shows the save dialog.
        /// </summary>
        private bool _hasChanges = false;
        /// <summary>
        /// True when the lock file names a different user@machine, which makes this session
        /// read-only. It is set by TryLockOnMain and keeps its previous value if that method fails.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Re-entry guard for the save dialog on shutdown. Paths where the user backs out (abort,
        /// cancelled login, declined retry) reset it, so the next pre-shutdown message can ask
        /// again.
        /// </summary>
        private bool _wasEntered;
        protected GTDataBaseCache Cache;

        protected GTAbstractDataBase(GTUserDatabaseContext dbContext)
        {
            _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
            _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
            _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
            _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
            _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
            AppContext = GTContextProvider.AppContext;
            UserDbContext = dbContext;

            // Only admin sessions take part in saving. Non-admin instances remove any pre-shutdown
            // registration, so they never reach CopyDbBack.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                GTMessenger.Register<GTPreShutdownMessage>(this, CopyDbBack);
                GTMessenger.Register<GTSaveDatabaseMessage>(this, SaveDb);
                // Any after-save notification marks the local file as differing from the server
                // copy, which later triggers the save prompt on shutdown.
                GTMessenger.Register<GTDbAfterSaveMessage>(this, (_, _) => _hasChanges = true);
            }
            else
            {
                GTMessenger.Unregister<GTPreShutdownMessage>(this);
            }

            Cache = new GTDataBaseCache();
        }

        protected GTAppContext AppContext { get; }


        /// <summary>
        /// Fills the cache under _entitiesSync so the fill does not run while the Entities setter
        /// is replacing the open entities.
        /// </summary>
        public void FillCache()
        {
            lock (_entitiesSync)
            {
                Cache.FillAllCache();
            }
        }

        /// <summary>
        /// Assigned only by CheckFoundDbs and CheckMultipleDbs(string). It stays null when no
        /// database was found, and every copy, hash and backup step depends on it.
        /// </summary>
        public string DatabasePath { get; private set; }
        /// <summary>
        /// MD5 of the file bytes, recomputed by CreateEntities right after each open.
        /// </summary>
        public byte[] DbHash { get; private set; }
        /// <summary>
        /// Static, so it holds the path last checked by CheckDbLockFile from any instance.
        /// </summary>
        public static string DbLockFile { get; private set; }

        /// <summary>
        /// Reads and writes of the open entities are serialised on _entitiesSync. CreateEntities
        /// and ChangeDatabase replace the value through this setter.
        /// </summary>
        internal SutEntities Entities
        {
            get
            {
                lock (_entitiesSync)
                {
                    return _entities;
                }
            }
            set
            {
                lock (_entitiesSync)
                {
                    _entities = value;
                }
            }
        }

        protected GTGlobals Globals => _globalsLazy.Value;
        protected GTStarterContext StarterContext => _starterContextLazy.Value;
        protected GTSyncContext SyncContext => _syncContextLazy.Value;
        protected GTUserContext UserContext => _userContextLazy.Value;
        public GTUserDatabaseContext UserDbContext { get; set; }
        protected GTValidationContext ValidationContext => _validationContextLazy.Value;

        #region Get Methods

        /// <summary>
        /// Each of these getters returns the corresponding cache property directly, without
        /// touching Entities.
        /// </summary>
        public List<GTComputerEntity> GetAllComputer() => Cache.TblComputerDto;

        public List<GARDENORLicServer> GetAllGardenorLicServer() => Cache.TblGardenorLicServer;

        public List<GTTblProjectEnvAddDto> GetAllProjectenvadd() => Cache.TblProjectenvaddDto;

        public List<GTSyncServerDto> GetAllSyncServer() => Cache.TblSyncserverDto;

        public List<IGTStandardSystemEnvs> GetAllSystemEnv() => Cache.TblSystemenvDto;

        public List<GTTblSystemEnvAddDto> GetAllSystemEnvAdd() => Cache.TblSystemenvaddDto;

        public List<GTUserEntity> GetAllUser() => Cache.TblUserDto;

        public List<GTCreoProjectDto> GetAllProjects() => Cache.TblProjectDto;

        public List<GTRoleRightDto> GetAllRightGroupsRights() => Cache.RoleRightDto;

        public List<GTUserRightGroupAssocEntity> GetAllUserRightGroups() => Cache.TblUserRightGroupAssociationDto;

        public List<GTShadowUserEntity> GetAllShadowUsers() => Cache.TblShadowUserDto;

        public List<GTLdapQueryEntity> GetAllLdapQuery() => Cache.TblLdapQueryDto;
        public IEnumerable<GTGardenorStatusEntity> GetAllGardenorStati() => Cache.TblGardenorStatusDto;

        public List<GTTblAccessGroupDto> GetAllAccessGroups() => Cache.TblAccessGroupDto;

        public List<GTAccessGroupMemberEntity> GetAllGroupMembers() => Cache.TblAccessGroupMembersDto;

        public List<GTAccessGroupUsageEntity> GetAllAccessGroupUsages() => Cache.TblAccessGroupUsageDto;

        /// <summary>
        /// The abstract members from here on are implemented by the concrete subclasses.
        /// </summary>
        public abstract IEnumerable<long> GetAllChildUnits();
        public abstract GTUnitDto GetUnitById(long id);

        public abstract IEnumerable<string> GetAllUnitTypes();
        public abstract bool HasLdapQueries();

        public abstract List<GTCustomProjectGroupAssocEntity> GetProjectGroupingAssoc();

        public abstract List<GTCustomProjectGroupAssocEntity> GetAllProjectGroupingAssoc();

        public abstract IEnumerable<GTSimpleProjectDto> GetAllProjectsNotRestricted();

        public abstract IEnumerable<GTSimpleProjectDto> GetAllProjectsRestricted();

        public abstract List<GTTreeViewUnitItemDto> GetAllRootUnits();

        public abstract IEnumerable<GTUnitDto> GetAllAlwaysLastUnits();

        public abstract IEnumerable<GTTblSystemEnvAddDto> GetEnvSettingsForUnit(long currentUnitIntId);

        public abstract long CountProjectConfigRights();
        public abstract IEnumerable<GTPsfKeyUsageDto> GetPsfKeyUsage(long id, GTAccessGroupType type);

        public abstract IEnumerable<GTRoleRightDto> GetRightGroupRights(long groupId);
        public abstract List<List<long?>> GetRolesPerPrjAggregation(long prjId, GTProjectType prjType);

        #endregion Get Methods

        #region Cache Methods

        public abstract IEnumerable<T> GetCache<T>();
        public abstract void ResetCache<T>(Type type);

        #endregion Cache Methods

        /// <summary>
        /// Searches the default locations for a database and opens it. Any exception is logged and
        /// a GTShutdownMessage is sent, so failing to find or open a database ends the session
        /// instead of leaving Entities unset.
        /// </summary>
        public void ChangeDatabase()
        {
            try
            {
                CheckMultipleDbs();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                GTMessenger.Send(new GTShutdownMessage());
            }
        }

        /// <summary>
        /// Switches to a given file. The current entities are closed first, and close errors are
        /// ignored so the switch still goes ahead. Entities is set to null so that nothing keeps
        /// pointing at the old file if opening the new one fails.
        /// </summary>
        public void ChangeDatabase(string dbFile)
        {
            if (Entities != null)
            {
                try
                {
                    Entities.Close();
                }
                catch
                {
                }

                Entities = null;
            }

            // The path is normalised before CheckMultipleDbs compares it against the file system
            // and the user app folder.
            CheckMultipleDbs(GTFileUtil.NormalizePath(dbFile));
        }

        public abstract bool CheckChildUnitIsInTree(long ancestorId, long unitId);

        public abstract List<GTMultiUnitEntity> CheckChildUnitIsLeaf(long intId);

        public abstract bool CheckEveryoneForProject(long prjId, GTProjectType prjType);

        public abstract bool CheckIsRoleMember(long? roleId, List<long> currentMemberIds, GTAccessType accessType);

        public abstract bool CheckPrjStandardAccess(long prjId, GTProjectType prjType);

        public abstract bool ComputerNameExists(long ownId, string name);

        public abstract IEnumerable<GTRoleRightDto> GetEverybodyRights();

        public abstract IEnumerable<GTRoleRightDto> GetUserRights(string userName);

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetAllComputerAsList();

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetAllNamedComputerNotInGroupAsList(long groupId);

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetAllUsersAsList();

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetAllNamedUsersNotInGroupAsList(long groupId);

        public abstract IEnumerable<GTConfigGroup> GetConfigGroups();

        public abstract List<long> GetCurrentComputerIds();

        public abstract List<GTCustomProjectGroupAssocEntity> GetProjectsForCustomGroup(long customGroupId);

        public abstract IEnumerable<GTSimpleProjectDto> GetProjectsForCustomGroupAsSimpleGroup(long groupIntId);

        public abstract GTSyncServerDto GetSyncServer(long id);

        public abstract List<IGTStandardSystemEnvs> GetSysEnvs();

        public abstract bool UsernameExists(long ownId, string name);

        public abstract List<GTFreeStyleProjectDto> GetFreeStyleProjects();

        public abstract GTGitUserDTO GetGitCredentials();

        public abstract List<GTCustomProjectGroupAssocEntity> GetGroupsForGrouping(long id, GTProjectType projectType);

        public abstract List<GTCustomProjectGroupAssocEntity> GetAllGroupsForGrouping(long id, GTProjectType projectType);

        public abstract GARDENORLicServer GetGardenorLicServer(long envId);

        public abstract List<long> GetLdapQueryIdsForCurrentUser();

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetNamedComputerGroupsEntriesAsList(long id);

        public abstract IEnumerable<GTProjectGroupingDto> GetProjectGrouping();

        public abstract IEnumerable<GTTblSystemEnvAddDto> GetEnvSettings(long systemEnvId);

        public abstract List<GTSyncServerDto> GetSyncServers();

        public abstract Dictionary<string, List<IGTProjectConfiguration>> GetProjectForUser(string userName);

        public abstract GTUserEntity GetUserById(long userId);
        public abstract GTUserEntity GetUserByName(string userName);

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetNamedUserGroupsEntriesAsList(long id);

        public abstract IEnumerable<GTSimpleGroupEntryDto> GetAllUsersNotInUnitAsList();

        public abstract List<long> GetAuthGroupIdsForCurrentUser();

        public abstract bool GetCanBeAlwaysLastUnit(long unitId);

        public abstract IEnumerable<string> GetChildTypes(long id);

        public abstract IEnumerable<GTRoleRightDto> GetUserRightsForComputer(string name);

        public abstract IEnumerable<GTRoleRightDto> GetUserRightsForAuthGroup(string userId);

        public abstract IEnumerable<GTRoleRightDto> GetUserRightsForLdap();

        public abstract GTFreeStyleProjectDto GetFreeStyleProjectById(long id);

        public abstract GARDENORLicServer GetCurrentLicServers();

        public abstract IEnumerable<GTTreeViewUnitItemDto> GetCurrentUnits(GTTreeViewUnitItemDto lastUnit);

        public abstract List<long> GetCurrentUserIds();

        public abstract IEnumerable<string> GetCustomAuthGroupsForUser(string userId);

        public abstract IEnumerable<GTUnitDto> GetAllUnits();

        public abstract GTUnitDto GetUnitGroup(long configGroupId);

        public abstract GTShadowUserEntity GetShadowUser(string sid);

        public abstract IEnumerable<GTLdapQueryEntity> GetLdapQueries(long groupId);

        public abstract IEnumerable<GTShadowCustomGroupEntity> GetCustomAuthGroups(long roleId);

        public abstract GTShadowCustomGroupEntity GetCustomAuthGroupById(long groupId);

        public abstract IEnumerable<GTShadowCustomUserEntity> GetUsersForCustomAuthGroup(string groupId);

        public abstract IEnumerable<GTUserEntity> GetUsersForUnit(long unitId);

        public abstract IEnumerable<string> GetLdapForUnit(long unitId);

        public abstract IEnumerable<string> GetCustomAuthGroupsForProject(long prjId, GTProjectType prjType);

        public abstract IEnumerable<string> GetCustomAuthGroupsForUnit(long unitId);

        public abstract IEnumerable<GTComputerEntity> GetComputerForUnit(long unitId);

        public abstract IEnumerable<GTTblAccessGroupDto> GetAllAuthorizationGroupViewModel();

        public abstract GTTblAccessGroupDto GetAccessGroupById(long id);

        public abstract GTTblAccessGroupDto GetAccessGroupForGroup(long unitIntId, GTAccessGroupType unit);

        public abstract void CreateSystemEnv();

        public abstract void ImportCmps(IEnumerable<GTImportCmp> cmpList);

        public abstract void ImportUsers(IEnumerable<GTImportUsr> usrList);

        public abstract void RemoveFromMultiUnitTree(GTTreeViewUnitItem itemToRemove);

        public abstract void RemoveFromPrjUnitTree(GTTreeViewUnitItem itemToRemove);

        public abstract void SaveMultiUnitTree(GTUnitTreeViewModel model);

        public abstract void SavePrjUnitTree(GTPrjTreeViewModel model);

        public abstract void AddUnitToRoot(GTConfigGroup g);

        public abstract void AddAlwaysLastUnit(GTConfigGroup g);

        public abstract IEnumerable<GTTreeViewUnitItemDto> AddAlwaysLastUnitsAsChild(long id);

        public abstract void AddAlwaysLastUnitsAsChildForUnit(long unitId);

        public abstract void AddPrjToRoot(GTSimpleProjectDto p);

        public abstract GTProjectGroupingDto CreateProjectGrouping();

        public abstract GTUnitDto CreateUnit(string name, string comment, string unitType, string configFolder);

        public abstract GTShadowUserEntity CreateShadowUser(GTShadowUserEntity shadowUser);

        public abstract GTShadowCustomUserEntity CreateShadowCustomUser(GTShadowCustomUserEntity user);

        public abstract GTShadowCustomGroupEntity CreateShadowCustomGroup(GTShadowCustomGroupEntity group);

        public abstract GTCustomUserGroupAssocEntity CreateCustomUserGroupAssoc(GTCustomUserGroupAssocEntity assoc);

        public abstract GTTblAccessGroupDto CreateAccessGroup(string name = null);

        public abstract void RemoveComputerFromRole(long cid, long rid);

        public abstract void RemoveUserFromRole(long uid, long rid);

        public abstract void DeleteProjectGrouping(GTProjectGroupingDto key);

        public abstract void RemoveProjFromGrouping(GTProjectGroupingDto currentGrouping, IGTGenericProject selectedPrj);

        public abstract void RemoveProjectFromTree(long id, GTProjectType prjType);

        public abstract void RemoveUserFromRightGroup(long userId, long groupId);

        public abstract void DeleteSyncServer(long srvIntId);

        public abstract void ClearComputers();

        public abstract void ClearUsers();

        public abstract void DeleteComputer(long id);

        public abstract void DeleteAuthGroupAssoc(long groupId, long roleId, GTAccessType accessType);

        public abstract bool DeleteEnvSetting(GTTblSystemEnvAddDto itemToDelete);

        public abstract GTFreeStyleProjectDto DeleteFreeStyleProjectById(long id);

        public abstract void DeleteUser(long id);

        public abstract void DeleteUnit(long groupId);

        public abstract void DeleteAccessGroup(GTTblAccessGroupDto groupToDelete);

        public abstract void DeleteQueryStringById(long queryId);

        public abstract void DeleteQueryString(GTLdapQueryEntity entry);

        public abstract GTProjectGroupingDto SaveProjectGrouping(GTProjectGroupingDto g);

        public abstract void AddNamedComputerToGroup(long id, long groupId);

        public abstract void ModifyGroupRightRight(long groupId, int rightId, bool value);

        public abstract GTSyncServerDto SaveSyncServer(GTSyncServerDto tblSyncServer);

        public abstract IGTStandardSystemEnvs SaveSystemEnv(IGTStandardSystemEnvs tblSystemEnv);

        public abstract GARDENORLicServer SaveGardenorLicServer(GARDENORLicServer tblLicServer);

        public abstract GTSimpleGroupEntryDto SaveComputer(GTSimpleGroupEntryDto element);

        public abstract GTTblSystemEnvAddDto SaveEnvSetting(GTTblSystemEnvAddDto itemToSave);

        public abstract void SavePosToProjectGrouping(long pId, GTProjectType groupType, long groupId, int pos);

        public abstract GTSimpleGroupEntryDto SaveUser(GTSimpleGroupEntryDto element);

        public abstract void UpdateShadowUser(GTSimpleGroupEntryDto ctx);

        public abstract void UpdateUnitToAlwaysLast(long unitId);

        public abstract void SaveUnitGroup(GTUnitDto unit);

        public abstract GTLdapQueryEntity SaveLdapQuery(GTLdapQueryEntity query, long groupId, bool isLocked);

        public abstract GTShadowCustomGroupEntity SaveCustomAuthGroup(GTShadowCustomGroupEntity group, long roleId);

        public abstract void MakeAdvancedExtensions();

        public abstract GTAccessGroupUsageEntity SaveAccessGroupForGroup(long userId, GTTblAccessGroupDto accessGroup,
            GTAccessGroupType type);

        public abstract void UpdateShadowCustomUser(GTSimpleGroupEntryDto ctx);

        public abstract void UpdateAccessGroup(GTTblAccessGroupDto currentGroup);

        public abstract void AddNamedUserToGroup(long id, long groupId);

        public abstract void AddNamedUserToAdmin(long userId);

        public abstract void AddLdapToGroup(long id, long groupId);

        /// <summary>
        /// Copies the current database into a backup folder before an upgrade. The main server's
        /// folder is used when it has a path and is active; otherwise the folder is derived from
        /// the local DatabasePath.
        /// </summary>
        public void SaveBeforeUpgrade()
        {
            try
            {
                // First throws when no sync server is marked main. That exception, like any copy
                // failure, is swallowed by the catch below, leaving no backup.
                var mainServer = SyncContext.GetSyncServer.First(x => x.IsMain);
                string serverPath;

                if (mainServer.TxtPath != null && mainServer.Active == GTYesNo.Yes)
                {
                    serverPath = GTAppUtil.GetDatabaseBackupFolder(mainServer.TxtPath, true);
                }
                else
                {
                    serverPath = GTAppUtil.GetDatabaseBackupFolder(DatabasePath, false);
                }

                SutEntities.CopyDbToServer(DatabasePath, serverPath, true);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Same backup flow as SaveBeforeUpgrade, but it targets the auth backup folder before an
        /// authentication change. Failures are swallowed the same way.
        /// </summary>
        public void SaveBeforeAuthChange()
        {
            try
            {
                var mainServer = SyncContext.GetSyncServer.First(x => x.IsMain);
                string serverPath;

                if (mainServer.TxtPath != null && mainServer.Active == GTYesNo.Yes)
                {
                    serverPath = GTAppUtil.GetDatabaseBackupAuthFolder(mainServer.TxtPath, true);
                }
                else
                {
                    serverPath = GTAppUtil.GetDatabaseBackupAuthFolder(DatabasePath, false);
                }

                SutEntities.CopyDbToServer(DatabasePath, serverPath, true);
            }
            catch
            {
                // ignored
            }
        }

        public abstract void CopyProjectGroupSettings(long templateId, long newProjectId, GTProjectType prjType);

        /// <summary>
        /// Replaces the local file with the main server's sut.db and reopens it. It returns early
        /// when sync is inactive, no main server exists, the main server has no path, the sync type
        /// is Git, or the server file is missing.
        /// </summary>
        public void CopyDbFromMain()
        {
            lock (Obj)
            {
                // Sync must be switched on in the system environment; otherwise the local file is
                // left untouched.
                if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SyncActive != GTYesNo.Yes)
                {
                    return;
                }

                GTSyncServerDto tblSyncServer;

                try
                {
                    // First throws when no server is marked main; that case is mapped to null and
                    // handled by the path check below.
                    tblSyncServer = SyncContext.GetSyncServer.First(x => x.IsMain);
                }
                catch
                {
                    tblSyncServer = null;
                }

                if (tblSyncServer?.TxtPath == null || tblSyncServer.SyncType == GTSyncType.Git)
                {
                    return;
                }

                var mainDb = GTFileUtil.PathCombine(GTAppUtil.GetDatabaseFolder(tblSyncServer.TxtPath, true), "sut.db");

                if (!File.Exists(mainDb))
                {
                    return;
                }

                // The copy overwrites DatabasePath while it may still be open. CreateEntities then
                // closes the old entities and opens the copied file.
                GTFileUtil.Copy(mainDb, DatabasePath, true);

                // Reopening also recomputes DbHash, clears the cache and resets _hasChanges, so
                // the copied file starts with no pending changes.
                CreateEntities();
            }
        }

        public abstract IEnumerable<string> GetComputerForProject(long prjId, GTProjectType prjType);

        public abstract IEnumerable<string> GetLdapQueriesForProject(long prjId, GTProjectType prjType);

        public abstract IEnumerable<string> GetUsersForProject(long prjId, GTProjectType prjType);

        public abstract void AddProjectToGrouping(long id, GTProjectType projectType, GTProjectGroupingDto group);

        public abstract IEnumerable<GTTreeViewUnitItemDto> GetChildUnits(long id);

        public abstract IEnumerable<GTTreeViewPrjItemDto> GetChildItems(long id, GTAccessGroupType type);

        public abstract GTTreeViewUnitItemDto GetChildUnit(long ancestorId, long level);

        public abstract IEnumerable<GTTblProjectEnvAddDto> GetPrjEnvSettings(long prjId, Type t);

        /// <summary>
        /// Opens (or reopens) DatabasePath. The order matters: close any previous entities, open
        /// the new ones, hash the file, then clear the cache so the getters do not keep serving
        /// data from the previous file.
        /// </summary>
        public void CreateEntities()
        {
            lock (Obj)
            {
                Entities?.Close();

                Entities = SutEntities.Create(GTFileUtil.NormalizePath(DatabasePath));

                // The hash is read from the file on disk after opening, so it reflects exactly the
                // bytes the new entities were opened on.
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(DatabasePath))
                    {
                        DbHash = md5.ComputeHash(stream);
                    }
                }

                Cache.ClearAllCache();

                // A freshly opened file has nothing left to copy to the server.
                _hasChanges = false;
            }
        }

        /// <summary>
        /// Returns true when this session may write. It resolves the main server's database folder,
        /// or the local database folder when there is no main server path, then checks or creates
        /// the lock file there and backs up sut.db when the lock is held.
        /// </summary>
        public bool TryLockOnMain()
        {
            lock (Obj)
            {
                try
                {
                    GTSyncServerDto tblSyncServer;

                    try
                    {
                        tblSyncServer = SyncContext.GetSyncServer.First(x => x.IsMain);
                    }
                    catch
                    {
                        tblSyncServer = null;
                    }

                    string dbPath;

                    // Without a main server path, the lock and the backup go into the local
                    // database folder.
                    if (tblSyncServer?.TxtPath == null)
                    {
                        dbPath = GTAppUtil.GetDatabaseFolder(null, false);
                    }
                    else
                    {
                        dbPath = GTAppUtil.GetDatabaseFolder(tblSyncServer.TxtPath, true);
                    }

                    _isReadOnly = CheckDbLockFile(GTFileUtil.PathCombine(dbPath, DbLock));

                    // Only the session that holds the lock takes a backup, so read-only sessions
                    // never write into the shared folder.
                    if (!_isReadOnly)
                    {
                        BackUpDb(dbPath);
                    }

                    return !_isReadOnly;
                }
                catch
                {
                    return true;
                }
            }
        }

        public abstract void Delete<I>(I content) where I : class;

        public abstract I GetSystemEnv<I>(long id) where I : class, IGTHasIdentifier;

        /// <summary>
        /// Static, so it reads the mapper through LazyLoadContext directly instead of through the
        /// instance lazies.
        /// </summary>
        protected internal static T MapTo<S, T>(S src)
        {
            return GTContextProvider.LazyLoadContext.Globals.Value.Mapper.Map<S, T>(src);
        }

        public abstract I Save<I>(I content) where I : class;

        /// <summary>
        /// Ensures the logged-in user is an admin. The user's id is looked up by name, the user is
        /// created through SaveUser when no id is found, and the id is then passed to
        /// AddNamedUserToAdmin. It does nothing when there is no current user.
        /// </summary>
        private void AddToAdminRole()
        {
            var user = UserContext.CurrentUser;

            if (user == null)
            {
                return;
            }

            // SaveUser runs only when the lookup returns no user or no IntUserId. The id used is
            // then the one on the saved entry.
            var id = GetUserByName(user.Name)?.IntUserId
                     ?? SaveUser(new GTSimpleGroupEntryDto(user.Name, user.Name, user.AlternateUserName1, user.FullName, "",
                         user.Email, user.Locked == GTYesNo.Yes, false, GTGroupType.User, 0, -1, "")
                ).Id;

            AddNamedUserToAdmin(id);
        }

        /// <summary>
        /// Shows a three-button dialog on shutdown. Affirmative starts the save flow. The auxiliary
        /// button clears the guard and returns without invoking the callback, so shutdown stays
        /// pending. Any other result deletes the lock file and lets shutdown continue without
        /// copying.
        /// </summary>
        private void AskSaveDataBase(GTPreShutdownMessage obj)
        {
            // A second pre-shutdown message arriving while the dialog is open is ignored.
            if (_wasEntered)
            {
                return;
            }

            _wasEntered = true;

            GTMessenger.Send(new GTAskUserMessage("Dialog_Database_Changed", "Dialog_Database_Changed_Save",
                MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, ret =>
                {
                    switch (ret)
                    {
                        case MessageDialogResult.Affirmative:
                            StartSaveDb(obj);
                            return;

                        case MessageDialogResult.FirstAuxiliary:
                            _wasEntered = false;
                            return;
                    }

                    DeleteLockFile();
                    obj.InvokeCallback();
                }, GTAskUserMessage.YesNoAbortDialogSettings));
        }

        /// <summary>
        /// Creates a Backup subfolder and copies sut.db into it under a timestamped name. For
        /// example, at 14:05 the name is sut_&lt;yyyyMMdd&gt;_1405.db. A second backup within the
        /// same minute overwrites the first because overwrite is true.
        /// </summary>
        private void BackUpDb(string dbPath)
        {
            Directory.CreateDirectory(GTFileUtil.PathCombine(dbPath, "Backup"));

            GTFileUtil.Copy(GTFileUtil.PathCombine(dbPath, "sut.db"),
                GTFileUtil.PathCombine(dbPath, "Backup", $"sut_{DateTime.Now:yyyyMMdd_HHmm}.db"), true);
        }

        /// <summary>
        /// Returns true (read-only) when the lock file exists and holds a different user@machine,
        /// compared case-insensitively. If it holds this session's own identity, the lock is
        /// treated as ours and false is returned. A missing file is created with the current
        /// identity.
        /// </summary>
        private static bool CheckDbLockFile(string dbLockFile)
        {
            // The path is recorded before any file access, so DbLockFile is set even when reading
            // or creating the file throws.
            DbLockFile = dbLockFile;

            if (File.Exists(dbLockFile))
            {
                var compUser = File.ReadAllText(dbLockFile);
                var currentUser = GTAppUtil.GetUserName() + "@" + Environment.MachineName;

                return !string.Equals(currentUser, compUser, StringComparison.OrdinalIgnoreCase);
            }

            // The using declaration disposes the stream when the method returns, after the UTF-8
            // identity bytes have been written.
            using var stream = File.Create(dbLockFile);
            var user = GTAppUtil.GetUserName() + "@" + Environment.MachineName;

            var data = System.Text.Encoding.UTF8.GetBytes(user);

            stream.Write(data, 0, data.Length);

            return false;
        }

        /// <summary>
        /// Picks a database from the search results. The default is sut.db under
        /// "configuration\database", appended to dbDir unless dbDir already ends with it. For
        /// example, a dbDir of C:\x gives C:\x\configuration\database\sut.db.
        /// </summary>
        private void CheckFoundDbs(IReadOnlyList<string> list, string dbDir)
        {
            var defaultPath = dbDir.EndsWith("configuration\\database")
                ? GTFileUtil.PathCombine(dbDir, "sut.db")
                : GTFileUtil.PathCombine(dbDir, "configuration\\database", "sut.db");

            // With nothing found, only the default directory is created and an error is logged.
            // DatabasePath is left unchanged and no entities are opened.
            if (list == null || list.Count == 0)
            {
                var defaultDir = Path.GetDirectoryName(defaultPath);

                if (!GTFileUtil.DirectoryExists(defaultDir))
                {
                    Directory.CreateDirectory(defaultDir ?? throw new InvalidOperationException());
                }

                Logger.Error("No database found");

                return;
            }

            // Any non-empty list reaches this block. The default path wins if it is in the list;
            // otherwise the first result is used.
            if (list.Count >= 1)
            {
                if (!list.Contains(defaultPath))
                {
                    defaultPath = list[0];
                }

                Logger.Info("Found database {0}", defaultPath);

                DatabasePath = GTFileUtil.PathCombine(dbDir, defaultPath);

                CreateEntities();
            }
        }

        /// <summary>
        /// Opens the given file directly when it exists, or when a file of the same name exists in
        /// the user app folder for the current stage. In that second case dbFile itself still
        /// becomes DatabasePath.
        /// </summary>
        private void CheckMultipleDbs(string dbFile)
        {
            // A null file name falls back to sut.db when building the user app folder path.
            var userDbFile = GTFileUtil.PathCombine(GTStageUtil.GetUserAppFolderWithStage(true), Path.GetFileName(dbFile) ?? "sut.db");

            // When neither file exists, the directory of dbFile is searched and CheckFoundDbs
            // chooses among the results.
            if (!File.Exists(dbFile) && !File.Exists(userDbFile))
            {
                var dir = Path.GetDirectoryName(dbFile);
                var list = GTDataBaseUtil.SearchDirectory(dir);

                CheckFoundDbs(list, dir);
            }
            else
            {
                DatabasePath = dbFile;

                CreateEntities();
            }
        }

        /// <summary>
        /// Searches the standard locations and resolves relative to the local database folder.
        /// </summary>
        private void CheckMultipleDbs()
        {
            Logger.Info("Searching for database");

            var list = GTDataBaseUtil.SearchForDBs();
            var folder = GTAppUtil.GetDatabaseFolder(null, false);

            CheckFoundDbs(list, folder);
        }

        /// <summary>
        /// Shutdown handler. Only an unsaved, unlocked database leads to the save dialog. Every
        /// other case releases the lock file when this session holds it and lets shutdown continue
        /// at once.
        /// </summary>
        private void CopyDbBack(object recipient, GTPreShutdownMessage obj)
        {
            if (_hasChanges && !_isReadOnly)
            {
                AskSaveDataBase(obj);
            }
            else
            {
                if (!_isReadOnly)
                {
                    DeleteLockFile();
                }
                obj.InvokeCallback();
            }
        }

        /// <summary>
        /// Resolves the lock file path the same way TryLockOnMain does: the main server's database
        /// folder, or the local folder when the main server has no path. This way the file created
        /// there is the one removed here.
        /// </summary>
        private void DeleteLockFile()
        {
            lock (Obj)
            {
                GTSyncServerDto tblSyncServer;

                try
                {
                    tblSyncServer = SyncContext.GetSyncServer.First(x => x.IsMain);
                }
                catch
                {
                    tblSyncServer = null;
                }

                var lockFilePath = tblSyncServer?.TxtPath == null
                    ? GTFileUtil.PathCombine(GTAppUtil.GetDatabaseFolder(null, false), DbLock)
                    : GTFileUtil.PathCombine(GTAppUtil.GetDatabaseFolder(tblSyncServer.TxtPath, true), DbLock);

                if (File.Exists(lockFilePath))
                {
                    GTFileUtil.Delete(lockFilePath, true, true);
                }
            }
        }

        /// <summary>
        /// Runs a login through a new GTCustomAuthRequester stored on the validation context. A
        /// result of "1" counts as success; any other result goes to HandleTestLoginFailed with the
        /// raw response.
        /// </summary>
        private void DoLogin(GTPreShutdownMessage obj, string userName, string pwd)
        {
            ValidationContext.CustomAuthRequester = new GTCustomAuthRequester(userName, pwd);

            var result = ValidationContext.CustomAuthRequester.ExecuteLogin();

            if (result != "1")
            {
                HandleTestLoginFailed(obj, result, userName);

                return;
            }

            // On success the user is made an admin and stored as last used user with the true
            // flag. The save only starts once the success dialog is closed.
            AddToAdminRole();
            UserDbContext.Db.SaveLastUsedUser(userName, true);

            GTMessenger.Send(new GTAskUserMessage("Login_Success_Title", "Login_Success_Message",
                MessageDialogStyle.Affirmative, _ => { DoSaveDb(obj); }));
        }

        /// <summary>
        /// Calls SaveDb directly with a callback instead of sending a message. The callback always
        /// starts a thread for SendValidateProjectsStarter, whatever the result.
        /// </summary>
        private void DoSaveDb(GTPreShutdownMessage obj)
        {
            SaveDb(null, new GTSaveDatabaseMessage((result, s) =>
            {
                new Thread(GTCommClient.SendValidateProjectsStarter).Start();

                // On a failed copy the user chooses between closing anyway and staying. Staying
                // sets StopShutdown and keeps the lock file; closing deletes it. The callback is
                // invoked in both cases.
                if (!result)
                {
                    GTMessenger.Send(new GTAskUserMessage("Dialog_Error_CopyDatabase", "Dialog_Close_Anyway",
                        MessageDialogStyle.AffirmativeAndNegative, res =>
                        {
                            if (res != MessageDialogResult.Affirmative)
                            {
                                obj.StopShutdown = true;
                            }
                            else
                            {
                                DeleteLockFile();
                            }

                            obj.InvokeCallback();
                        }, GTAskUserMessage.YesNoDialogSettings));
                    return;
                }

                // On a successful copy the lock is released before shutdown continues.
                DeleteLockFile();
                obj.InvokeCallback();
            }));
        }

        /// <summary>
        /// Maps response "2" and "0" to translated messages; any other response is shown as
        /// returned. Affirmative records the user as last used with the false flag and saves
        /// anyway. Negative only resets the guard, leaving shutdown pending.
        /// </summary>
        private void HandleTestLoginFailed(GTPreShutdownMessage obj, string response, string userName)
        {
            var translation = response switch
            {
                "2" => GTLangUtil.GetTranslation("Login_Error_Offline"),
                "0" => GTLangUtil.GetTranslation("Login_Error_WrongUsernamePw"),
                _ => response
            };

            GTMessenger.Send(new GTAskUserMessage("Login_Failed_Title", "Login_Failed_Save_Quit", null, translation,
                MessageDialogStyle.AffirmativeAndNegative, ret =>
                {
                    if (ret == MessageDialogResult.Affirmative)
                    {
                        UserDbContext.Db.SaveLastUsedUser(userName, false);
                        DoSaveDb(obj);
                    }
                    else
                    {
                        _wasEntered = false;
                    }
                }, GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// For SSO the current Windows account name is used with an empty password and no dialog is
        /// shown. Otherwise a login dialog asks for credentials.
        /// </summary>
        private void PerformTestLogin(GTPreShutdownMessage obj, bool isSso)
        {
            if (isSso)
            {
                DoLogin(obj, Environment.UserName, "");

                return;
            }

            GTMessenger.Send(new GTShowLoginMessage("Login_Title", "Login_Text", new LoginDialogSettings
            {
                ColorScheme = GTContextProvider.MainWindow.MetroDialogOptions.ColorScheme,
                DialogResultOnCancel = MessageDialogResult.Canceled,
                InitialUsername = string.Empty,
                EnablePasswordPreview = false,
                OwnerCanCloseWithDialog = true,
                RememberCheckBoxVisibility = Visibility.Collapsed,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                UsernameCharacterCasing = CharacterCasing.Normal,
                NegativeButtonVisibility = Visibility.Visible,
                NegativeButtonText = GTLangUtil.GetTranslation("Global_Cancel")
            }, ret =>
            {
                // A null result means the dialog was cancelled. The guard is reset and no callback
                // is invoked, so shutdown does not continue.
                if (ret == null)
                {
                    _wasEntered = false;
                }
                else
                {
                    DoLogin(obj, ret.Username, ret.Password);
                }
            }));
        }

        /// <summary>
        /// Copies the local database to the server folder and reports the outcome through the
        /// message's Execute callback when a message is given. When invoked through the messenger,
        /// obj is the message itself; DoSaveDb passes a null recipient.
        /// </summary>
        private void SaveDb(object recipient, GTSaveDatabaseMessage obj)
        {
            try
            {
                string serverPath;

                GTSyncServerDto url;

                try
                {
                    // Takes the first server that is main or has a non-empty RestBase, in list
                    // order. For example, with the list [rest server, main server] the rest server
                    // is chosen. A list with no match throws and is mapped to null.
                    url = SyncContext.GetSyncServer.First(x => x.IsMain || !x.RestBase.IsEmpty());
                }
                catch
                {
                    url = null;
                }

                // Without a server path the target is DatabasePath itself, so the copy source and
                // target are the same path.
                if (url?.TxtPath != null)
                {
                    serverPath = GTAppUtil.GetDatabaseFolder(url.TxtPath, true);
                }
                else
                {
                    serverPath = DatabasePath;
                }

                var success = SutEntities.CopyDbToServer(DatabasePath, serverPath, false);

                // The change flag is cleared only when the copy succeeded.
                if (success)
                {
                    _hasChanges = false;
                    obj?.Execute(true, string.Empty);
                }
                else
                {
                    if (obj != null)
                    {
                        obj.Execute(false, "Database could not be written to server!");
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged only at debug level and are reported to the caller as the
                // same failure text used for an unsuccessful copy.
                Logger.Debug(e);

                obj?.Execute(false, "Database could not be written to server!");
            }
        }

        /// <summary>
        /// A test login is required only when the starter context reports an auth change and the
        /// provider is not exactly "Windows User" (ordinal, case-sensitive). A null provider also
        /// triggers a test login, with isSso false.
        /// </summary>
        private void StartSaveDb(GTPreShutdownMessage obj)
        {
            var authProvider = GetSystemEnv<IGTStandardSystemEnvs>(1)?.AuthProvider;

            if (GTContextProvider.LazyLoadContext.StarterContext.Value.AuthChanged &&
                !string.Equals(authProvider, "Windows User"))
            {
                // SSO is detected by a case-sensitive "SSO" substring in the provider name.
                PerformTestLogin(obj, authProvider?.Contains("SSO") ?? false);
            }
            else
            {
                DoSaveDb(obj);
            }
        }
    }
}
