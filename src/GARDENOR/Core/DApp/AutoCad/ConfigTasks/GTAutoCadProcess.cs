/*
 * Prepares and launches an AutoCAD-family process for a project in three phases that the app calls
 * in turn. Validation resolves the data and working folders and logs the environment setup. The
 * before-start phase reapplies the environment variables and runs pre-start batches. The start
 * phase writes a randomly named batch file, launches it, announces the process id and runs
 * post-start batches. The working directory chosen during validation is kept on the app and read
 * again at start.
 */
using System.Collections.Generic;
using System.Linq;

using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.AutoCad.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.Logging;
using Database.Model.Templates.System;
using AutoProjectApp.DApp;

using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;

namespace GARDENOR.Core.DApp.AutoCad.ConfigTasks
{
    public class GTAutoCadProcess : GTGenericProcessTask<GTAutoCadApp, IGTAcadProject, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoProjectLicenseContext>
	{
        /// <summary>
        /// Any failure in the try block is rethrown as an ERR-5 validation exception carrying the
        /// original message. The finally block still closes the log block and hands it to the
        /// project logger, so a failed validation is logged too.
        /// </summary>
        protected override void OnDoValidate(IGTBasicProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoProjectLicenseContext> prj, GTAutoCadApp app)
        {
            var appKey = app.AppDefinition.AppId;
            var logSb = new GTLogStringBuilder();
            logSb.AppendLine("**********");
            logSb.AppendLine($"\tStart configure {appKey.GetStringAttribute()} process environment");
            try
            {
                ProjectDir = prj.Prj.ProjectDir;
                // A non-empty DataDir that resolves to a rooted path is kept as written, not in
                // its resolved form. Otherwise it is taken relative to the auto_cad data folder:
                // DataDir "projA" becomes that folder combined with "projA", and a null DataDir is
                // combined as an empty string.
                var dataDir = !GTExtensions.IsEmpty(prj.Prj.DataDir) && System.IO.Path.IsPathRooted(ResolveSetting(prj.Prj.DataDir)) ?
					prj.Prj.DataDir : GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("auto_cad"), prj.Prj.DataDir??"");

                DataFolder = dataDir;
                ApplicationFolder = "auto_cad";
                // An empty StartupFolder falls back to the executable's directory; OnDo later
                // reads this value as its working directory.
                app.WorkingDir = GTExtensions.IsEmpty(prj.Prj.StartupFolder) ? app.GetExecutionDir() : prj.Prj.StartupFolder;
                logSb.AppendLine($"\tUsing working directory {app.WorkingDir}");

                SetSutEnvVariables(prj, this.ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>(), app, "auto_cad", logSb);
                AddGlobalAndProjectEnvVariables(prj.Prj.ProjectId, prj, app, logSb);
            }
            catch (Exception ex)
            {
                throw new GTValidationException("ERR-5", $"Error during validation {ex.Message}", GTErrorObject.GTSeverity.Error);
            }
            finally
            {
                logSb.AppendLine("**********");
                logSb.AppendLine($"\tFinished configure {appKey.GetStringAttribute()} process environment");
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.AutoCad, logSb);
            }
		}

        /// <summary>
        /// Exceptions are logged and swallowed, so a failed environment setup or pre-start batch
        /// does not stop the start that follows.
        /// </summary>
        public override void OnBeforeDo(IGTBasicProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoProjectLicenseContext> prj, GTAutoCadApp app)
        {
            try
            {
                this.OnBeforeDo();
                SetSutEnvVariables(prj, ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>(), app, "auto_cad");
                AddGlobalAndProjectEnvVariables(prj.Prj.ProjectId, prj, app);
                DoPreStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "auto_cad"), "auto_cad");
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

		public override void OnDo(IGTBasicProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoProjectLicenseContext> prj, GTAutoCadApp app)
		{
            var appKey = app.AppDefinition.AppId;
            prj.SendProgressDetail("Starting " + appKey.GetStringAttribute());
            try
            {
                string batchFilename = GTAppUtil.GetRandomBatchFile();
                string autoCadDir = app.GetExecutionDir();
                string startCmd = prj.Prj.UseExternStart == 1 ? $"call \"{prj.Prj.ExternStartCmd}\" {prj.Prj.ExternStartCmdArgs}" : app.AppDefinition.GetAutoCadStartString();
                // Debug runs work in the log config folder. Otherwise ?? binds tighter than ?:, so
                // a null WorkingDir falls back to the AutoCAD directory.
                string workDir = prj.IsDebug ? LogConfigDir : app.WorkingDir ?? autoCadDir;

                var startInfo =
                    new GTStartBehavior<GTAutoProjectLicenseContext>(prj.Prj.ProjectId, prj.LicenseContext,
                        ResolveSetting(autoCadDir), batchFilename, "acad", GTAppStates.AutoCadFound, "",
                        prj.SendProgressDetail, false);
                // Each backslash is doubled before the path goes into the batch file, so
                // C:\Home\app.log becomes C:\\Home\\app.log.
                var logFile = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName).Replace("\\", "\\\\");
                var projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "auto_cad");
                var standardFolder = GTAppUtil.GetStandardFolder("auto_cad");
                // Unit folders are passed only when units are in use, and the user folder only
                // with the advanced extension license; otherwise an empty list or empty string is
                // used.
                var unitFolders = Globals.UseUnits() ? GTAppUtil.GetCurrentUnitFolders("auto_cad").ToList() : new List<string>();
                var userFolder = Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder("auto_cad") : string.Empty;

                // The batch file has to be written before Process.Start because the start behavior
                // names it; the process id is read only after the start.
                WriteBatchFile(false, workDir, batchFilename, startCmd, logFile, projectFolder, standardFolder, unitFolders, userFolder, string.Empty, appKey.GetStringAttribute(), false);
                Process.Start(startInfo, prj.StarterLicenseContext, false);
                GTMessenger.Send(new GTProjectStartMessage(startInfo.Pid, GTProjectType.AutoCad, prj.CurrentSelectedPrjGroup.GetValueOrDefault()));

                DoPostStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "auto_cad"), "auto_cad");
            }
            catch(GTHasNoValidLicenseException)
            {
            }

            // This line is also reached when no valid license was found, since that exception is
            // caught above and ignored; other exceptions leave before it.
            Logger.Info("{0} started", appKey.GetStringAttribute());
        }
    }
}
