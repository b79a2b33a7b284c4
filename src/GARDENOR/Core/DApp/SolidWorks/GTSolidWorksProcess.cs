/*
 * Runs a SolidWorks project in three stages on a shared process task. Validation sets the project,
 * data and application folders, reads the license server, picks the working directory, sets
 * environment variables and checks borrowing, and it collects a log the whole time. The pre-start
 * stage sets the same environment variables again without logging and runs the pre-start batches.
 * The start stage writes a batch file, launches it through a start behavior, announces the new
 * process id and runs the post-start batches. It reads the working directory stored on the app
 * during validation and falls back to the execution directory when none is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.DApp.SolidWorks.UI;
using GARDENOR.Shared.Logging;
using Microsoft.Win32;
using Shared.DApp;
using Shared.Extensions;
using Shared.Util;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.SolidWorks
{
    public class GTSolidWorksProcess : GTGenericProcessTask<GTSolidWorksApp, IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext>
    {
        protected override void OnDoValidate(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
        {
            GTLogStringBuilder builder = new GTLogStringBuilder();
            builder.AppendLine("**********");
            builder.AppendLine("\tStart configure SolidWorks process environment");
            try
            {

                ProjectDir = prj.Prj.ProjectDir;
                // A data folder that is empty, or that is not rooted after setting resolution, is
                // placed under the global solid_works data folder. For example, "cfg" becomes that
                // folder plus "cfg", while a rooted value such as "D:\swdata" is kept unchanged.
                DataFolder = prj.Prj.DataDir.IsEmpty() || !Path.IsPathRooted(ResolveSetting(prj.Prj.DataDir))
                    ? GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("solid_works"), prj.Prj.DataDir ?? "")
                    : prj.Prj.DataDir;
                ApplicationFolder = "solid_works";

                GetLicenseServer(app);
                // With no startup folder configured, SolidWorks starts in its own execution
                // directory.
                app.WorkingDir = prj.Prj.StartupFolder.IsEmpty()
                    ? app.GetExecutionDir()
                    : prj.Prj.StartupFolder;
                builder.AppendLine($"\tUsing working directory {app.WorkingDir}");
                // Each variable set here is also written to the log builder; OnBeforeDo repeats
                // the same calls without a builder.
                SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "solid_works", builder);
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserConfigDir, builder);
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserConfigDir), builder);
                AddGlobalAndProjectEnvVariables(prj.Prj.ProjectId, prj, app, builder);

                ((GTSolidWorksProject)prj).CheckBorrowing(app);
            }
            catch (Exception ex)
            {
                // Any failure above, including a failed cast of the project to
                // GTSolidWorksProject, becomes validation error ERR-5 with the caught message
                // appended.
                throw new GTValidationException("ERR-5", "Error during validation " + ex.Message, GTErrorObject.GTSeverity.Error);
            }
            finally
            {
                // Runs on success and on failure, so the collected configuration log is stored for
                // the project in both cases.
                builder.AppendLine("**********");
                builder.AppendLine("\tFinished configure SolidWorks process environment");
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GARDENOR.Shared.DApp.Generic.GTProjectType.SolidWorks, builder);
            }
        }

        public override void OnBeforeDo(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
        {
            try
            {
                OnBeforeDo();

                SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "solid_works");
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserConfigDir);
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserConfigDir));
                AddGlobalAndProjectEnvVariables(prj.Prj.ProjectId, prj, app, null);
                DoPreStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works"), "solid_works", false);

            }
            catch (Exception e)
            {
                // Exceptions are only logged, so a failure in environment setup or the pre-start
                // batches does not leave this method.
                Logger.Error(e);
            }
        }

        public override void OnDo(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
        {
            prj.SendProgressDetail("Starting SolidWorks");

            try
            {
                // Create
                string workBatch = GTAppUtil.GetRandomBatchFile();
                string config = GTFileUtil.PathCombine(GTAppUtil.GetTempFolder(), "config.sldreg");
                // The registry import line is written only when a config.sldreg exists in the temp
                // folder and copying is enabled. The stream is opened with append set to false on
                // the freshly named batch file.
                if (File.Exists(config) && prj.SysEnv.CopySldReg == global::Shared.Enums.SUT.GTYesNo.Yes)
                    using (StreamWriter sw = new StreamWriter(workBatch, false, Encoding.ASCII, 65536))
                    {
                        sw.WriteLine($"reg import \"{config}\"");
                    }

                string swArchPath = app.GetExecutionDir(); // Not to Escape here!
                // A value of 1 replaces the SolidWorks executable with the configured external
                // command and its arguments.
                string execFile = prj.Prj.UseExternStart == 1
                    ? $"call \"{prj.Prj.ExternStartCmd}\" {prj.Prj.ExternStartCmdArgs}"
                    : $"call \"{app.GetExecutionFile()}\"";


                // Debug runs use the log configuration directory; otherwise the stored working
                // directory is used, or the unescaped execution directory when none was stored.
                string workingDir = prj.IsDebug ? LogConfigDir : (app.WorkingDir ?? swArchPath);
                GTStartBehavior<GTSolidWorksLicenseContext> startTask = new GTStartBehavior<GTSolidWorksLicenseContext>(prj.Prj.ProjectId, prj.LicenseContext,
                    ResolveSetting(swArchPath), // set working directory to call a detached process
                    workBatch,
                    "SLDWORKS",
                    global::Shared.AppStatus.GTAppStates.SolidWorksFound,
                    "",
                    prj.SendProgressDetail, false);
                string logFile = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), global::Shared.GTAbstractGlobals.LogfileName).Replace("\\", "\\\\");
                var projectPath = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works");
                var standardPath = GTAppUtil.GetStandardFolder("solid_works");
                // Unit folders are added only when units are in use; otherwise an empty list is
                // passed.
                var unitPaths = Globals.UseUnits() ? GTAppUtil.GetCurrentUnitFolders("solid_works").ToList() : new List<string>(0);
                // The user folder is passed only with the advanced extension license and is empty
                // otherwise.
                var userPath = Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder("solid_works") : string.Empty;
                WriteBatchFile(prj.SysEnv.EnableStopBatches == global::Shared.Enums.SUT.GTYesNo.Yes, workingDir, workBatch, execFile, logFile, projectPath, standardPath, unitPaths, userPath, string.Empty, "SolidWorks", true);

                // The last argument is the negation of the stop-batch flag passed to
                // WriteBatchFile above.
                Process.Start(startTask, prj.StarterLicenseContext, prj.SysEnv.EnableStopBatches != global::Shared.Enums.SUT.GTYesNo.Yes);
                // Announces the started process id; when no project group is selected, the default
                // group value is sent.
                global::Shared.Messages.Impl.GTMessenger.Send(new global::Shared.Messages.GTProjectStartMessage(startTask.Pid, GARDENOR.Shared.DApp.Generic.GTProjectType.SolidWorks, prj.CurrentSelectedPrjGroup ?? default));

                DoPostStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works"), "solid_works", false);
            }
            catch (GTHasNoValidLicenseException)
            {
                //ignored do nothing. App not starts due to wrong license
            }

            // Also logged when the missing-license exception was caught, because this line sits
            // outside the try block.
            Logger.Info("SolidWorks started");
        }

        private static void GetLicenseServer(GTSolidWorksApp app)
        {
            var regSolidWorksLicServer = GTRegistryReaderUtil.ReadLocalMachine(@"SOFTWARE\FLEXlm License Manager");
            // Without the FLEXlm key, LicServers keeps its previous value; with the key but
            // without the SW_D_LICENSE_FILE value, it is set to null.
            if (regSolidWorksLicServer == null) return;
            var solidworks_licserver = regSolidWorksLicServer.GetValue("SW_D_LICENSE_FILE")?.ToString();
            app.LicServers = solidworks_licserver;
        }
    }
}
