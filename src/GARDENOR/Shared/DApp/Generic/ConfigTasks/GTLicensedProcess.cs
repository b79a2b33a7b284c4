/*
 * Launches a start file as a licensed external program and links the process it starts to its
 * licence. Start copies the start file and working directory from a GTStartBehavior into
 * StartInfo, creates a missing working directory, checks the licence and passes control to
 * StartProcess. A GTHasNoValidLicenseException from either method ends in one catch, which logs
 * it, closes the component and asks the user with the list of failed licences. StartProcess checks
 * out the licence unless the app is in Education status, starts the file, then polls by process
 * name for a process that was not there before. It can also wait for that process's windows, and
 * it registers the process with the licence manager.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GARDENOR.Context;
using GARDENOR.ValidationContext;

using MahApps.Metro.Controls.Dialogs;

using NLog;

using Shared.AppStatus;
using Shared.DApp;
using Shared.Extensions;
using Shared.License;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Generic.ConfigTasks
{
    public class GTLicensedProcess<Lc> : Process where Lc : GTAbstractLicenseContext
    {
        #region Fields

        /// <summary>
        /// The logger is named after the application type, so entries go to the app-wide log.
        /// </summary>
        private readonly Logger _logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        /// <summary>
        /// The starter context is resolved the first time StarterContext is read, not at
        /// construction.
        /// </summary>
        private readonly Lazy<GTStarterContext> _starterContextLazy =
            GTContextProvider.LazyLoadContext.StarterContext;

        #endregion

        #region Properties

        private GTAppContext AppContext => GTContextProvider.AppContext;

        private GTStarterContext StarterContext => _starterContextLazy.Value;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Exceptions never leave this method: licence failures and all other errors are caught
        /// here, and the finally block runs in both cases.
        /// </summary>
        public void Start(GTStartBehavior<Lc> behavior, GTAbstractLicenseContext starterContext,
            bool delete)
        {
            // StartInfo must be filled before StartProcess calls the parameterless Start, which
            // launches whatever StartInfo holds.
            StartInfo.FileName = behavior.StartBatchFile;
            StartInfo.WorkingDirectory = behavior.WorkingDir;
            try
            {
                // An empty working directory is left as it is; only a named directory that does
                // not exist is created.
                if (!behavior.WorkingDir.IsEmpty() && !GTFileUtil.DirectoryExists(behavior.WorkingDir))
                {
                    Directory.CreateDirectory(behavior.WorkingDir);
                }

                if (StarterContext.LicenseManager.CheckLicense(behavior.LicenseContext, true))
                {
                    StartProcess(behavior, starterContext);
                }
                else
                {
                    // Thrown here so that a failed check and a failed checkout in StartProcess are
                    // handled by the same catch below.
                    throw new GTHasNoValidLicenseException();
                }
            }
            catch (GTHasNoValidLicenseException)
            {
                _logger.Error("No valid license found for {0}", behavior.LicenseContext.ApplicationName);
                Close();
                GTMessenger.Send(new GTAskUserMessage(
                    "Dialog_No_Valid_Lic",
                    "Dialog_No_Valid_Lic_Info",
                    null, behavior.LicenseContext.GetFailedLicenses(),
                    MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
            }
            catch (Exception e)
            {
                _logger.Debug(e);
                _logger.Error("Error while starting {0}. Cause: {1}", behavior.LicenseContext.ApplicationName,
                    e.Message);
                Close();
            }
            finally
            {
                // The start file is deleted only when delete is set and the app is not in Debug
                // status, so in Debug the file stays on disk after the run.
                if (delete && !this.AppContext.AppStatus.Contains(GTAppStates.Debug))
                {
                    GTFileUtil.Delete(behavior.StartBatchFile, true, true);
                }
            }
        }

        #endregion

        #region Methods

        private void StartProcess(GTStartBehavior<Lc> behavior, GTAbstractLicenseContext starterContext)
        {
            EnableRaisingEvents = true;
            // In Education status no licence is checked out; otherwise a failed checkout stops the
            // method before anything is started.
            if (!AppContext.AppStatus.Contains(GTAppStates.Education) &&
                !StarterContext.LicenseManager.CheckOutLicense(behavior.LicenseContext))
            {
                throw new GTHasNoValidLicenseException();
            }

            Start();

            // Without a process name nothing is tracked: no progress message, no status message
            // and no AddProcessToLicContext call.
            if (behavior.ProcessName == null)
            {
                return;
            }

            // Both lists are taken right after Start. The first is kept as the baseline and the
            // second is refreshed on each pass. A process counts as new only when
            // GTProcessComparator finds it missing from the baseline.
            var runningProcesses = Process.GetProcessesByName(behavior.ProcessName);
            var currentRunningProcesses = Process.GetProcessesByName(behavior.ProcessName);
            behavior.SendProgressMessage(behavior.ProgressMessage);

            Close();
            // DoNotSend suppresses the status message.
            if (behavior.FoundStatus != GTAppStates.DoNotSend)
            {
                GTMessenger.Send(new GTAddAppStatus(behavior.FoundStatus, null));
            }

            try
            {
                // Polls every 200 ms while no new process is seen, at most Timeout/200 times; with
                // the default 50000 that is 250 passes, about 50 s.
                for (var i = 0; i < behavior.Timeout / 200 &&
                                currentRunningProcesses
                                    .Except(runningProcesses,
                                        new GTProcessComparator()).Count() == 0;
                    currentRunningProcesses = Process.GetProcessesByName(behavior.ProcessName), i++)
                {
                    // Without splash waiting the loop makes one pass of 1 s and stops, whatever it
                    // has found.
                    if (!behavior.WaitForSplashScreen)
                    {
                        System.Threading.Thread.Sleep(1000);
                        break;
                    }

                    System.Threading.Thread.Sleep(200);
                }

                // If no process with that name exists at all, the licence context is updated with
                // a null process.
                if (currentRunningProcesses.Length == 0)
                {
                    StarterContext.LicenseManager.AddProcessToLicContext(
                        behavior.LicenseContext,
                        starterContext,
                        null);
                    return;
                }

                // ElementAt(0) throws when processes exist but none of them is new; the catch
                // below logs that only at debug level, so in that case no process is registered.
                var newProcesses = currentRunningProcesses
                    .Except(runningProcesses, new GTProcessComparator()).ElementAt(0);
                WaitForSplashScreen(behavior, newProcesses);
                StarterContext.LicenseManager.AddProcessToLicContext(
                    behavior.LicenseContext,
                    starterContext,
                    newProcesses);
            }
            catch (Exception e)
            {
                _logger.Debug(e);
            }
        }

        /// <summary>
        /// Polls the process's open windows every 100 ms until there are more than ScreenCount or
        /// Timeout/100 passes have run; with ScreenCount 1 and Timeout 50000 it waits for a second
        /// window for up to 500 passes, about 50 s.
        /// </summary>
        private void WaitForSplashScreen(GTStartBehavior<Lc> behavior, Process runningProcesses)
        {
            if (!behavior.WaitForSplashScreen)
            {
                return;
            }

            try
            {
                var windowList = GTWindowHandleInfoUtil
                    .GetOpenWindowsFromPid(runningProcesses.Id);
                var i = 0;
                while (i < behavior.Timeout / 100 && windowList.Count <= behavior.ScreenCount)
                {
                    System.Threading.Thread.Sleep(100);
                    windowList = GTWindowHandleInfoUtil
                        .GetOpenWindowsFromPid(runningProcesses.Id);
                    i++;
                }
            }
            catch (Exception e)
            {
                // An error here is logged with the exit code if the process has already ended, and
                // with the exception otherwise; nothing is rethrown.
                if (runningProcesses.HasExited)
                {
                    _logger.Error("Process has exited with code: {0}", runningProcesses.ExitCode);
                }
                else
                {
                    _logger.Error(e, "Error while waitng for Splashscreen.");
                }
            }
        }

        #endregion
    }
}
