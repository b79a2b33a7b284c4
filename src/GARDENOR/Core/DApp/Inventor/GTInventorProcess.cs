/*
 * Sets up the Inventor process environment and launches Inventor through a generated batch file.
 * OnDoValidate resolves the data folder and working directory, sets environment variables, and
 * records each step in the project log. OnBeforeDo repeats the same variable setup without logging
 * and then runs the pre-start batches. OnDo builds the command line, writes the batch, starts it
 * through a GTStartBehavior, announces the new process id and runs the post-start batches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DApp.Inventor.UI;
using GARDENOR.Shared.Logging;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Core.DApp.Inventor
{
    public class GTInventorProcess : GTGenericProcessTask<GTInventorApp, IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler, GTInventorLicenseContext>
    {
        protected override void OnDoValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
        {
            // The builder gathers every step's log line, and the finally block hands it to the
            // project logger, so the log is written even when validation fails.
            var sb = new GTLogStringBuilder();
            sb.AppendLine("**********");
            sb.AppendLine("\tStart configure Inventor process environment");

            try
            {
                ProjectDir = prj.Prj.ProjectDir;

                // set working and data directory
                var datafolder = !string.IsNullOrEmpty(prj.Prj.DataDir) &&
                                 Path.IsPathRooted(ResolveSetting(prj.Prj.DataDir))
                    ? prj.Prj.DataDir
                    : GTFileUtil.PathCombine(
                        GTAppUtil.GetDataFolder("inventor"),
                        prj.Prj.DataDir == null ? "" : prj.Prj.DataDir);

                // A non-empty DataDir whose resolved form is rooted is stored unresolved.
                // Otherwise it is combined with the "inventor" data folder, and a null DataDir
                // counts as "". For example, "data" ends up inside that folder.
                DataFolder = datafolder;
                ApplicationFolder = "inventor";

                // set working dir
                app.WorkingDir = string.IsNullOrEmpty(prj.Prj.StartupFolder) ? app.GetExecutionDir() : prj.Prj.StartupFolder;
                sb.AppendLine($"\tUsing working directory {app.WorkingDir}");

                // set standard env vars
                SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "inventor", sb);

                // set user config dir var
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserConfigDir, sb);
                // The plain variable keeps the raw setting, while the ESCAPED one holds the value
                // after app.ResolveSetting.
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserConfigDir), sb);

                // set global & project variables
                AddGlobalAndProjectEnvVariables(prj.Prj.ProjectId, prj, app, sb);

                // set GARDENOR vars coming from project, but also used by the utility
                SetEnvironmentVariable("GARDENOR_USE_INVENTOR_READONLY", prj.Prj.UseReadOnlyMode == GTYesNo.Yes ? "1" : "0", sb);

                SetEnvironmentVariable("GARDENOR_INVENTOR_CONTENT_DIR", prj.Prj.ContentCenterDir, sb);
            }
            catch (Exception validationException)
            {
                // Any failure becomes a GTValidationException with code ERR-5 and the original
                // message appended. The finally block still closes and submits the log before it
                // propagates.
                throw new GTValidationException("ERR-5", "Error during validation " + validationException.Message, GTErrorObject.GTSeverity.Error); // ERR: throwing up to gui
            }
            finally
            {
                sb.AppendLine("**********");
                sb.AppendLine("\tFinished configure Inventor process environment");
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor, sb);
            }
        }

        /// <summary>
        /// Mirrors the variable setup of OnDoValidate without a log builder. Any exception here is
        /// only logged, so the caller goes on to OnDo regardless.
        /// </summary>
        public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
        {
            try
            {
                OnBeforeDo();

                // set standard env vars
                SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "inventor");

                // set user config dir var
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserConfigDir);
                SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserConfigDir));

                // set global & project variables
                AddGlobalAndProjectEnvVariables(prj.Prj.ProjectId, prj, app);

                // set GARDENOR vars coming from project, but also used by the utility
                SetEnvironmentVariable("GARDENOR_USE_INVENTOR_READONLY", prj.Prj.UseReadOnlyMode == GTYesNo.Yes ? "1" : "0");

                SetEnvironmentVariable("GARDENOR_INVENTOR_CONTENT_DIR", prj.Prj.ContentCenterDir);

                // Runs only after all variables above have been set.
                DoPreStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor"), "inventor");
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        public override void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
        {
            prj.SendProgressDetail("Starting Inventor");
            try
            {
                var batchFile = GTAppUtil.GetRandomBatchFile();


                // Only a Custom UI location writes this customization-import line. The writer
                // overwrites any existing content, uses ASCII and is disposed before the batch is
                // used further.
                if (prj.SysEnv.UiLocation == GTInvConfigFileLocation.Custom)
                {
                    // use awesome codeblock to make sure a file is written and is flushed & closed.
                    using (StreamWriter streamWriter = new StreamWriter(batchFile, false, Encoding.ASCII, 65536))
                    {
                        streamWriter.WriteLine(@"Inventor.exe /IMPORTCUSTOMIZATIONS=""" + GTFileUtil.PathCombine(prj.SysEnv.UiPath, "InventorCustomization.xml") + @""" /INSTALL");
                    }
                }

                // Stays empty unless the config location is Custom. In that case it adds an
                // /IMPORTOPTIONS pointing to UserApplicationOptions.xml under ConfigPath.
                var importSettings = prj.SysEnv.ConfigLocation == GTInvConfigFileLocation.Custom ? @"/IMPORTOPTIONS=""" + GTFileUtil.PathCombine(prj.SysEnv.ConfigPath, "UserApplicationOptions.xml") + @"""" : string.Empty;

                // The project file is quoted after /pf, and the language is given as a
                // three-letter ISO code.
                Process.StartInfo.Arguments = $"/pf\"{app.PrjFile}\" /language={prj.Prj.Lang.GetIsoThreeLetterCode()} {importSettings}";

                var executionDir = app.GetExecutionDir();
                var execFile = prj.Prj.UseReadOnlyMode == GTYesNo.Yes
                    ? app.GetReadOnlyExecutionFile()
                    : app.GetExecutionFile();

                // With UseExternStart set to 1, the external command runs with only its own
                // arguments, and the Inventor arguments built above are not passed.
                var cmd = prj.Prj.UseExternStart == 1
                        ? $@"call ""{prj.Prj.ExternStartCmd}"" {prj.Prj.ExternStartCmdArgs}"
                        : $@"call ""{execFile}"" {Process.StartInfo.Arguments}";

                // Because ?: binds looser than ??, debug mode always uses LogConfigDir. Otherwise
                // app.WorkingDir is used, falling back to executionDir when it is null.
                var workingDir = prj.IsDebug ? LogConfigDir : app.WorkingDir ?? executionDir;

                // Progress messages during startup are routed back through prj.SendProgressDetail.
                var behavior = new GTStartBehavior<GTInventorLicenseContext>(
                    prj.Prj.ProjectId,
                    prj.LicenseContext,
                    ResolveSetting(executionDir),
                    batchFile,
                    "Inventor",
                    GTAppStates.InventorFound,
                    string.Empty,
                    prj.SendProgressDetail,
                    false,
                    50000);

                var logFile = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName)
                    .Replace(@"\", @"\\");
                var projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");
                var standardDir = GTAppUtil.GetStandardFolder("inventor");
                // Unit folders are listed only when units are in use, and the account folder only
                // with HasAdvExtLic. Otherwise they are empty, and stopBatch is always empty.
                var unitDirs = Globals.UseUnits()
                    ? GTAppUtil.GetCurrentUnitFolders("inventor").ToList()
                    : new List<string>(0);
                var accountFolder = Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder("inventor") : string.Empty;
                var stopBatch = string.Empty;

                WriteBatchFile(
                    prj.SysEnv.EnableStopBatches == GTYesNo.Yes,
                    workingDir,
                    batchFile,
                    cmd,
                    logFile,
                    projectDir,
                    standardDir,
                    unitDirs,
                    accountFolder,
                    stopBatch,
                    "Inventor",
                    true);

                // behavior.Pid is read right after this call for the start message.
                Process.Start(behavior, prj.StarterLicenseContext, false);

                GTMessenger.Send(new GTProjectStartMessage(behavior.Pid, GTProjectType.Inventor,
                    prj.CurrentSelectedPrjGroup ?? default));

                DoPostStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor"), "inventor");
            }
            catch (GTHasNoValidLicenseException)
            {
            }

            // A GTHasNoValidLicenseException skips the message and the post-start batches but
            // still reaches this line. Any other exception propagates and skips it.
            Logger.Info("Inventor started");
        }
    }
}
