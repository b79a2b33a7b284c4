/*
 * Base class for a file syncher that runs in three phases: DoCheckRequirements, then
 * DoPrepareWork, then DoWork. Each phase is driven by a caller-supplied CountdownEvent, and
 * FinishedTask signals that event once in the phase's finally block. DoCheckRequirements creates
 * the GTSyncWorker that the later phases and the protected search helpers delegate to, so it must
 * be called first. The Disabled flag is recalculated in each phase from the worker's lock-file
 * check. The subclass's CheckFilesToCopy runs only in the prepare phase, and only while the
 * syncher is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARDENOR.ValidationContext;
using Shared;
using Shared.AppStatus;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Sync
{
    public abstract class GTGenericFileSyncher<Sh, Th> : GTAbstractFileSyncer where Sh : IGTSyncFileReadHandler
                                                                               where Th : IGTSyncFileWriteHandler
    {
        /// <summary>
        /// The logger is named after GTAbstractFileSyncer rather than the concrete type, so every
        /// subclass writes under the same logger name.
        /// </summary>
        protected readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTAbstractFileSyncer).ToString());
        /// <summary>
        /// This app state is passed to the worker as its running flag, and a remove message for it
        /// is sent when DoWork ends, fails or is stopped.
        /// </summary>
        private readonly GTAppStates _syncRunningFlag;
        /// <summary>
        /// Overwritten by each phase with that phase's countdown, so FinishedTask and Stop always
        /// signal the event of the most recent call.
        /// </summary>
        private CountdownEvent _doneEvent;

        /// <summary>
        /// Stays null until DoCheckRequirements runs, so any helper below called earlier fails on
        /// the null worker.
        /// </summary>
        protected GTSyncWorker<Sh, Th> SyncWorker;

        protected GTGenericFileSyncher(string name, GTAppStates syncRunningFlag = GTAppStates.SystemSyncRunning) : base(name)
        {
            _syncRunningFlag = syncRunningFlag;
        }

        protected virtual void CheckRequirements()
        {
            // True only when the app is in Admin state without ManualSync. In the base version
            // this assignment replaces the lock-file result that DoCheckRequirements set just
            // before.
            Disabled = AppContext.AppStatus.Contains(GTAppStates.Admin) 
                && !AppContext.AppStatus.Contains(GTAppStates.ManualSync);
        }

        /// <summary>
        /// GetFiles is called before GetDifferences on the same worker, with the caller's folder
        /// options passed straight through.
        /// </summary>
        protected virtual void FindDifferences(bool rootFolderIncluded = false, bool checkForNoSubDirs = false)
        {
            SyncWorker.GetFiles(rootFolderIncluded, checkForNoSubDirs);
            SyncWorker.GetDifferences();
        }

        protected void GetFiles(bool rootFolderIncluded = false, bool checkForNoSubDirs = false)
        {
            SyncWorker.GetFiles(rootFolderIncluded, checkForNoSubDirs);
        }

        protected void SearchExplicitFolder(string serverSoftwarePath, string clientSoftwarePath)
        {
            SyncWorker.SearchExplicitFolder(Name, serverSoftwarePath, clientSoftwarePath);
        }

        protected void SearchExplicitFolderRecursive(string pathInCadDepot, string pathInCadPool)
        {
            SyncWorker.SearchExplicitFolderRecursive(Name, pathInCadDepot, pathInCadPool);
        }
        protected void SearchFoldersRecursiveWithExcludeList(List<string> excludedDirectories, bool unknownFolder = true)
        {
            SyncWorker.SearchFoldersRecursiveWithExcludeList(excludedDirectories, unknownFolder);
        }

        protected void SearchGivenFolders(IEnumerable<string> list, List<string> excludeList = null)
        {
            SyncWorker.SearchGivenFolders(list, excludeList);
        }

        /// <summary>
        /// Called by DoPrepareWork only when the syncher is enabled and the restart/init-sync skip
        /// does not apply.
        /// </summary>
        protected abstract void CheckFilesToCopy();

        public override void DoCheckRequirements(string source, string destination, GTFileSyncer syncher, CountdownEvent doneEvent)
        {
            try
            {
                _doneEvent = doneEvent;
                Syncher = syncher;
                // The worker receives this syncher's Stop method, so the worker can end the phase
                // through the same path as an external stop.
                SyncWorker = new GTSyncWorker<Sh, Th>(Name, Stop, Syncher, source, destination);
                Logger.Debug("Starting Check requirements Task Syncer for {0}", Name);
                Disabled = SyncWorker.CheckForLockFile();
                CheckRequirements();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
            finally
            {
                Logger.Debug("Finished Check requirements Task on Syncer for {0}", Name);
                FinishedTask();
            }
        }

        public override void DoPrepareWork(CountdownEvent doneEvent)
        {
            _doneEvent = doneEvent;
            try
            {
                // The |= keeps a syncher disabled if DoCheckRequirements or its CheckRequirements
                // already disabled it, even when the lock file is now absent.
                Disabled |= SyncWorker.CheckForLockFile();
                Logger.Info("Syncher {0} turned {1}.", Name, Disabled ? "off" : "on");
                // During an initial sync that needs a restart, the comparison is skipped unless
                // the concrete type implements IGTFileSyncher; the return still signals through
                // finally.
                if (AppContext.AppStatus.Contains(GTAppStates.NeedsRestart)
                    && AppContext.AppStatus.Contains(GTAppStates.InitSync)
                    && !GetType().GetInterfaces().Contains(typeof(IGTFileSyncher)))
                {
                    return;
                }
                if (Disabled)
                {
                    Logger.Debug("Disable Compare Task Syncer for {0}", Name);
                    return;
                }

                Logger.Debug("Starting Compare Task Syncer for {0}", Name);
                CheckFilesToCopy();
            }
            catch (Exception exception)
            {
                // A thread abort is logged at Info level instead of Error.
                if (exception is ThreadAbortException)
                {
                    Logger.Info("Synchronization {0} aborted, no folders to handle on server", Name);
                }
                else
                {
                    Logger.Error(exception);
                }
            }
            finally
            {
                Logger.Debug("Finished Compare Task on Syncer for {0}", Name);
                FinishedTask();
            }
        }

        public override void DoWork(CountdownEvent doneEvent)
        {
            try
            {
                _doneEvent = doneEvent;
                // A plain assignment: in this phase only the lock file decides whether the copy
                // runs, regardless of the earlier checks.
                Disabled = SyncWorker.CheckForLockFile();
                if (Disabled)
                {
                    return;
                }
                SyncWorker.DoWork(_syncRunningFlag, Stop, AlwaysUseCheckSum);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                GTMessenger.Send(new GTRemoveAppStatus(_syncRunningFlag));
            }
            finally
            {
                Logger.Debug("Finished Sync Task on Syncer for {0}", Name);
                // Sent on every exit, including the disabled early return.
                GTMessenger.Send(new GTRemoveAppStatus(_syncRunningFlag));
                FinishedTask();
            }
        }

        public override void Stop()
        {
            GTMessenger.Send(new GTRemoveAppStatus(_syncRunningFlag));
            try
            {
                // Signals the countdown and interrupts the calling thread. Any exception, such as
                // a null event before the first phase or signalling a count already at zero, is
                // swallowed.
                _doneEvent.Signal();
                Thread.CurrentThread.Interrupt();
            }
            catch { }
        }

        /// <summary>
        /// A failed Signal, for example when Stop has already brought the count to zero, is logged
        /// at Debug level and not rethrown.
        /// </summary>
        private void FinishedTask()
        {
            try
            {
                _doneEvent.Signal();
            }
            catch (Exception e)
            {
                Logger.Debug(e);
            }
        }
    }
}
