/*
 * Quartz job that runs one Git-based synchronization. Execute returns early while a sync is
 * running or paused. Otherwise it sets SyncRunning, makes sure the file sync controller job is
 * scheduled once, and attaches DoWork to the shared progress-bar BackgroundWorker. DoWork either
 * stops on a pause marker file, or clones or updates the first configured sync server's repository
 * into the job's destination. After the sync it maintains the desktop and startup shortcuts and,
 * if the app needs a restart, asks for one through the updater. Every DoWork path ends in
 * SendFinishStatus, which clears the run flags, reports the duration and cancels the progress bar.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.Sut;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.Quartz;
using GARDENOR.Shared.UI;
using GARDENOR.Shared.ViewModel.StatusBar;
using GARDENOR.ValidationContext;
using PostSharp.Patterns.Threading;
using Quartz;
using Shared.AppStatus;
using Shared.Const;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using Shared.ViewModel;
using Task = System.Threading.Tasks.Task;

namespace GARDENOR.Sync
{
    /// <summary>
    /// Quartz will not start a second instance of this job detail while one is still executing.
    /// </summary>
    [DisallowConcurrentExecution]
    public class GTGitJob : IJob
    {
        /// <summary>
        /// The contexts are resolved on first access through the properties below, not when the job
        /// is constructed.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// Saved in Execute because DoWork, running later on the BackgroundWorker, reads the
        /// destination from this context's job data.
        /// </summary>
        private IJobExecutionContext _context;
        private GTGlobals Globals => _globalsLazy.Value;

        public bool IsProgressShown { get; set; }
        /// <summary>
        /// Counts ShowProgress calls so the progress dialog is updated only once per batch of
        /// calls.
        /// </summary>
        private int _slowDownMessages;
        /// <summary>
        /// Set when Execute starts; SendFinishStatus measures the reported duration from it.
        /// </summary>
        private DateTime _startCopy;
        private GTStatusBarModelView StatusBarViewModel { get; set; }

        private GTAppContext AppContext => GTContextProvider.AppContext;
        
        private GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        private GTSyncContext SyncContext => _syncContextLazy.Value;
        private GTValidationContext ValidationContext => _validationContextLazy.Value;

        /// <summary>
        /// PostSharp's Background aspect dispatches the call to a background thread.
        /// </summary>
        [Background]
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Returning here changes no state and attaches no work, so a paused or already
                // running sync blocks new runs.
                if (AppContext.AppStatus.Contains(GTAppStates.SyncRunning) || AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
                {
                    return;
                }
                _context = context;

                // SyncRunning is set here and cleared in SendFinishStatus, or in the catch below
                // if setup fails before the worker starts.
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.SyncRunning));
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.SyncServerNotReachable));
                // The shutdown handler is registered only for the duration of this setup; it is
                // unregistered again right after the worker is started.
                GTMessenger.Register<GTPreShutdownMessage>(this, StopSync);
                StatusBarViewModel = Ioc.Default.GetService<GTAbstractClientStatusBarViewModel>();

                Logger.Info("Starting synchronization");
                _startCopy = DateTime.UtcNow;
                Globals.TelemetryProxy.SendStoryLine("Sync_Started");

                GTMessenger.Send<GTSyncErrorClearMessage>();
                // The controller job is created once and kept on the scheduler singleton; in
                // testing mode it is never started.
                if (GTQuartzScheduler.GetInstance().SyncController == null && !AppContext.AppStatus.IsTesting)
                {
                    var controller = new GTFileSyncControllerJob();
                    GTQuartzScheduler.GetInstance().SyncController = controller;
                    await GTQuartzScheduler.GetInstance()
                        .StartJobAsync(controller.Job, controller.Trigger).ConfigureAwait(false);
                }
                // If the worker is already busy, the handler is only attached here and no new run
                // is started.
                GTProgressBarHandler.GetInstance().GetWorker().DoWork += DoWork;
                if (!GTProgressBarHandler.GetInstance().GetWorker().IsBusy)
                {
                    GTProgressBarHandler.GetInstance().GetWorker().RunWorkerAsync();
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e);
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.SyncRunning));
            }
            // Runs on both the success and failure paths, so StopSync can be triggered by a
            // shutdown only while Execute is still setting up.
            GTMessenger.Unregister<GTPreShutdownMessage>(this);
            await Task.Delay(1).ConfigureAwait(true);

        }

        /// <summary>
        /// Detaches DoWork and requests cancellation of the shared worker; any failure is ignored.
        /// </summary>
        internal void StopSync(object s, GTPreShutdownMessage preShutdownMessage)
        {
            try
            {
                GTProgressBarHandler.GetInstance().GetWorker().DoWork -= DoWork;
                GTProgressBarHandler.GetInstance().GetWorker().CancelAsync();
            }
            catch {
                // Cosmetic
            }
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // The handler detaches itself on the UI thread, so each attachment in Execute leads to
            // at most one run.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => GTProgressBarHandler.GetInstance().GetWorker().DoWork -= DoWork);
            // A .gitpause file in the root directory skips the sync: the app is marked paused and
            // under construction, and the run ends. The SyncPaused state then makes later Execute
            // calls return early until a run without the file clears it.
            if (File.Exists(Path.Combine(GTAppUtil.GetRootDir(),".gitpause")))
            {
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.SyncPaused));
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.UnderConstruction));
                AppContext.AppStatus.IsTesting = false;
                SendFinishStatus();
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.ProjectSyncerOnly));
                return;
            }
            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.SyncPaused));

            ResetSyncErrors();
            try
            {
                // A missing "destination" entry throws here; the catch logs it and finally still
                // sends the finish status.
                var destination = _context.JobDetail.JobDataMap.Get("destination").ToString();
                // Only the first configured sync server is used, with the Git login the database
                // keeps for this role; the constructor call does the sync itself, and the object
                // is discarded.
                _ = new GARDENOR.Shared.Sync.Impl_V2.GTGitSync(SyncContext.GetSyncServer[0].TxtPath, destination, SutDbContext.Db.GetGitCredentials());
                ShowProgress(GTLangUtil.GetTranslation("Dialog_CreateShortcuts"));
                if (!AppContext.AppStatus.IsTesting)
                {
                    // Falls back to the application name when no desktop link display name is
                    // configured.
                    var appDisplayName = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkDisplayName.IsEmpty()
                        ? GTAppUtil.AppName
                        : ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkDisplayName;
                    // A desktop shortcut is created for every link setting except Disabled.
                    if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().CreateDesktopLink != GTCreateDesktopLinkType.Disabled)
                    {
                        GTShortcutUtil.CreateShortcut(true, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), appDisplayName, "",
                            Path.Combine(destination, GTAppUtil.GetAppSystem()), ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkExecutionPath,
                            arguments: new[] { ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkArguments });
                    }
                    // Registers or removes the startup entry depending on the Autostart setting,
                    // and places or removes the shortcut in the Startup folder the same way.
                    GTShortcutUtil.SetStartup(GTAppUtil.AppName, GTAppUtil.GetExecutable(Path.Combine(destination, GTAppUtil.GetAppSystem())),
                        ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().Autostart);
                    var startupFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                    if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().Autostart == GTYesNo.Yes)
                        GTShortcutUtil.CreateShortcut(false, startupFolderPath, appDisplayName, "", Path.Combine(destination, GTAppUtil.GetAppSystem()),
                            ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkExecutionPath,
                            arguments: new[] { ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DesktopLinkArguments});
                    else
                        GTFileUtil.Delete(GTFileUtil.PathCombine(startupFolderPath, appDisplayName + ".lnk"), silent: true);
                        
                }

                // Detaches again after the sync so the handler is off the worker before any
                // restart request is sent.
                GTDispatcherHelper.CheckBeginInvokeOnUI(() => GTProgressBarHandler.GetInstance().GetWorker().DoWork -= DoWork);
                if (AppContext.AppStatus.Contains(GTAppStates.NeedsRestart))
                {
                    // On an initial sync where the synced executable does not exist, the progress
                    // dialog is closed and the method returns without a restart or success
                    // message; finally still runs.
                    if (!File.Exists(GTAppUtil.GetExecutable(Path.Combine(destination, GTAppUtil.GetAppSystem()))) && AppContext.AppStatus.Contains(GTAppStates.InitSync))
                    {
                        SendProgressClose();
                        return;
                    }
                    SendProgressClose();
                    // Asks for a restart through GARDENOR_Update.exe, located next to the synced
                    // executable, passing the database file name; the meaning of the 5 is defined
                    // by GTRestartMessage.
                    GTMessenger.Send(new GTRestartMessage(5,
                        GTFileUtil.PathCombine(Path.GetDirectoryName(GTAppUtil.GetExecutable(Path.Combine(destination, GTAppUtil.GetAppSystem()))) ?? throw new InvalidOperationException(),
                        "GARDENOR_Update.exe"),
                        Path.GetFileName(SutDbContext.Db.DatabasePath)));

                }
                else
                {
                    SendProgressClose();
                }

                // Timestamps the success with local time in the general "G" format.
                GTMessenger.Send(new GTSuccessSyncMessage($"{DateTime.Now:G}"));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
            finally
            {
                // Reached on every path, so IsTesting, the finish status and ProjectSyncerOnly are
                // reset even after an exception or early return.
                AppContext.AppStatus.IsTesting = false;
                SendFinishStatus();
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.ProjectSyncerOnly));
            }
        }

        private void ResetSyncErrors()
        {
            // Runs only when the run is not a project-syncer-only run.
            if (!AppContext.AppStatus.Contains(GTAppStates.ProjectSyncerOnly))
            {
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.SyncAlertServerUpdate));
            }
        }

        /// <summary>
        /// notify over all stati that the synchronization finished succesfully
        /// </summary>
        private void SendFinishStatus()
        {
            Logger.Info("Finished synchronization");
            Globals.TelemetryProxy.SendStoryLine("Sync_Finished");
            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.ManualSync));
            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.SyncRunning));
            var span = DateTime.UtcNow - _startCopy;
            // Whole seconds are truncated, with a minimum of 1; for example, 0.4 s is reported as
            // 1 and 75.9 s as 75.
            long duration = (long)span.TotalSeconds == 0 ? 1 : (long)span.TotalSeconds;
            // Sent on the UI thread; a failure there is logged at Debug level and not rethrown.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                try
                {
                    GTMessenger.Send(new GTSyncFinishedMessage(duration));
                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                }
            });
            GTProgressBarHandler.GetInstance().DoCancel();
        }

        private void SendProgressClose()
        {
            // The close message is sent only when IsProgressShown is set, matching the condition
            // for showing the dialog.
            if (IsProgressShown)
            {
                GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.Sync));
            }
        }

        /// <summary>
        /// Show message in StatusBar
        /// </summary>
        /// <param name="msg">Message to show</param>
        private void ShowProgress(string msg)
        {
            // Starting from 0, the first 101 calls only update the status bar. The 102nd call sees
            // 101, updates the dialog and resets the counter, and after that every 101st call
            // updates it again.
            if(_slowDownMessages > 100)
            {
                if (IsProgressShown)
                {
                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Sync, msg));
                }
                _slowDownMessages = 0;
            }
            // Interlocked keeps the increment atomic, although the comparison and reset above are
            // not.
            Interlocked.Increment(ref _slowDownMessages);
            // "\n\r" is replaced before "\n", so that pair becomes a single space and the status
            // bar always shows one line.
            StatusBarViewModel.InfoMessage = msg.Replace("\n\r", " ").Replace("\n", " ");
        }
    }
}
