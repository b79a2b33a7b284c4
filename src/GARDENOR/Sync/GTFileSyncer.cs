/*
 * Runs one scheduled synchronization pass that copies the application's files from the first
 * configured sync server folder to a local destination. Execute skips the pass if a sync is
 * already running or paused, marks the sync as running, makes sure the controller job is
 * scheduled, checks that the server is reachable, and then hooks DoWork onto the shared background
 * worker. DoWork runs the phases in a fixed order: the lock-file check, the optional file-tree
 * metadata read, syncer filtering, requirement checks, preparation and copying. Each phase runs
 * one thread per syncer and waits on a CountdownEvent before the next phase starts. The syncers
 * call back into AddFileInfo and DoneFileAsync, which update shared counters under _lock to drive
 * the progress, speed and remaining-time text. When the copy ends, DoWork sets up shortcuts and
 * autostart, sends a restart or close message, and then clears the run's status flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Quartz;
using GARDENOR.Shared.Sync.Impl.FileTree;
using GARDENOR.Context;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.Quartz;
using GARDENOR.Shared.UI;
using GARDENOR.ValidationContext;
using Database.Model.Templates.System;
using NLog;
using Shared;
using Shared.Const;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.ViewModel;
using Shared.Util;
using GARDENOR.Shared.ViewModel.StatusBar;
using CommunityToolkit.Mvvm.DependencyInjection;
using Shared.Sync;
using System.ComponentModel;
using Shared.Messages;
using Shared.i18n;
using AppStatus = Shared.AppStatus;

namespace GARDENOR.Sync
{
    /// <summary>
    /// Quartz will not start a second instance of this job with the same job key while one is still
    /// executing; Execute adds its own app-status guard on top of that.
    /// </summary>
    [DisallowConcurrentExecution]
    public class GTFileSyncer : IJob
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GTFileSyncer).ToString());
        private static readonly Logger AppLogger = LogManager.GetLogger(typeof(App).ToString());
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        /// <summary>
        /// Guards the progress counters, the smoothed values and the progress text against the
        /// syncer threads that report files concurrently.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        /// <summary>
        /// Kept so that CheckServers can read the "destination" and "type" entries from the job
        /// data map, including when it is called again later from CheckAndWaitForSyncLock.
        /// </summary>
        private IJobExecutionContext _context;
        private string _destination;
        /// <summary>
        /// The four counters are changed with Interlocked from the syncer callbacks and are read
        /// under _lock when progress is built.
        /// </summary>
        private long _filesCopied;
        private long _filesToCopy;
        private long _sizeCopied;
        private long _sizeToCopy;
        /// <summary>
        /// Counts ShowProgress calls so the progress dialog is refreshed only occasionally: the
        /// first dialog message goes out on the 102nd call and then once every 101 calls.
        /// </summary>
        private int _slowDownMessages;
        /// <summary>
        /// The remaining time in milliseconds and the speed in size units per second, each carried
        /// over from the previous ProcessFile call so Smoothen can blend them.
        /// </summary>
        private long _smoothenDuration;
        private long _smoothenSpeed;
        private string _source;
        /// <summary>
        /// Set when the copy phase starts; it is the base for the speed, the remaining time and the
        /// duration reported when the pass finishes.
        /// </summary>
        private DateTime _startCopy;
        /// <summary>
        /// Holds one syncer instance per discovered type, at the same index as that type in the
        /// list DoWork builds.
        /// </summary>
        private GTAbstractFileSyncer[] _syncherThreads;
        private GTSyncType _syncType;
        private GTAppContext AppContext => GTContextProvider.AppContext;
        private GTGlobals Globals => _globalsLazy.Value;
        /// <summary>
        /// Gates only the dialog messages; the status bar text is updated whether or not this is
        /// set.
        /// </summary>
        public bool IsProgressShown { get; set; }
        public GTStatusBarModelView StatusBarViewModel { get; set; }
        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        private GTSyncContext SyncContext => _syncContextLazy.Value;
        protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;
        private GTValidationContext ValidationContext => _validationContextLazy.Value;

        public async Task Execute(IJobExecutionContext context)
        {
            // A pass that is already running or paused makes this trigger a no-op, and no
            // pre-shutdown handler is registered for it.
            if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.SyncRunning) || AppContext.AppStatus.Contains(AppStatus.GTAppStates.SyncPaused))
            {
                return;
            }

            try
            {
                _context = context;
                GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.SyncRunning));
                GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncServerNotReachable));
                // StopSync is hooked to pre-shutdown so the syncer threads can be stopped before
                // the app exits. It stays registered while the background worker is running and
                // is unregistered when DoWork ends.
                GTMessenger.Register<GTPreShutdownMessage>(this, StopSync);
                StatusBarViewModel = Ioc.Default.GetService<GTAbstractClientStatusBarViewModel>();

                Logger.Info("Starting synchronization");
                AppLogger.Info("Starting synchronization");
                Globals.TelemetryProxy.SendStoryLine("Sync_Started");

                GTMessenger.Send(new GTSyncErrorClearMessage());

                // The controller job is created once and stored on the scheduler singleton, so
                // later triggers reuse it; in testing mode it is not created at all.
                if (GTQuartzScheduler.GetInstance().SyncController == null && !AppContext.AppStatus.IsTesting)
                {
                    GTFileSyncControllerJob job = new GTFileSyncControllerJob();
                    GTQuartzScheduler.GetInstance().SyncController = job;

                    await GTQuartzScheduler.GetInstance().StartJobAsync(job.Job, job.Trigger, true).ConfigureAwait(false);
                }

                // CheckServers can block this call for up to ten 30-second waits before it returns
                // false.
                if (CheckServers())
                {
                    // If the worker is already busy, the handler stays attached and runs the next
                    // time the worker is started.
                    GTProgressBarHandler.GetInstance().GetWorker().DoWork += DoWork;
                    if (!GTProgressBarHandler.GetInstance().GetWorker().IsBusy)
                    {
                        GTProgressBarHandler.GetInstance().GetWorker().RunWorkerAsync();
                    }
                }
            }
            catch (Exception e)
            {
                // Only SyncRunning is rolled back here; a failure while sending that message is
                // swallowed so the original exception is still logged.
                try
                {
                    if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.SyncRunning))
                        GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncRunning));
                }
                catch { }

                Logger.Debug(e);
            }

            // When the worker is idle, no DoWork is pending that would unregister the pre-shutdown
            // handler, so it is removed here; otherwise DoWork's finally removes it.
            if (!GTProgressBarHandler.GetInstance().GetWorker().IsBusy)
            {
                GTMessenger.Unregister<GTPreShutdownMessage>(this);
            }
            await Task.Delay(1);
        }

        /// <summary>
        /// Moves the progress bookkeeping onto the thread pool so the reporting syncer thread is
        /// not held up by the lock and the messaging.
        /// </summary>
        public async Task DoneFileAsync(GTFileInfo fi)
        {
            await Task.Run(() => { ProcessFile(fi); });
        }

        /// <summary>
        /// Called by the syncers for each file that will be copied. Files skipped below are not
        /// counted, so they do not inflate the totals used for the percentage and the remaining
        /// time.
        /// </summary>
        internal void AddFileInfo(GTFileInfo fi)
        {
            lock (_lock)
            {
                if (string.Equals(fi.Name, "gt_user_x86e_win64.dll", StringComparison.OrdinalIgnoreCase))
                {
                    //This file is exlusive for GTContribute and should not be synced as empty file to GARDENOR patches in case of GTC upgrade
                    return;
                }
                if (fi.Name.EndsWith("~tmp", StringComparison.OrdinalIgnoreCase))
                {
                    // do not sync multimedia fiels which are currently transconding
                    return;
                }
                // Interlocked is used even inside the lock because ProcessFile updates the copied
                // counters without holding _lock.
                Interlocked.Increment(ref _filesToCopy);
                Interlocked.Add(ref _sizeToCopy, fi.Length);

                ShowProgress(GTLangUtil.GetTranslation("Dialog_FilesToCopy", _filesToCopy, GTSyncFileUtil.GetSizeWithUnit(_sizeToCopy)));
            }
        }

        internal void ProcessFile(GTFileInfo? fi)
        {
            if (fi == null)
            {
                return;
            }

            // Example: after 3 of 8 files the percentage is 3*100/8 = 37.5, which rounds away from
            // zero to 38; with no files counted, the percentage is 0.
            Interlocked.Increment(ref _filesCopied);
            Interlocked.Add(ref _sizeCopied, fi.Length);

            lock (_lock)
            {
                // remaining secs = msPassed * sizeToCopy/sizeCopied - msPassed

                GTMessenger.Send(
                    new GTProgressMessage(_filesToCopy == 0
                        ? 0
                        : Convert.ToInt32(Math.Round(
                            _filesCopied * 100d /
                            _filesToCopy, MidpointRounding.AwayFromZero))));

                var span = DateTime.UtcNow - _startCopy;
                // The elapsed time is clamped to at least one second so the speed division cannot
                // divide by zero during the first second.
                var dur = (long)span.TotalSeconds == 0 ? 1 : (long)span.TotalSeconds;
                var speedString = GetSpeedWithUnit(_sizeCopied / dur);
                // Example: 20,000 ms elapsed with 200 of 1,000 size units copied gives
                // 20,000*1,000/200 - 20,000 = 80,000 ms left; the multiplication is done before
                // the integer division to keep precision.
                var datediff = (long)span.TotalMilliseconds * _sizeToCopy / (_sizeCopied == 0 ? 1 : _sizeCopied) -
                               (long)span.TotalMilliseconds;
                // The estimate is blended with the previous value so a single fast or slow file
                // does not make the shown time jump.
                _smoothenDuration = Smoothen(datediff, _smoothenDuration);

                ShowProgress(GTLangUtil.GetTranslation("Dialog_FilesCopyProgress", _filesCopied, _filesToCopy, GTSyncFileUtil.GetSizeWithUnit(_sizeCopied), GTSyncFileUtil.GetSizeWithUnit(_sizeToCopy), speedString, TimeSpan.FromMilliseconds(_smoothenDuration).ToString(@"hh\:mm\:ss")));
            }
        }

        /// <summary>
        /// Registered as the pre-shutdown handler. It asks every syncer to stop, ignores individual
        /// stop failures, detaches DoWork and requests cancellation of the worker.
        /// </summary>
        internal void StopSync(object s, GTPreShutdownMessage preShutdownMessage)
        {
            try
            {
                foreach (var syncer in _syncherThreads)
                {
                    try
                    {
                        syncer.Stop();
                    }
                    catch { }
                }

                GTProgressBarHandler.GetInstance().GetWorker().DoWork -= DoWork;
                GTProgressBarHandler.GetInstance().GetWorker().CancelAsync();
            }
            catch { }
        }

        /// <summary>
        /// Polls every 15 seconds while a .syncLock file exists in the source folder and is less
        /// than 60 minutes old by creation time; an older lock is ignored. Each pass re-runs
        /// CheckServers, which refreshes the paths and the reachability state.
        /// </summary>
        private void CheckAndWaitForSyncLock()
        {
            var syncLockPath = GTFileUtil.PathCombine(_source, ".syncLock");
            while (File.Exists(syncLockPath) && (DateTime.UtcNow - new FileInfo(syncLockPath).CreationTimeUtc).TotalMinutes < 60)
            {
                Logger.Info("Found .syncLock on server. Waiting for new zip wirtten.");
                ShowProgress(GTLangUtil.GetTranslation("Dialog_FoundSyncLock"));
                Thread.Sleep(15000);
                CheckServers();
            }
        }

        /// <summary>
        /// A .lock file counts as an active lock only for 5 minutes after its creation time; an
        /// older file is treated as stale and the method returns false.
        /// </summary>
        private bool CheckForLockFile()
        {
            var lockPath = GTFileUtil.PathCombine(_source, ".lock");
            if (File.Exists(lockPath))
            {
                return (DateTime.UtcNow - new FileInfo(lockPath).CreationTimeUtc).TotalMinutes < 5;
            }

            return false;
        }

        private bool CheckServers(int retry = 0)
        {
            SyncContext.ResetSyncServer();
            // Both paths get the same app-system subfolder: the source sits under the first sync
            // server's path, and the destination sits under the job's "destination" entry.
            _source = GTFileUtil.PathCombine(SyncContext.GetSyncServer[0].TxtPath, GTAppUtil.GetAppSystem());
            _destination = GTFileUtil.PathCombine(_context.JobDetail.JobDataMap.Get("destination").ToString(), GTAppUtil.GetAppSystem());
            _syncType = (GTSyncType)_context.JobDetail.JobDataMap.Get("type");

            GTMessenger.Send(new GTSyncServerInfo { Server = _source, Local = _destination });

            if (GTFileUtil.DirectoryExists(_source))
            {
                GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.SyncRunning));
                GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.SyncEnabled));
                SyncContext.ServerNotReachable = false;
                return true;
            }

            // The unreachable flag and the project reload request are sent only on the first
            // failure, not on every retry.
            if (retry == 0)
            {
                SyncContext.ServerNotReachable = true;
                GTMessenger.Send(new GTLoadProjectsMessage());
            }

            // Starting at retry 0, a failing server is checked 11 times in total, with 30 seconds
            // between checks. After the tenth retry fails, SyncRunning is swapped for
            // SyncServerNotReachable.
            if (retry < 10)
            {
                var nextRetry = retry + 1;
                StatusBarViewModel.InfoMessage = GTLangUtil.GetTranslation("Sync_Server_Not_Reachable", nextRetry.ToString());
                Thread.Sleep(30000);
                return CheckServers(nextRetry);
            }

            GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncRunning));
            GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.SyncServerNotReachable));
            return false;
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // The handler detaches itself through the UI dispatcher right away, so a later
            // RunWorkerAsync does not run this pass a second time.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => GTProgressBarHandler.GetInstance().GetWorker().DoWork -= DoWork);
            // This return happens before the try/finally, so the cleanup that the finally block
            // normally does is repeated here by hand.
            if (CheckForLockFile() && !AppContext.AppStatus.Contains(AppStatus.GTAppStates.ProjectSyncerOnly))
            {
                Logger.Warn("Sync is paused, environment is locked on server.");
                GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.SyncAlertServerUpdate));
                GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncRunning));
                GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.Sync, null));
                GTMessenger.Unregister<GTPreShutdownMessage>(this);
                return;
            }

            ResetSyncErrors();

            try
            {
                // The syncer types are found by reflection; their order in this list fixes the
                // indexes used in _syncherThreads for the rest of the pass.
                var syncher = GTClassUtil.GetClassesOfType(typeof(IGTFileSyncher)).ToList();
                // For FileListGenerator the server's file-tree zip and metadata are read first;
                // the syncer phases below still run after it in either case.
                if (_syncType == GTSyncType.FileListGenerator)
                {
                    HandleFileListGeneratorSync();
                }

                // The order matters: filtering must happen before InitSyncher sizes the syncer
                // array, and StartSyncher and DoWorkSyncher index that array with the filtered
                // list.
                FilterSyncer(syncher);
                InitSyncher(syncher);
                StartSyncher(syncher);
                DoWorkSyncher();

                ShowProgress(GTLangUtil.GetTranslation("Dialog_CreateShortcuts"));
                if (!AppContext.AppStatus.IsTesting)
                {
                    var sysEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
                    var linkName = sysEnvs.DesktopLinkDisplayName.IsEmpty() ? GTAppUtil.AppName : sysEnvs.DesktopLinkDisplayName;
                    // Any non-zero value turns on the desktop shortcut; its name falls back to the
                    // app name when no display name is configured.
                    if (sysEnvs.CreateDesktopLink != 0)
                    {
                        GTShortcutUtil.CreateShortcut(true, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), linkName, "", _destination, sysEnvs.DesktopLinkExecutionPath, null, sysEnvs.DesktopLinkArguments);
                    }

                    GTShortcutUtil.SetStartup(GTAppUtil.AppName, GTAppUtil.GetExecutable(_destination), sysEnvs.Autostart);
                    var startupFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                    // When autostart is off, any startup-folder shortcut with the same name is
                    // deleted silently, so switching autostart off also removes an earlier link.
                    if (sysEnvs.Autostart == GTYesNo.Yes)
                        GTShortcutUtil.CreateShortcut(false, startupFolder, linkName, "", _destination, sysEnvs.DesktopLinkExecutionPath, null, sysEnvs.DesktopLinkArguments);
                    else
                        GTFileUtil.Delete(GTFileUtil.PathCombine(startupFolder, linkName + ".lnk"), silent: true);
                }

                GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    GTProgressBarHandler.GetInstance().GetWorker().DoWork -= DoWork;
                });

                // During an initial sync where no executable has arrived at the destination yet,
                // the dialog is only closed and no restart is sent. Otherwise a restart is
                // requested with the updater located next to the destination executable and the
                // database file name.
                if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.NeedsRestart))
                {
                    if (!File.Exists(GTAppUtil.GetExecutable(_destination)) && AppContext.AppStatus.Contains(AppStatus.GTAppStates.InitSync))
                    {
                        SendProgressClose();
                        return;
                    }

                    SendProgressClose();
                    GTMessenger.Send(new GTRestartMessage(5,
                        GTFileUtil.PathCombine(Path.GetDirectoryName(GTAppUtil.GetExecutable(_destination)) ?? throw new InvalidOperationException(), "GARDENOR_Update.exe"),
                        Path.GetFileName(SutDbContext.Db.DatabasePath)));
                }
                else
                {
                    SendProgressClose();
                }

                GTMessenger.Send(new GTSuccessSyncMessage($"{DateTime.Now:G}"));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                // This runs on success and on failure, so testing mode, ProjectSyncerOnly and the
                // pre-shutdown registration are always cleared after a pass.
                AppContext.AppStatus.IsTesting = false;
                SendFinishStatus();
                GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.ProjectSyncerOnly));
                GTMessenger.Unregister<GTPreShutdownMessage>(this);
            }
        }

        /// <summary>
        /// Starts one thread per syncer for the copy phase and blocks until the countdown has been
        /// signalled once for each syncer.
        /// </summary>
        private void DoWorkSyncher()
        {
            lock (_lock)
            {
                // Taken under the lock because ProcessFile reads _startCopy from other threads
                // while holding the same lock.
                _startCopy = DateTime.UtcNow;
            }

            ShowProgress(GTLangUtil.GetTranslation("Dialog_CopyData"));
            var countDownEvents = new CountdownEvent(_syncherThreads.Length);
            Logger.Info("Starting {0} Sync threads", _syncherThreads.Length);
            foreach (var syncer in _syncherThreads)
            {
                var thread = syncer;
                Logger.Debug("Start Sync Thread {0}", thread.Name);
                new Thread(() => thread.DoWork(countDownEvents)).Start();
            }

            countDownEvents.Wait();
        }

        /// <summary>
        /// Acts only in ProjectSyncerOnly mode, where it drops every type that does not implement
        /// IGTProjectSyncher. Iterating over a ToList copy lets the original collection be changed
        /// inside the loop.
        /// </summary>
        private void FilterSyncer(ICollection<Type> syncher)
        {
            if (!AppContext.AppStatus.Contains(AppStatus.GTAppStates.ProjectSyncerOnly))
            {
                return;
            }

            foreach (var type in syncher.ToList().Where(t => !t.GetInterfaces().Contains(typeof(IGTProjectSyncher))))
            {
                syncher.Remove(type);
            }
        }

        /// <summary>
        /// Returns the source and destination handler types: FileListGenerator reads the source
        /// through the HTTP handler, and every other sync type uses the file-system handler on both
        /// sides.
        /// </summary>
        private (Type, Type) GetHandlerTypes()
        {
            if (_syncType != GTSyncType.FileListGenerator)
            {
                return (typeof(GTFileSystemHandler), typeof(GTFileSystemHandler));
            }

            return (typeof(GTHttpSystemHandler), typeof(GTFileSystemHandler));
        }

        private string GetSpeedWithUnit(long speed)
        {
            var smoothed = Smoothen(speed, _smoothenSpeed);
            // ProcessFile calls this while already holding _lock; C# locks are reentrant for the
            // same thread, so taking it again here does not block.
            lock (_lock)
            {
                _smoothenSpeed = smoothed;
            }

            return GTSyncFileUtil.GetSizeWithUnit(smoothed) + "/s";
        }

        /// <summary>
        /// Without the file-tree zip on the server, sync is flagged as disabled and the lock wait
        /// and metadata read are skipped.
        /// </summary>
        private void HandleFileListGeneratorSync()
        {
            var fileTreeZip = GTFileUtil.PathCombine(_source, "gardenor_filetree_structure.zip");
            if (!File.Exists(fileTreeZip))
            {
                GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.SyncDisabled));
                GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncRunning));
                return;
            }

            Logger.Info($"Using gardenor_filetree_structure.zip from {new FileInfo(fileTreeZip).LastWriteTimeUtc}");
            CheckAndWaitForSyncLock();
            ReadMetaFiles();
        }

        /// <summary>
        /// Closes each generic syncer type over the handler types from GetHandlerTypes and creates
        /// an instance of it. It then runs every requirement check on its own thread, passing this
        /// object so the syncers can report files back.
        /// </summary>
        private void InitSyncher(IReadOnlyList<Type> syncher)
        {
            var countDownEvents = new CountdownEvent(syncher.Count);
            _syncherThreads = new GTAbstractFileSyncer[syncher.Count];
            var (sourceHandler, destinationHandler) = GetHandlerTypes();
            for (var i = 0; i < syncher.Count; i++)
            {
                var syncerType = syncher[i].MakeGenericType(sourceHandler, destinationHandler);
                var appBasedSyncer = (GTAbstractFileSyncer)Activator.CreateInstance(syncerType);
                _syncherThreads[i] = appBasedSyncer;
                new Thread(() => appBasedSyncer.DoCheckRequirements(_source, _destination, this, countDownEvents)).Start();
            }

            countDownEvents.Wait();
        }

        private void ReadMetaFiles()
        {
            GTFileTreeHelper.ReadMetaFile(_source, _destination);
            // Also reads the metadata of the "datalib" folders that sit next to the source and
            // destination folders.
            GTFileTreeHelper.ReadDataLibMetaFile(
                GTFileUtil.PathCombine(Directory.GetParent(_source).FullName, "datalib"),
                GTFileUtil.PathCombine(Directory.GetParent(_destination).FullName, "datalib"));
        }

        private void ResetSyncErrors()
        {
            if (!AppContext.AppStatus.Contains(AppStatus.GTAppStates.ProjectSyncerOnly))
            {
                GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncAlertServerUpdate));
            }
        }

        private void SendFinishStatus()
        {
            Logger.Info("Finished synchronization");
            Globals.TelemetryProxy.SendStoryLine("Sync_Finished");
            AppLogger.Info("Finished synchronization");
            GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.ManualSync));
            GTMessenger.Send(new GTRemoveAppStatus(AppStatus.GTAppStates.SyncRunning));

            // The duration is clamped to at least one second, the same way ProcessFile clamps it.
            var span = DateTime.UtcNow - _startCopy;
            var duration = (long)span.TotalSeconds == 0 ? 1 : (long)span.TotalSeconds;
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                try
                {
                    GTMessenger.Send(new GTSyncFinishedMessage(duration));
                }
                catch (Exception ex)
                {
                    Logger.Debug(ex);
                }
            });

            GTProgressBarHandler.GetInstance().DoCancel();
        }

        private void SendProgressClose()
        {
            if (IsProgressShown)
            {
                GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.Sync, null));
            }
        }

        private void ShowProgress(string msg)
        {
            // The counter is checked before it is incremented, so the dialog and the status bar
            // get the same text only on the throttled calls.
            if (_slowDownMessages > 100)
            {
                if (IsProgressShown)
                {
                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Sync, msg, null));
                }

                _slowDownMessages = 0;
            }

            Interlocked.Increment(ref _slowDownMessages);
            // Line breaks are replaced with spaces so the status bar shows the translated text on
            // one line.
            StatusBarViewModel.InfoMessage = msg.Replace("\n\r", " ").Replace("\n", " ");
        }

        /// <summary>
        /// Gives the new value 95% of the weight. Example: now 1,000 and last 2,000 give 0.05*2,000
        /// + 0.95*1,000 = 1,050.
        /// </summary>
        private static long Smoothen(long now, long last)
        {
            return (long)(0.05 * last + 0.95 * now);
        }

        /// <summary>
        /// Runs the preparation (folder comparison) phase of every syncer in parallel and waits
        /// until all of them have signalled, before copying begins.
        /// </summary>
        private void StartSyncher(IReadOnlyCollection<Type> syncher)
        {
            var countDownEvents = new CountdownEvent(syncher.Count);
            ShowProgress(GTLangUtil.GetTranslation("Dialog_CompareFolder"));
            Logger.Info("Preparing {0} Sync threads", syncher.Count);
            for (var i = 0; i < syncher.Count; i++)
            {
                var syncherThread = _syncherThreads[i];
                Logger.Debug("Prepare Sync Thread {0}", syncherThread.Name);
                new Thread(() => syncherThread.DoPrepareWork(countDownEvents)).Start();
            }

            countDownEvents.Wait();
        }
    }
}
