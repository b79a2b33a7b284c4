/*
 * Runs the startup, restart and shutdown of a WPF desktop app. OnStartup sets up logging, writes a
 * log banner and chooses GUI or headless mode from command-line keys. It then resolves lazily
 * loaded contexts and exits early if another instance answers the starter client. A
 * window-rendered message later runs AfterGuiLoaded, which does the admin, sync, permission and
 * restart-to-local checks and starts the lifecycle manager; StartChecks runs once project
 * validation finishes. Restart and self-removal write temporary batch files that wait, force-kill
 * matching processes and then relaunch the app or delete the local copy. PrepareContext must run
 * before any context property is read, and CheckIsAdmin sets _syncServer for the later checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.ViewModel.StatusBar;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.Util;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using Shared.DB.DTO;
using Microsoft.Win32;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.Wrappers;
using Shared;
using Shared.AppStatus;
using Shared.Const;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using Config = NLog.Config.LoggingConfiguration;
using GTProcessWatcherJobBuilder = GARDENOR.Shared.ProcessWatcher.GTProcessWatcherJobBuilder;
using GTQuartzScheduler = GARDENOR.Shared.Quartz.GTQuartzScheduler;

namespace GARDENOR
{
    public partial class App
    {
        /// <summary>
        /// Banner line format: {0} is a text line that begins with "* ", {1} is filler spaces that
        /// bring it to 66 characters, and " *" closes it, so every line is 68 characters wide, like
        /// the "*{0}*" lines built from 66 characters.
        /// </summary>
        private const string HeaderFormat = "{0}{1} *";
        /// <summary>
        /// Translation key for the countdown text; the remaining seconds are put into its
        /// placeholder with string.Format.
        /// </summary>
        private const string DialogRestartIn = "Dialog_RestartingIn";
        /// <summary>
        /// Executable file name that CheckDestroyLocalEnvironment looks for in the synced local
        /// copy before it offers deletion.
        /// </summary>
        private const string GardenorExe = "GARDENOR.exe";
        /// <summary>
        /// typeof(App).ToString() gives the full type name "GARDENOR.App", so this logger matches
        /// the "GARDENOR.*" rule that Prepare adds and writes to the program log, not the sync log.
        /// </summary>
        private readonly Logger _logger = LogManager.GetLogger(typeof(App).ToString());

        #region DBServersCheck

        /// <summary>
        /// The Lazy fields stay null until PrepareContext assigns them; reading any of the
        /// properties below before that throws NullReferenceException.
        /// </summary>
        private Lazy<GTGlobals> _globalsLazy;
        private Lazy<GTStarterContext> _starterContextLazy;
        private Lazy<GTValidationContext> _validationContextLazy;
        private Lazy<GTSyncContext> _syncContextLazy;
        private Lazy<GTUserContext> _userContextLazy;
        private Lazy<GTUserDatabaseContext> _userDbContextLazy;
        private Lazy<GTSutDatabaseContext> _sutDbContextLazy;
        /// <summary>
        /// Set by CheckIsAdmin to the first sync server, or to the server with IntId 1 for admin
        /// starts; stays null when the server list is empty.
        /// </summary>
        private GTSyncServerDto _syncServer;
        private GTProjectLifeCycleManager _lifeCycle;
        /// <summary>
        /// Bare file name without a folder, set by Prepare; PrintLogHeader resolves it against the
        /// current working directory.
        /// </summary>
        private string _logfileName;
        
        private GTGlobals Globals => _globalsLazy.Value;
        /// <summary>
        /// Not lazy: taken straight from the provider, so OnStartup and Prepare can use it before
        /// PrepareContext runs.
        /// </summary>
        private GTAppContext GardenorAppContext => GTContextProvider.AppContext;
        private GTStarterContext StarterContext => _starterContextLazy.Value;
        private GTValidationContext ValidationContext => _validationContextLazy.Value;
        private GTSyncContext SyncContext => _syncContextLazy.Value;
        private GTUserContext UserContext => _userContextLazy.Value;
        private GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;
        private GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        #endregion
        
        /// <summary>
        /// Because this override is async void, WPF's startup goes on once the first await yields;
        /// the code after the await runs later on the dispatcher, and an exception there goes to
        /// the unhandled-exception path, not to a caller.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            // Must run before Prepare, which reads AppStatus (Admin, Debug) to choose log file
            // names and log levels.
            GardenorAppContext.Init();
            
            // Prepare comes first because the banner goes through the targets and rules that
            // Prepare installs.
            Prepare();
            PrintLogHeader();
            
            // Turns on the WPF compatibility switch named here, which lets star-sized Grid rows
            // and columns take more than the available space.
            AppContext.SetSwitch("Switch.System.Windows.Controls.Grid.StarDefinitionsCanExceedAvailableSpace", true);
            // Unhandled exceptions are logged, sent to telemetry and written to the error log with
            // exit code -100, which ends the process.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            GTDispatcherHelper.Initialize();
            Environment.GetCommandLineArgs();
            // trigger instantiation of viewmodel locator, the views bind to it
            Resources["Locator"] = new GTViewModelLocator();
            
            // Starts App in command mode
            var noGui = false;
            // The GUI starts unless "p" is present, or both "gardenor:p" and "gardenor:worker" are
            // present, or "gardenor:noGui" is present. Example: "gardenor:p" alone starts the GUI;
            // "gardenor:p" together with "gardenor:worker" runs headless.
            if (!GardenorAppContext.CmdArgs.ContainsKey("p") &&
                !(GardenorAppContext.CmdArgs.ContainsKey("gardenor:p") &&
                  GardenorAppContext.CmdArgs.ContainsKey("gardenor:worker")) &&
                !GardenorAppContext.CmdArgs.ContainsKey("gardenor:noGui"))
            {
                _logger.Info("Starting UI");
                // StartGuiAsync only queues the window's Show onto the dispatcher from a pool
                // thread, so it returns at once and the next log line marks the queueing, not a
                // visible window.
                StartGuiAsync();
                _logger.Info("UI started");
            }
            else
            {
                _logger.Info("Starting without UI");
                // wait for messages
                noGui = true;
            }

            // Must come before Configure and before any context property is read, since it fills
            // the Lazy fields.
            PrepareContext();
            await StarterContext.Configure();
            
            Globals.Init();
            // Not awaited; the start continues while the telemetry send runs.
            Globals.TelemetryProxy.SendUserAsync();
            SutDbContext.Init();
            
            // When an already running instance answers the probe, ApplicationFound hands the
            // request over and ends this process through Environment.Exit on each of its paths.
            if (Globals.StarterAppClient != null && Globals.StarterAppClient.InvokeAreYouThere())
            {
                ApplicationFound();
                Environment.Exit(0);
                return;
            }
            
            try
            {
                // Looks for a value name that contains the fixed token under a current-user
                // registry key; a missing key yields an empty array. Any exception is swallowed so
                // that startup goes on without the Borrow status.
                if (Array.Exists(GTRegistryReaderUtil.ReadCurrentUser(@"Software\FLEXlm License Manager\Borrow\")?.GetValueNames() ?? Array.Empty<string>(),
                        static x => x.Contains("d8801022")))
                {
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.Borrow));
                }
            }
            catch
            {
                // ignored
            }
            
            _logger.Info("Setting language to language {0}", GTLangUtil.GetCurrentCultureName());
            GTLangUtil.SetDefaultLanguage();
            _logger.Info("Setting theme to {0}", GTAbstractGlobals.ThemeManager.GetCurrentTheme());
            GTAbstractGlobals.ThemeManager.SetDefaultTheme();

            // A working directory path that contains "installdepot" shows a message and exits with
            // code -1.
            if (Environment.CurrentDirectory.Contains("installdepot"))
            {
                ShowStartedFromInstalldepot();
            }
            // Fire-and-forget on the thread pool; its result and exceptions are not observed here.
            Task.Factory.StartNew(static() => GTAppUtil.CheckNewUserOrEnvImages(""));

            // Registered before base.OnStartup so that the window-rendered message, sent by the
            // GUI or by the headless branch below, reaches AfterGuiLoaded.
            GTMessenger.Register<GTWindowRenderedMessage>(this, AfterGuiLoaded);
            // Routed to the message overload of Restart, which takes its two flags from the
            // message.
            GTMessenger.Register<GTDoRestartMessage>(this, Restart);

            // Runs before base.OnStartup, so Init and all later work see the adjusted working
            // directory.
            CheckWorkingDir();

            _logger.Info("Searching for applications");
            base.OnStartup(e);
            if (noGui)
            {
                // As on the GUI path: Init (raised by base.OnStartup) has registered the receivers
                // and set the run states; AfterGuiLoaded starts the one validation. Sent through the
                // dispatcher, as the window's message is, so that the licence manager queued by
                // StarterContext.Configure exists before the definitions are read.
                GTDispatcherHelper.CheckBeginInvokeOnUI(static () => GTMessenger.Send<GTWindowRenderedMessage>());
            }
        }

        /// <summary>
        /// Writes force-kill lines into the restart batch file; "&gt; nul" discards taskkill's
        /// output so the hidden batch runs without messages.
        /// </summary>
        private void AddKillTask(TextWriter textWriter)
        {
            // Only GARDENOR.exe processes whose command line contains this installation's
            // executable path are targeted. If none match, the fallback kills every GARDENOR.exe
            // by image name.
            IEnumerable<string> processIds = GetPidForCurrentExecutable().ToList();
            if (!processIds.Any())
            {
                textWriter.WriteLine("taskkill /F /IM GARDENOR.exe  > nul");
            }
            else
            {
                foreach (string processId in processIds)
                {
                    textWriter.WriteLine($"taskkill /pid {processId}  /F > nul");
                }
            }
        }

        /// <summary>
        /// Exit is passed as a callback inside the pre-shutdown message rather than called here, so
        /// the admin process ends only when a receiver of that message invokes it.
        /// </summary>
        private void AdminCloseApplication(object recipient, GTShutdownMessage obj)
        {
            GTMessenger.Send(new GTPreShutdownMessage(
                () =>
                {
                    Environment.Exit(0);
                }));
        }

        /// <summary>
        /// The order matters: CheckIsAdmin sets _syncServer and the Admin status, which
        /// CheckSynchronization, CheckIsAllowedToStart and CheckRestartLocal then read;
        /// SetEnvironmentVariables runs after the sync check so the directories follow the statuses
        /// current at that point.
        /// </summary>
        private void AfterGuiLoaded(object recipient, GTWindowRenderedMessage oj)
        {
            CheckIsAdmin();
            // True only when synchronization was started and not paused; the lifecycle manager
            // receives it together with restartLocal.
            var synced = CheckSynchronization();
            SetEnvironmentVariables();
            CheckIsAllowedToStart();
            var restartLocal = CheckRestartLocal();
            if (restartLocal)
            {
                // Starts a thread that waits for a sync run and then relaunches from the synced
                // local copy.
                StartSwitchToLocalThread();
            }

            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Init));
            _lifeCycle = GTContextProvider.LifecycleManager;
            _lifeCycle.Init(restartLocal, synced);
            // Registered only after the lifecycle manager has been initialised; StartChecks
            // unregisters itself, so the follow-up checks run once per process.
            GTMessenger.Register<GTProjectValidationFinished>(this, StartChecks);
        }

        private void ApplicationFound()
        {
            _logger.Info("Application already started");
            // && binds tighter than ||, so gardenor:p alone forwards the project even for a worker
            // or admin instance; p is forwarded only when the instance is neither.
            if (!GardenorAppContext.AppStatus.Contains(GTAppStates.Worker) &&
                !GardenorAppContext.AppStatus.Contains(GTAppStates.Admin) &&
                GardenorAppContext.CmdArgs.ContainsKey("p") || GardenorAppContext.CmdArgs.ContainsKey("gardenor:p"))
            {
                // "p" wins over "gardenor:p". Example: "p" empty and "gardenor:p" set to X
                // forwards X.
                string startProject = GardenorAppContext.CmdArgs.GetCmdArg("p").IsEmpty()
                    ? GardenorAppContext.CmdArgs.GetCmdArg("gardenor:p")
                    : GardenorAppContext.CmdArgs.GetCmdArg("p");
                string filteredArgs;
                try
                {
                    // If filtering fails, the project is forwarded with no extra arguments rather
                    // than stopping the hand-over.
                    filteredArgs = GardenorAppContext.CmdArgs.FilteredArgsAsString(":");
                }
                catch
                {
                    filteredArgs = string.Empty;
                }

                // With no starter client nothing is forwarded, but the process still sleeps 250 ms
                // and exits.
                Globals.StarterAppClient?.InvokeStartProject(startProject, filteredArgs);
                Thread.Sleep(250);
                Environment.Exit(0);
                return;
            }

            // Neither project key is forwarded on this path, so the running instance is brought to
            // the front and this one exits.
            SearchWindowAndCloseCurrent();
        }

        private void CheckAdminWritePermissions()
        {
            // Runs on a pool thread after a 500 ms pause; a missing write access only raises an
            // informational dialog through the messenger and never stops the app.
            Task.Run(() =>
            {
                Thread.Sleep(500);
                if (GardenorAppContext.AppStatus.Contains(GTAppStates.SyncMode))
                {
                    // A null _syncServer makes the first test false, so no dialog appears when no
                    // sync server was chosen.
                    if (_syncServer?.Active == GTYesNo.Yes &&
                        !GTFileUtil.HasWriteAccessToFolder(GTAppUtil.GetDatabaseFolder(_syncServer.TxtPath, true)))
                    {
                        GTMessenger.Send(new GTAskUserMessage("Dialog_No_Write_Access",
                            "Dialog_No_Write_Access_Info",
                            MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
                    }
                }
            });
        }

        /// <summary>
        /// Points the startup entry at the synced local copy's executable when SyncActive is Yes,
        /// otherwise at the current executable, and turns it on or off from the Autostart setting.
        /// Any failure is logged only at Debug level and startup goes on.
        /// </summary>
        private void CheckAutoStart()
        {
            try
            {
                var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
                GTShortcutUtil.SetStartup(
                    GTAppUtil.AppName,
                    ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SyncActive == GTYesNo.Yes
                        ? GTAppUtil.GetExecutable(GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(),
                            GTAppUtil.GetAppSystem()))
                        : GTAppUtil.GetExecutable(),
                    ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().Autostart);


                // The link in the Startup folder follows the Autostart setting as the entry above
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                // An empty display name falls back to the app name; the same name plus ".lnk" is
                // used when the link is removed.
                var linkDisplayName = sysEnv.DesktopLinkDisplayName.IsEmpty()
                    ? GTAppUtil.AppName
                    : ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkDisplayName;

                if (sysEnv.Autostart == GTYesNo.Yes)
                    GTShortcutUtil.CreateShortcut(false, folderPath, linkDisplayName, "", GTAppUtil.GetRootDir(),
                        sysEnv.DesktopLinkExecutionPath, arguments: sysEnv.DesktopLinkArguments);
                else
                    GTFileUtil.Delete(GTFileUtil.PathCombine(folderPath, linkDisplayName + ".lnk"), silent: true);
            }
            catch (Exception e)
            {
                _logger.Debug(e);
            }
        }

        /// <summary>
        ///     Deletes the local copy if conditions are met
        /// </summary>
        private void CheckDestroyLocalEnvironment()
        {
            // Fetched once for the path checks; the delete prompt itself only appears in sync
            // mode.
            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            if (GardenorAppContext.AppStatus.Contains(GTAppStates.SyncMode))
            {
                // The delete prompt is shown only in sync mode, with DeleteFromClient set to 1,
                // and only if the local copy actually contains software\GARDENOR.exe.
                if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DeleteFromClient == 1 &&
                    File.Exists(GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(),
                        GTAppUtil.GetAppSystem(), "software", GardenorExe)))
                {
                    // The callback runs when the user answers; any answer other than Affirmative
                    // leaves the local copy untouched.
                    GTMessenger.Send(new GTAskUserMessage("Global_Warning_Title",
                    "Client_Settings_User_Warning_Delete_Client",
                    MessageDialogStyle.AffirmativeAndNegative, ret =>
                    {
                        if (ret != MessageDialogResult.Affirmative)
                        {
                            return;
                        }
                        
                        try
                        {
                            // First(x => x.IsMain) throws when no server is marked main; the catch
                            // below swallows that, and the local copy is still removed.
                            string serverLogFolder = GTFileUtil.PathCombine(SyncContext.GetSyncServer
                                .First(x => x.IsMain).TxtPath,
                                GTAppUtil.GetAppSystem(),
                                "serveronly",
                                "_SyncResults");
                            string deletedFolder = GTFileUtil.PathCombine(serverLogFolder, "_Deleted");
                            // Moves this machine's sync result log into _Deleted, or creates an
                            // empty file of the same name there when no log exists.
                            Directory.CreateDirectory(deletedFolder);
                            var fileName = Environment.MachineName + ".log";
                            var serverFilePath = GTFileUtil.PathCombine(serverLogFolder, fileName);
                            var deleteFilePath = GTFileUtil.PathCombine(deletedFolder, fileName);
                            if (File.Exists(serverFilePath))
                            {
                                File.Move(serverFilePath, deleteFilePath);
                            }
                            else
                            {
                                File.Create(deleteFilePath);
                            }
                        }
                        catch
                        {
                            // ignored
                        }

                        _logger.Info("Destroying myself");
                        // Removal runs on its own thread because SelfDestruction writes and starts
                        // a batch file and then ends the process.
                        new Thread(SelfDestruction).Start();
                    })
                    );
                }
            }
        }

        /// <summary>
        ///     Checks the is admin.
        /// </summary>
        private void CheckIsAdmin()
        {
            try
            {
                // Indexing an empty server list throws, which the catch turns into the
                // SyncDisabled status with _syncServer left null.
                _syncServer = SyncContext.GetSyncServer[0];
                if (GardenorAppContext.CmdArgs.ContainsKey("gardenor:admin"))
                {
                    // If no server has IntId 1, First throws after _syncServer was already set to
                    // the first server, so the Admin status is not added and SyncDisabled is
                    // added.
                    _syncServer = SyncContext.GetSyncServer.First(x => x.IntId == 1);
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.Admin));
                    return;
                }

                // Non-admin starts copy .gitignoreUser over .gitignore (overwrite enabled) in the
                // environment root.
                if (File.Exists(Path.Combine(GTAppUtil.GetRootDir(), ".gitignoreUser")))
                {
                    File.Copy(Path.Combine(GTAppUtil.GetRootDir(), ".gitignoreUser"),
                        Path.Combine(GTAppUtil.GetRootDir(), ".gitignore"), true);
                }
            }
            catch
            {
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.SyncDisabled));
            }
        }

        private void CheckIsAllowedToStart()
        {
            // Applies only to admin instances not running in Local mode; each failing test shows
            // the access-denied box and exits with code 0.
            if (GardenorAppContext.AppStatus.Contains(GTAppStates.Admin) && !GardenorAppContext.AppStatus.Contains(GTAppStates.Local))
            {
                if (GardenorAppContext.AppStatus.Contains(GTAppStates.Network) &&
                    !UserContext.UserRights.CanEnterProjectConfigurator)
                {
                    ShowAccessDenied();
                }

                // Admin on a sync server whose path GTRunModeHelper does not report as local needs
                // the project configurator right.
                if (_syncServer != null &&
                    !GTRunModeHelper.CheckIsLocal(_syncServer.TxtPath) &&
                    !UserContext.UserRights.CanEnterProjectConfigurator)

                {
                    ShowAccessDenied();
                }
            }
        }

        /// <summary>
        /// Decides whether this instance should relaunch from the synced local copy. It returns
        /// false for the "gardenor:inneose509" value "true", for users allowed to work on the
        /// server, for admin instances and when sync is not enabled.
        /// </summary>
        private bool CheckRestartLocal()
        {
            // The argument must equal "true" exactly; any other value does not skip the check.
            if (GardenorAppContext.CmdArgs.GetCmdArg("gardenor:inneose509") == "true" || UserContext.UserRights.CanWorkOnServer)
            {
                return false;
            }

            if (GardenorAppContext.AppStatus.Contains(GTAppStates.Admin) ||
                !GardenorAppContext.AppStatus.Contains(GTAppStates.SyncEnabled))
            {
                return false;
            }

            // The parent of the executable's directory is the environment root; for example
            // C:\envs\prod\software\GARDENOR.exe gives C:\envs\prod.
            var appParentDir = Path.GetDirectoryName(
                Path.GetDirectoryName(new Uri(Process.GetCurrentProcess().MainModule?.FileName ?? string.Empty)
                    .LocalPath));
            // Only an executable on a network drive, or a Git sync server, can lead to a switch.
            // Example: N:\envs\prod\software\GARDENOR.exe on network drive N: continues to the
            // destination test below.
            if (GTDriveUtil.GetPathDriveType(appParentDir) != DriveType.Network &&
                SyncContext.GetSyncServer[0].SyncType != GTSyncType.Git)
            {
                return false;
            }

            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            // True when the environment root is not under SyncDestination; a null appParentDir
            // makes the comparison null, and "!= true" then returns true.
            return appParentDir?.StartsWith(sysEnv.SyncDestination.ResolveSetting(),
                StringComparison.OrdinalIgnoreCase) != true;
        }

        /// <summary>
        /// Returns false for network mode, disabled sync or admin. Otherwise it starts
        /// synchronization and returns whether it is unpaused; this value reaches the lifecycle
        /// manager as "synced".
        /// </summary>
        private bool CheckSynchronization()
        {
            var syncServers = SyncContext.GetSyncServer;
            if (UserContext.UserRights.CanWorkOnServer)
            {
                // Same environment-root computation as in CheckRestartLocal: the parent of the
                // executable's folder.
                if (GTDriveUtil.GetPathDriveType(
                        Path.GetDirectoryName(
                            Path.GetDirectoryName(new Uri(
                                    Process.GetCurrentProcess().MainModule?.FileName ?? string.Empty)
                                .LocalPath))) == DriveType.Network)
                {
                    _logger.Info("User is allowed to work on server");
                    _logger.Info("Switch to Network");
                    // Network mode returns before the run-mode check, so none of the sync steps
                    // below run for this user.
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.Network));
                    return false;
                }
            }

            var syncServerPath = _syncServer == null ? "" : _syncServer.TxtPath;
            var syncServerActive = _syncServer?.Active ?? GTYesNo.No;
            // With no sync server the run mode is checked against an empty path and GTYesNo.No.
            GTRunModeHelper.CheckRunMode(syncServerPath, syncServerActive);

            if (!GardenorAppContext.AppStatus.Contains(GTAppStates.SyncEnabled))
            {
                _logger.Info("Synchronization is disabled");
                return false;
            }

            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();

            // The null-conditional test also covers a null _syncServer, and short-circuiting means
            // TxtPath is read only when the server exists.
            if (_syncServer?.Active != GTYesNo.Yes || _syncServer.TxtPath.IsEmpty() ||
                sysEnv.SyncDestination.ResolveSetting().IsEmpty())
            {
                _logger.Info("Synchronization is disabled");
                return false;
            }

            // A GARDENOR_Update.exe still present in software means the last non-Git update could
            // not replace the executable. The user is warned and the leftover file is removed.
            if (syncServers[0].SyncType != GTSyncType.Git && File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetRootDir(),
                    "software", "GARDENOR_Update.exe")))
            {
                // Error aufm Local if GARDENOR_Update.exe nicht deleted werden kann

                GTMessenger.Send(new GTAddAppStatus(GTAppStates.UpdateFailed));
                // MessageBox.Show is modal and blocks this thread until it is dismissed; the
                // leftover file is deleted after that.
                MessageBox.Show(
                    "GARDENOR.exe is currently in use by other user. \nPlease end all GARDENOR.exe process or restart computer to continue update.\nYou can still work with the old version.",
                    "Update failed.",
                    MessageBoxButton.OK);
                File.Delete(GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), "software", "GARDENOR_Update.exe"));
            }

            // Three independent reasons can pause sync, and each one adds UnderConstruction; they
            // are checked only for users with the CanPauseSync right.
            var startSync = true;
            if (UserContext.UserRights.CanPauseSync)
            {
                if (!GardenorAppContext.CmdArgs.GetCmdArg("gardenor:noSync").IsEmpty())
                {
                    _logger.Info("Synchronization is paused by command args");
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.UnderConstruction));
                    startSync = false;
                }
                if (UserDbContext.Db.ContainsSynFlag())
                {
                    _logger.Info("Synchronization is paused from last session");
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.UnderConstruction));
                    startSync = false;
                }
            
            
                if (GTAbstractGlobals.IsHotlineMode)
                {
                    _logger.Info("Synchronization is paused during hotline mode");
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.UnderConstruction));
                    startSync = false;
                }
            }
            
            // prepare clientinfo
            var clientInfo = Ioc.Default.GetService<GTSyncInfo>();
            var eoInfo = Ioc.Default.GetService<GTAbstractClientStatusBarViewModel>();
            
            // Both Server and Local end in the app system folder. Example: server path \\srv\gt
            // and system prod give \\srv\gt\prod.
            var syncInfo = new GTSyncServerInfo
            {
                Server = GTFileUtil.PathCombine(_syncServer.TxtPath, GTAppUtil.GetAppSystem()),
                Local = GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem()),
                Interval = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SyncInterval
                    .ToString(),
                SyncType = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SyncCronType,
                SyncMethod = GTEnumHelperUtil.GetDisplayNameAttribute(_syncServer.SyncType)
            };

            GTMessenger.Send(syncInfo);

            // Exits with -2 only for non-Git sync when both the server path and the local
            // destination are missing; one existing folder is enough to continue.
            if (_syncServer.SyncType != GTSyncType.Git &&
                !GTFileUtil.DirectoryExists(_syncServer.TxtPath) &&
                !GTFileUtil.DirectoryExists(sysEnv.SyncDestination.ResolveSetting()))
            {
                _logger.Error("Synchronization has errors");
                _logger.Error("Server path {0} does not exits and local path {1} does not exits",
                    _syncServer.TxtPath,
                    sysEnv.SyncDestination.ResolveSetting());
                MessageBox.Show("Error Synchronization Settings",
                    "Server path " + _syncServer.TxtPath + " does not exits.\nPlease contact your administrator");

                Environment.Exit(-2);
            }

            _logger.Info("Synchronization enabled.");
            _logger.Info("Source {0}{1} {2}", new string(' ', 5), '-', _syncServer.TxtPath);
            _logger.Info("Type {0}{1} {2}", new string(' ', 5), '-',
                _syncServer.SyncType == GTSyncType.FileListGenerator ? "Service" : "Filesystem");
            var sysEnv2 = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            _logger.Info("Destination {0}{1} {2}", new string(' ', 5), '-', sysEnv2.SyncDestination.ResolveSetting());

            var destination = GTFileUtil.PathCombine(sysEnv2.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem());
            // The app system folder under the destination must be writable, otherwise the process
            // exits with -3.
            if (!GTFileUtil.HasWriteAccessToFolder(destination))
            {
                MessageBox.Show("You have no access to folder " + destination + " or folder can not be created.",
                    "No Access to folder", MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-3);
            }

            
            // Admin instances report sync details and checked access but never start
            // synchronization here.
            if (GardenorAppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                return false;
            }
            
            // Synchronization starts even when it is paused; only the returned flag carries the
            // pause to the lifecycle manager.
            SyncContext.StartSynchronization();
            return startSync;
        }

        /// <summary>
        ///     Makes sure that the process working directory is not below a gardenor environment.
        ///     So that no git repo is found in any environment.
        /// </summary>
        private void CheckWorkingDir()
        {
            try
            {
                // "gardenor:workingDir" is applied first, but the rules below can still override
                // it.
                if (GardenorAppContext.CmdArgs.ContainsKey("gardenor:workingDir"))
                {
                    _logger.Info("Changing working dir -workingDir={0}",
                        GardenorAppContext.CmdArgs.GetCmdArg("gardenor:workingDir"));
                    Environment.CurrentDirectory = GardenorAppContext.CmdArgs.GetCmdArg("gardenor:workingDir");
                }

                // The root test is skipped when the "gardenor:inneose509" key is present, whatever
                // its value.
                if (Environment.CurrentDirectory.StartsWith(GTAppUtil.GetRootDir(), StringComparison.OrdinalIgnoreCase)
                    && !GardenorAppContext.CmdArgs.ContainsKey("gardenor:inneose509"))
                {
                    _logger.Info("Working Dir below GARDENOR environment not allowed.");
                    _logger.Info("Changing working dir {0}", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

                    Environment.CurrentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                }

                // The parent of the system folder, for example C:\Windows for C:\Windows\System32;
                // any working directory containing it, such as C:\Windows\Temp, is moved to the
                // user home.
                var parent = GTPathUtil.GetParentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.System));
                if (parent != null)
                {
                    if (Environment.CurrentDirectory.Contains("system32") ||
                        Environment.CurrentDirectory.Contains("System32") ||
                        Environment.CurrentDirectory.Contains(
                            parent))
                    {
                        _logger.Info("Changing working dir {0}", user_home());
                        Environment.CurrentDirectory = user_home();
                    }
                }

                // Local function, so the user home is resolved only when a move is needed.
                static string user_home() => GTAppUtil.GetUserHome();
            }
            catch
            {
                _logger.Warn("Error while changing working directory. Using User Home {0}", Environment.SpecialFolder.UserProfile);
                // Any failure falls back to the user profile folder, not to GTAppUtil's user home.
                Environment.CurrentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }
        }

        private void ConfigureAdmin()
        {
            // Admin instances close through AdminCloseApplication, which waits for the
            // pre-shutdown callback rather than exiting at once.
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Admin));
            GTMessenger.Register<GTShutdownMessage>(this, AdminCloseApplication);
        }

        /// <summary>
        /// Called from Init. It starts services, registers the restart handler, sets language and
        /// theme, and chooses the admin or starter role. It then schedules the process watcher and
        /// finally adds the Gui or NoGui status.
        /// </summary>
        private void ConfigureApplication()
        {
            Globals.StartService();

            if (GardenorAppContext.CmdArgs.GetCmdArg("gardenor:minimized") == "true")
            {
                _logger.Info("Start minimized");
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.StartMinimized));
            }

            // GTRestartMessage starts the updater-based restart, unlike GTDoRestartMessage, which
            // goes to the batch-file restart.
            GTMessenger.Register<GTRestartMessage>(this, RestartApplication);


            _logger.Info("Setting language to {0}", GTLangUtil.GetCurrentCultureName());
            GTLangUtil.SetDefaultLanguage();
            _logger.Info("Setting theme to {0}", GTAbstractGlobals.ThemeManager.GetCurrentTheme());
            GTAbstractGlobals.ThemeManager.SetDefaultTheme();
            
            if (GardenorAppContext.CmdArgs.ContainsKey("gardenor:admin"))
            {
                _logger.Info("Start as admin");
                ConfigureAdmin();
            }
            else
            {
                _logger.Info("Start as client");
                ConfigureStarter();
            }

            _logger.Info("Start Process Watcher");

            var processBuilder = new GTProcessWatcherJobBuilder();
            // Wait blocks the calling thread until the watcher job is scheduled; a failure
            // surfaces as an AggregateException.
            GTQuartzScheduler.GetInstance()
                .StartJobAsync(processBuilder.Job, processBuilder.Trigger, true)
                .Wait();

            // NoGui needs a project key plus "gardenor:worker" or "gardenor:noGui". Example: p
            // with gardenor:worker gives NoGui; gardenor:noGui without p or gardenor:p gives Gui.
            GTMessenger.Send((GardenorAppContext.CmdArgs.ContainsKey("p") ||
                              GardenorAppContext.CmdArgs.ContainsKey("gardenor:p")) &&
                             (GardenorAppContext.CmdArgs.ContainsKey("gardenor:worker") ||
                              GardenorAppContext.CmdArgs.ContainsKey("gardenor:noGui"))
                ? new GTAddAppStatus(GTAppStates.NoGui)
                : new GTAddAppStatus(GTAppStates.Gui));
        }

        private void ConfigureStarter()
        {
            // Starter instances exit right after sending the pre-shutdown message, with no
            // callback to wait for.
            GTMessenger.Register<GTShutdownMessage>(this, StarterCloseApplication);

            if (GardenorAppContext.CmdArgs.ContainsKey("gardenor:worker"))
            {
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.Worker));
            }

            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Starter));

            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Starter));
            _logger.Info("Checking Application already started");
        }

        /// <summary>
        /// Looks up processes by name without the extension; the count includes this process, so a
        /// value above 1 means another one is running.
        /// </summary>
        private static int CountGardenorProcesses()
        {
            return Process.GetProcessesByName("GARDENOR").Length;
        }

        /// <summary>
        /// Builds one log pipeline: a file target that archives the previous file at startup and
        /// keeps two archives. A retry wrapper tries each failed write 5 times at 100 ms intervals,
        /// and an async wrapper keeps logging calls from waiting on the disk.
        /// </summary>
        private AsyncTargetWrapper CreateAsyncLogger(string file, string name)
        {
            var logFile = new FileTarget(name + "FileLogger")
            {
                FileName = file,
                Layout = new SimpleLayout("${date:format=yyyy-MM-dd HH\\:mm\\:ss.fff} ${level} ${message}"),
                MaxArchiveFiles = 2,
                ArchiveOldFileOnStartup = true,
                BufferSize = 65536,
                DeleteOldFileOnStartup = true,
                ArchiveNumbering = ArchiveNumberingMode.Rolling,
                AutoFlush = true
            };
            var retryTarget = new RetryingTargetWrapper(name + "Retry", logFile, 5, 100);
            var asyncWrapper = new AsyncTargetWrapper(name + "AsyncWrapper", retryTarget);
            return asyncWrapper;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _logger.Error(e.ExceptionObject);
            var realException = e.ExceptionObject as Exception;
            // When the thrown object is not an Exception, the telemetry entry gets "Unknown" as
            // type and source.
            Globals.TelemetryProxy.SendErrorLog(new GARDENORTelemetry.Entities.GTTelemetryError(e.ExceptionObject.ToString(), realException?.GetType().ToString() ?? "Unknown", realException?.Source ?? "Unknown"));

            PrintExceptionToFile((Exception)e.ExceptionObject, -100);
        }

        /// <summary>
        /// Uses the server marked main, or else the one with IntId 1; outside sync mode, or when no
        /// server matches and First throws, it falls back to the local root directory.
        /// </summary>
        private string DecideMainServerRootDir()
        {
            try
            {
                return GardenorAppContext.AppStatus.Contains(GTAppStates.SyncMode)
                    ? GTFileUtil.PathCombine(SyncContext.GetSyncServer.First(x => x.IsMain || x.IntId == 1).TxtPath,
                        GTAppUtil.GetAppSystem())
                    : GTAppUtil.GetRootDir();
            }
            catch (Exception e)
            {
                _logger.Debug(e);
                return GTAppUtil.GetRootDir();
            }
        }

        /// <summary>
        /// Example: SyncEnabled with destination C:\gt and system prod gives C:\gt\prod; sync
        /// disabled or an empty destination gives the root directory.
        /// </summary>
        private string DecideRootDir(string syncDestination)
        {
            return !GardenorAppContext.AppStatus.Contains(GTAppStates.SyncEnabled) || syncDestination.IsEmpty()
                ? GTAppUtil.GetRootDir()
                : GTFileUtil.PathCombine(syncDestination, GTAppUtil.GetAppSystem());
        }

        /// <summary>
        /// Same as DecideMainServerRootDir but always takes the first server in the list.
        /// </summary>
        private string DecideServerRootDir()
        {
            try
            {
                return GardenorAppContext.AppStatus.Contains(GTAppStates.SyncMode)
                    ? GTFileUtil.PathCombine(SyncContext.GetSyncServer[0].TxtPath, GTAppUtil.GetAppSystem())
                    : GTAppUtil.GetRootDir();
            }
            catch (Exception e)
            {
                _logger.Debug(e);
                return GTAppUtil.GetRootDir();
            }
        }

        private void DoRestartToLocal()
        {
            GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.RestartLocal,
                GTLangUtil.GetTranslation("Dialog_SwitchToLocal")));
            // Counts down from 5 with progress 1.0, 0.8, 0.6, 0.4, 0.2 and one second per step,
            // then shows 0 before the restart.
            for (int i = 5; i > 0; i--)
            {
                double progress = 0.2 * i;
                GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.RestartLocal,
                    string.Format(GTLangUtil.GetTranslation(DialogRestartIn), i), progress));
                Thread.Sleep(1000);
            }

            GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.RestartLocal,
                string.Format(GTLangUtil.GetTranslation(DialogRestartIn), 0), 0));
            // Passing false makes the batch file change to the process's working directory; which
            // executable it calls still follows SyncActive.
            Restart(false);
        }

        /// <summary>
        /// Reads line by line with FileShare.ReadWrite, so a log file another process still writes
        /// to can be read. An IOException, including a missing file, returns false; other
        /// exceptions propagate.
        /// </summary>
        private static bool FileContainsString(string filePath, string searchString)
        {
            try
            {
                using (FileStream fileStream = new FileStream(
                           filePath,
                           FileMode.Open,
                           FileAccess.Read,
                           FileShare.ReadWrite
                       ))
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Contains(searchString))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (IOException e)
            {
                Console.WriteLine("An error occurred while reading the file: " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Enumerates all processes through WMI and keeps the IDs of those named exactly
        /// "GARDENOR.exe" whose command line contains this installation's executable path.
        /// </summary>
        private List<string> GetPidForCurrentExecutable()
        {
            List<string> pIds = new List<string>();
            var dir = new ManagementClass("Win32_Process");
            var moc = dir.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                try
                {
                    // The WMI Name property compares case-sensitively with Equals, so a process
                    // listed as "gardenor.exe" is skipped.
                    if (!mo["Name"].Equals("GARDENOR.exe"))
                    {
                        continue;
                    }

                    var pId = mo["ProcessId"].ToString();

                    // A process whose CommandLine is null throws on ToString; the catch below
                    // skips it, as it does any other per-process failure.
                    var path = mo["CommandLine"].ToString()?.Trim('"') ?? string.Empty;
                    if (!path.Contains(GTAppUtil.GetExecutable()))
                    {
                        continue;
                    }

                    pIds.Add(pId);
                }
                catch
                {
                    // ignored
                }
            }

            return pIds;
        }

        /// <summary>
        ///     Event handler for application startup.
        /// </summary>
        /// <param name="sender">Who sent the event.</param>
        /// <param name="e">The StartupEventArgs.</param>
        private void Init(object sender, StartupEventArgs e)
        {
            // Raised through base.OnStartup. SetEnvironmentVariables runs here and again in
            // AfterGuiLoaded, where the sync checks have run and the variables are rewritten from
            // the then-current statuses.
            ConfigureApplication();
            CheckAutoStart();
            _logger.Info("Starting Application");

            SetEnvironmentVariables();
        }

        /// <summary>
        ///     Prepares the application. No context is loaded yet.
        /// </summary>
        private void Prepare()
        {
            try
            {
                // Subscribed before logging is set up, so a session end is handled from the
                // earliest point of startup.
                SystemEvents.SessionEnding += SystemEvents_SessionEnding;
                var logconfig = new Config();
                var user_home = GTAppUtil.GetUserHome();
                if (!Directory.Exists(user_home))
                {
                    MessageBox.Show(
                        "Path " + user_home + " does not exits.\nPlease contact your administrator",
                        "Error User Home not exists", MessageBoxButton.OK, MessageBoxImage.Error);
                    // A missing user home ends the process with -99 before any log file is
                    // created.
                    Environment.Exit(-99);
                }

                var syncLogFile = $"gardenor-starter-{GTAppUtil.GetAppSystem()}-sync.log";
                _logfileName = $"gardenor-starter-{GTAppUtil.GetAppSystem()}.log";

                // Example: an admin instance with system prod logs to gardenor-conf-prod.log and
                // gardenor-conf-prod-sync.log.
                if (GardenorAppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    _logfileName = $"gardenor-conf-{GTAppUtil.GetAppSystem()}.log";
                    syncLogFile = $"gardenor-conf-{GTAppUtil.GetAppSystem()}-sync.log";
                }

                var fileWrapper = CreateAsyncLogger(GTFileUtil.PathCombine(user_home, _logfileName), "Program");
                var syncWrapper = CreateAsyncLogger(GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), syncLogFile),
                    "Sync");

                // The sync rule is final, so GARDENOR.Sync.* goes only to the sync log. In debug
                // mode everything is also echoed to the console.
                if (GardenorAppContext.AppStatus.Contains(GTAppStates.Debug))
                {
                    // Debug mode logs from Debug level upward; the other branch starts at Info.
                    logconfig.AddRule(LogLevel.Debug, LogLevel.Fatal, syncWrapper, "GARDENOR.Sync.*", true);

                    logconfig.AddRule(LogLevel.Debug, LogLevel.Fatal, new ColoredConsoleTarget("logconsole"), "*");
                    logconfig.AddRule(LogLevel.Debug, LogLevel.Fatal, fileWrapper, "GARDENOR.*");
                    logconfig.AddRule(LogLevel.Debug, LogLevel.Fatal, fileWrapper, "Shared.*");
                }
                else
                {
                    logconfig.AddRule(LogLevel.Info, LogLevel.Fatal, syncWrapper, "GARDENOR.Sync.*", true);
                    logconfig.AddRule(LogLevel.Info, LogLevel.Fatal, fileWrapper, "GARDENOR.*");
                    logconfig.AddRule(LogLevel.Info, LogLevel.Fatal, fileWrapper, "Shared.*");
                }

                LogManager.Configuration = logconfig;
            }
            catch (Exception e)
            {
                // Any failure while setting up logging goes to the error log and ends the process
                // with -9.
                PrintExceptionToFile(e, -9);
            }
        }

        /// <summary>
        ///     Lazily generates all contexts of the application.
        /// </summary>
        private void PrepareContext()
        {
            // Globals comes first because the next line reads its Value at once, which creates the
            // globals object.
            _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
            
            // Three-letter ISO code of the UI culture, for example "eng" for English or "deu" for
            // German.
            Globals.CurrentWindowsLang = CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName;
            
            _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
            _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
            _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
            _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
            _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
            _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
            _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        }

        /// <summary>
        ///     Logs exceptions to file. Send the log file to the server folder if enabled
        /// </summary>
        /// <param name="ex">The exception to print.</param>
        /// <param name="exitCode">The application exit code.</param>
        private void PrintExceptionToFile(Exception ex, int exitCode = 0)
        {
            // Appends a dated block to gardenor_error.log in the user home, with assembly version,
            // file build version and the exception chain from outermost to innermost.
            var user_home = GTAppUtil.GetUserHome();
            string logFile = GTFileUtil.PathCombine(user_home, "gardenor_error.log");
            string appExe = Process.GetCurrentProcess().MainModule?.FileName ?? string.Empty;
            var buildVersion = $"Build:";
            if (!appExe.IsEmpty())
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(appExe);
                buildVersion = $"Build: {info.FileVersion}";
            }

            using (StreamWriter sw = new StreamWriter(logFile, true))
            {
                sw.WriteLine("-----------------------------------------------------------------------------");
                sw.WriteLine("Date : " + DateTime.Now.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine($"Version: {typeof(App).Assembly.GetName().Version}");
                sw.WriteLine(buildVersion);
                sw.WriteLine();

                while (ex != null)
                {
                    sw.WriteLine(ex.GetType().FullName);
                    sw.WriteLine("Message : " + ex.Message);
                    sw.WriteLine("StackTrace : " + ex.StackTrace);
                    ex = ex.InnerException;
                }

                sw.Flush();

                try
                {
                    // With SendErrorResult Yes, the whole error log is copied to the main server's
                    // serveronly\_ErrorLog as <machine name>.log; any failure, including a missing
                    // main server, is ignored.
                    var systemEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
                    if (systemEnv.SendErrorResult == GTYesNo.Yes)
                    {
                        string serverLogFolder = GTFileUtil.PathCombine(SyncContext.GetSyncServer
                            .First(x => x.IsMain).TxtPath, GTAppUtil.GetAppSystem(),
                            "serveronly",
                            "_ErrorLog");
                        Directory.CreateDirectory(serverLogFolder);
                        var fileName = Environment.MachineName + ".log";
                        var serverFilePath = GTFileUtil.PathCombine(serverLogFolder, fileName);
                        File.Copy(logFile, serverFilePath, true);
                    }
                }
                catch
                {
                    // ignored
                }

                // Exit code 0 only records the error; any other code shows a message box and ends
                // the process with that code.
                if (exitCode == 0)
                {
                    return;
                }

                MessageBox.Show(
                    $"Unexpected error occurred. See {logFile} for more information. GENIUS TOOLS Starter will terminate.",
                    "Error occurred", MessageBoxButton.OK);
                Environment.Exit(exitCode);
            }
        }

        /// <summary>
        /// Writes a 68-character-wide banner with the title, version, build, mode and start time.
        /// Each centred text must be at most 64 characters, because a longer one makes the pad
        /// count negative and new string throws ArgumentOutOfRangeException.
        /// </summary>
        private void PrintLogHeader()
        {
            string header = $"GENIUS TOOLS {(GardenorAppContext.CmdArgs.ContainsKey("gardenor:admin") ? "Project Configurator" : "Starter")}";
            // When another GARDENOR process is running and the log already has this header, the
            // banner is not written again. _logfileName is a bare name here, so it is resolved
            // against the working directory; if the file cannot be read, the header is written.
            if (CountGardenorProcesses() > 1 && FileContainsString(_logfileName, header))
            {
                return;
            }

            _logger.Info("*{0}*", new string('*', 66));
            _logger.Info("*{0}*", new string(' ', 66));
            _logger.Info("*{0}*", new string(' ', 66));
            // Odd lengths lose one space to integer division and the filler makes up for it.
            // Example: a 33-character title gives 15 spaces on each side, a 65-character line and
            // 1 filler space.
            var programmHeaderString = "* " + new string(' ', (64 - header.Length) / 2) + header +
                                       new string(' ', (64 - header.Length) / 2);
            _logger.Info(HeaderFormat, programmHeaderString,
                new string(' ', 66 - programmHeaderString.Length));
            var version = $"Version: {typeof(App).Assembly.GetName().Version}";
            string appExe = Process.GetCurrentProcess().MainModule?.FileName;
            string fileVersion = "Build: ";
            if (!appExe.IsEmpty())
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(appExe);
                fileVersion = $"Build: {info.FileVersion}";
            }

            var versionString = "* " + new string(' ', (64 - version.Length) / 2) + version +
                                new string(' ', (64 - version.Length) / 2);
            var fileVersionString = "* " + new string(' ', (64 - fileVersion.Length) / 2) + fileVersion +
                                    new string(' ', (64 - fileVersion.Length) / 2);

            _logger.Info(HeaderFormat, versionString, new string(' ', 66 - versionString.Length));
            _logger.Info(HeaderFormat, fileVersionString, new string(' ', 66 - fileVersionString.Length));
            _logger.Info("*{0}*", new string(' ', 66));

            var env = $"Mode: {GTAppUtil.GetAppSystemCapitalized()}";

            var envString = "* " + new string(' ', (64 - env.Length) / 2) + env +
                            new string(' ', (64 - env.Length) / 2);

            _logger.Info(HeaderFormat, envString, new string(' ', 66 - envString.Length));
            _logger.Info("*{0}*", new string(' ', 66));
            // "G" uses the current culture's short date and long time pattern.
            var date = $"{DateTime.Now:G}";
            var dateString = "* " + new string(' ', (64 - date.Length) / 2) + date +
                             new string(' ', (64 - date.Length) / 2);

            _logger.Info(HeaderFormat, dateString, new string(' ', 66 - dateString.Length));
            _logger.Info("*{0}*", new string(' ', 66));

            _logger.Info("*{0}*", new string('*', 66));
            _logger.Info(
                "Computername: {0}", Environment.MachineName);
            _logger.Info(
                "Username: {0}", GTAppUtil.GetUserName());
            _logger.Info(
                "Start command {0}", string.Join(" ", Environment.GetCommandLineArgs()));
        }

        private void Restart(object recipient, GTDoRestartMessage obj)
        {
            // Re-raises the restart request through the bool overload; the message supplies
            // whether to use the synced local copy and whether to add taskkill lines for running
            // GARDENOR.exe processes.
            Restart(obj.UseCurrentEnv, obj.KillGardenorAdminProcess);
        }

        /// <summary>
        ///     Restarts the app.
        /// </summary>
        private void Restart(bool useCurrentDir, bool killAdminProcess = true)
        {
            _logger.Info("Doing restart");
            // Only the file name is passed on, not the full database path.
            GardenorAppContext.CmdArgs.SetCommandArg("db", Path.GetFileName(SutDbContext.Db.DatabasePath));
            _logger.Info("Using db {0}", Path.GetFileName(SutDbContext.Db.DatabasePath));

            GardenorAppContext.CmdArgs.SetCommandArg("gardenor:restartDelay", "1000");
            string batchFile = GTAppUtil.GetRandomBatchFile();
            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            // True gives the synced copy, for example C:\gt\prod; false gives the process's
            // current working directory.
            var rootDir = !useCurrentDir
                ? Environment.CurrentDirectory
                : GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem());
            using (TextWriter textWriter =
                   new StreamWriter(batchFile, false, System.Text.Encoding.ASCII, 65536))
            {
                textWriter.WriteLine("@echo off");
                textWriter.WriteLine("CHCP 65001");
                // The 8-second wait runs while this instance handles the shutdown message sent
                // right after Process.Start, so the taskkill lines hit only processes still alive
                // by then.
                textWriter.WriteLine("TIMEOUT /t 8 /nobreak > NUL");

                if (killAdminProcess)
                {
                    AddKillTask(textWriter);
                }

                // CD /D also changes the drive when rootDir is on another drive letter.
                textWriter.WriteLine("CD /D \"{0}\"", rootDir);

                if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SyncActive == GTYesNo.Yes)
                {
                    textWriter.WriteLine("call \"" +
                                         GTAppUtil.GetExecutable(GTFileUtil.PathCombine(
                                             sysEnv.SyncDestination.ResolveSetting(),
                                             GTAppUtil.GetAppSystem())) + "\" " +
                                         GardenorAppContext.CmdArgs.CommandArgsToString());
                }
                else
                {
                    textWriter.WriteLine("call \"" + GTAppUtil.GetExecutable() + "\" " +
                                         GardenorAppContext.CmdArgs.CommandArgsToString());
                }

                // The batch file deletes itself as its last step.
                textWriter.WriteLine("DEL \"{0}\"", batchFile);
            }

            var processStartInfo = new ProcessStartInfo(batchFile)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                Arguments = GardenorAppContext.CmdArgs.CommandArgsToString(),
                WorkingDirectory = rootDir
            };
            Process.Start(processStartInfo);
            
            // The batch file is already running when the shutdown message is sent; how the process
            // ends depends on the handler registered for the admin or starter role.
            GTMessenger.Send(new GTShutdownMessage());
        }

        private void RestartApplication(object recipient, GTRestartMessage obj)
        {
            // Blocks the calling thread for 5 seconds before the dialog, then 5 more seconds
            // during the countdown below.
            Thread.Sleep(5000);
            GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.RestartLocal,
                GTLangUtil.GetTranslation("Dialog_PreparingRestart")));

            GardenorAppContext.CmdArgs.SetCommandArg("db", obj.Database);
            _logger.Info("Using db {0}", obj.Database);

            try
            {
                // Failures are ignored, so the restart goes on without the minimized flag.
                GardenorAppContext.CmdArgs.SetCommandArg("gardenor:minimized", "true");
                _logger.Info("Restarting minimized");
            }
            catch
            {
                // ignored
            }

            _logger.Info("Waiting for {0} seconds.", 5);
            for (int i = 5; i > 0; i--)
            {
                double progress = 0.2 * i;
                GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.RestartLocal,
                    string.Format(GTLangUtil.GetTranslation("Dialog_RestartingIn"), i), progress));
                Thread.Sleep(1000);
            }

            GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.RestartLocal,
                string.Format(GTLangUtil.GetTranslation("Dialog_RestartingIn"), 0), 0));
            // A background thread, so it does not keep the process alive once Environment.Exit is
            // called.
            new Thread(() =>
            {
                RestartThread(obj);
            })
            {
                IsBackground = true
            }.Start();
        }

        private void RestartThread(GTRestartMessage obj)
        {
            // The updater is expected next to the executable named in the message; a path with no
            // directory part throws InvalidOperationException.
            string executable = GTFileUtil.PathCombine(Path.GetDirectoryName(obj.Executable) ?? throw new InvalidOperationException(), "GARDENORUpdater.exe");
            string args = GardenorAppContext.CmdArgs.CommandArgsToString();
            _logger.Info("Starting GARDENORUpdater with command args {0}", args);
            
            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            // The working directory is the parent of the synced app folder, for example C:\gt for
            // destination C:\gt and system prod.
            var processStartInfo = new ProcessStartInfo(executable)
            {
                CreateNoWindow = false,
                UseShellExecute = false,
                Arguments = args,
                WorkingDirectory = Path.GetDirectoryName(GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem())) ?? throw new InvalidOperationException()
            };
            
            Process.Start(processStartInfo);
            
            _logger.Info("Shutting down");
            // The exit is queued onto the UI thread instead of running on this background thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => { Environment.Exit(0); });
        }

        /// <summary>
        ///     Asks the already running instance to bring itself to the foreground
        ///     and then closes this instance.
        /// </summary>
        private void SearchWindowAndCloseCurrent()
        {
            try
            {
                // Any failure of the foreground call is ignored; the process exits with code 0
                // either way.
                Globals.StarterAppClient?.InvokeBringToForeGround();
            }
            catch
            {
            }

            Environment.Exit(0);
        }

        private void SelfDestruction()
        {
            // Removes the synced local copy. It stops when the folder is missing or
            // CheckSafeFolder rejects it; otherwise it writes a batch file that kills processes,
            // waits and removes the folder, and then ends this process.
            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            var localPath = GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem());
            if (!GTFileUtil.DirectoryExists(localPath))
            {
                return;
            }

            if (!GTFileUtil.CheckSafeFolder(localPath))
            {
                _logger.Info("Not safe to delete folder {0}", localPath);
                _logger.Info("Stopping self destruction");
                
                return;
            }

            var batchFile = GTAppUtil.GetRandomBatchFile();
            // The process IDs are collected before the batch file is written, so the kill lines
            // cover the instances running at this point.
            var processIds = GetPidForCurrentExecutable().ToList();
            
            using (StreamWriter tw = new StreamWriter(batchFile))
            {
                tw.WriteLine("@ECHO OFF");
                tw.WriteLine("CHCP 65001");
                
                if (!processIds.Any())
                {
                    tw.WriteLine("taskkill /F /IM GARDENOR.exe  > nul");
                }
                else
                {
                    foreach (string processId in processIds)
                    {
                        tw.WriteLine($"taskkill /pid {processId}  /F > nul");
                    }
                }

                // The 20-second wait comes after the kill lines, so the folder is removed only
                // after the processes are gone and this one has exited.
                tw.WriteLine("TIMEOUT /t 20 /nobreak > NUL");
                // RD /S /Q removes the folder and everything below it without asking.
                tw.WriteLine("@RD /S /Q \"" + localPath + "\"");
            }

            ProcessStartInfo info = new ProcessStartInfo(batchFile)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                Arguments = GardenorAppContext.CmdArgs.CommandArgsToString(),
                WorkingDirectory = sysEnv.SyncDestination.ResolveSetting()
            };
            Process.Start(info);

            GTDispatcherHelper.CheckBeginInvokeOnUI(() => { Environment.Exit(0); });
        }

        private void SetEnvironmentVariables()
        {
            // Sets process-level environment variables, which child processes started afterwards
            // inherit. Example: in sync mode with main server \\srv\gt and system prod,
            // GARDENOR_SERVERONLY_DIR becomes \\srv\gt\prod\serveronly.
            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();

            GTEnvironmentUtil.SetUnitEnvironmentVariables("");

            string rootDir = DecideRootDir(sysEnv.SyncDestination.ResolveSetting());

            Environment.SetEnvironmentVariable("GARDENOR_ROOT_DIR", rootDir);
            Environment.SetEnvironmentVariable("GARDENOR_SERVERONLY_DIR",
                GTFileUtil.PathCombine(DecideMainServerRootDir(), "serveronly"));
            Environment.SetEnvironmentVariable("GARDENOR_SATELLITEONLY_DIR",
                GTFileUtil.PathCombine(DecideServerRootDir(), "satelliteonly"));
            // Gets the same value as GARDENOR_ROOT_DIR.
            Environment.SetEnvironmentVariable("GARDENOR_CFG_LW", rootDir);
            Environment.SetEnvironmentVariable("GARDENOR_ENV_NAME", GTAppUtil.GetAppSystem());
            Environment.SetEnvironmentVariable("GARDENOR_SERVER_DIR", DecideServerRootDir());
            Environment.SetEnvironmentVariable("GARDENOR_MAIN_SERVER_DIR", DecideMainServerRootDir());
        }

        private void ShowAccessDenied()
        {
            MessageBox.Show(GTLangUtil.GetTranslation("Access_Denied"), "Error", MessageBoxButton.OK);
            // Access denied ends the process with exit code 0.
            Environment.Exit(0);
        }

        private void ShowStartedFromInstalldepot()
        {
            MessageBox.Show("Please create a new environment with GTSA\nand start out of the environment. ",
                "Can not start from installdepot");
            Environment.Exit(-1);
        }

        /// <summary>
        ///     Checks for project structure changes.
        /// </summary>
        private void StartChecks(object recipient, GTProjectValidationFinished msg)
        {
            // Unregistering first makes any later validation messages skip these checks.
            GTMessenger.Unregister<GTProjectValidationFinished>(this);

            if (GardenorAppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                // Only admin instances get the write-access warning, and it runs asynchronously.
                CheckAdminWritePermissions();
            }

            CheckDestroyLocalEnvironment();
        }

        private void StarterCloseApplication(object recipient, GTShutdownMessage obj)
        {
            GTMessenger.Send(new GTPreShutdownMessage(null));
            Environment.Exit(0);
        }

        /// <summary>
        /// Starts the gui asynchroneously.
        /// </summary>
        private void StartGuiAsync()
        {
            // Hops to a pool thread and back to the dispatcher, so OnStartup goes on before the
            // window is shown.
            Task.Run(() =>
            {
                GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    GTContextProvider.MainWindow.Show();
                });
            });
        }

        /// <summary>
        /// Waits for files to be present and then restarts the application.
        /// </summary>
        private void StartSwitchToLocalThread()
        {
            // Runs only when the synced app folder already exists. It polls once a second, with no
            // time limit, first until a sync run starts and then until it ends, before it decides
            // whether to restart.
            new Thread(() =>
            {
                var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
                if (Directory.Exists(
                        GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem())))
                {
                    GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.RestartLocal,
                        GTLangUtil.GetTranslation("Dialog_SwitchToLocal")));

                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.RestartLocal,
                        GTLangUtil.GetTranslation("Dialog_WaitingForSync")));
                }
                else
                {
                    return;
                }

                while (!GardenorAppContext.AppStatus.Contains(GTAppStates.SyncRunning))
                {
                    Thread.Sleep(1000);
                }

                while (GardenorAppContext.AppStatus.Contains(GTAppStates.SyncRunning))
                {
                    Thread.Sleep(1000);
                }

                // A NeedsRestart status ends the thread without the local restart.
                if (GardenorAppContext.AppStatus.Contains(GTAppStates.NeedsRestart))
                {
                    return;
                }

                string executable = GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(),
                    GTAppUtil.GetAppSystem(),
                    "software", "GARDENOR.exe");
                string flag = GTFileUtil.PathCombine(sysEnv.SyncDestination.ResolveSetting(), GTAppUtil.GetAppSystem(),
                    "software",
                    "i18n", "lang.default.xaml");
                // Both the executable and lang.default.xaml must exist in the synced copy;
                // otherwise the progress dialog is closed and the app keeps running from its
                // current location.
                if (File.Exists(executable) && File.Exists(flag))
                {
                    // Started on its own thread because DoRestartToLocal blocks for its 5-second
                    // countdown.
                    new Thread(DoRestartToLocal).Start();
                }
                else
                {
                    GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.RestartLocal));
                }
            }).Start();
        }

        /// <summary>
        /// Admin instances restore .gitignore from .gitignoreUser and send the shutdown message,
        /// which AdminCloseApplication defers to the pre-shutdown callback; all other instances
        /// exit at once with code 0.
        /// </summary>
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            if (GardenorAppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                if (File.Exists(Path.Combine(GTAppUtil.GetRootDir(), ".gitignoreUser")))
                {
                    File.Copy(Path.Combine(GTAppUtil.GetRootDir(), ".gitignoreUser"),
                        Path.Combine(GTAppUtil.GetRootDir(), ".gitignore"), true);
                }

                GTMessenger.Send(new GTShutdownMessage());
                return;
            }

            Environment.Exit(0);
        }
    }
}
