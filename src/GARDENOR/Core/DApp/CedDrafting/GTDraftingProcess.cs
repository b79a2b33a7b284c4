/*
 * Configures the environment for a Drafting project and starts the program. OnDoValidate sets the
 * folder names and environment variables and writes each step to a log buffer. OnBeforeDo sets the
 * working directory, repeats the variable setup with a null buffer and then resolves the
 * variables. OnDo writes a randomly named batch file that calls the executable with the project,
 * standard, unit and user folders, starts it through GTStartBehavior, and then broadcasts a
 * project start message.
 */
using AutoProjectApp.DApp;
using GARDENOR.Shared.DApp.CedDrafting.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using Database.Model.Templates.System;
using Shared;
using Shared.Const;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Core.DApp.CedDrafting
{
    public class GTDraftingProcess : GTGenericProcessTask<GTDraftingApp, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTAutoProjectLicenseContext>
    {

        protected override void OnDoValidate(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj, GTDraftingApp app)
        {
            var buf = new GTLogStringBuilder();
            buf.AppendLine("**********");
            buf.AppendLine("\tStart configure Drafting process environment");
            // The three folder names are set before any of the environment calls below run.
            ProjectDir = "ced_drafting";
            DataFolder = "ced_drafting";
            ApplicationFolder = "ced_drafting";
            SetEnvsFromPrj(prj.Prj, buf);
            SetEnvsUserAlias(buf);
            SetEnvironmentVariable("GARDENOR_PROJECT_NAME", prj.Prj.TxtProjectName, buf);
            // The project folder is built from the fixed name ced_drafting for both arguments, not
            // from the project name set just above.
            SetEnvironmentVariable("GARDENOR_PROJECT_DIR", GTAppUtil.GetProjectFolder("ced_drafting", "ced_drafting"), buf);
            SetEnvironmentVariable("GARDENOR_PROJECT_DIR_NAME", "ced_drafting", buf);
            SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "ced_drafting", buf);
            AddGlobalAndProjectEnvVariables(prj.Prj.IntProjectId, prj, app, buf);
        }

        public override void OnBeforeDo(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj, GTDraftingApp app)
        {
            // Debug projects start in the log configuration directory. All other projects start in
            // the install path read from the registry.
            Process.StartInfo.WorkingDirectory = prj.IsDebug ? LogConfigDir : app.GetExecutionDir();
            OnBeforeDo();
            // These are the same calls as in OnDoValidate, but null is passed where OnDoValidate
            // passes its log buffer.
            SetEnvsFromPrj(prj.Prj, null);
            SetEnvsUserAlias(null);
            SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "ced_drafting", null);
            AddGlobalAndProjectEnvVariables(prj.Prj.IntProjectId, prj, app, null);
            // Runs only after every variable above has been set.
            ResolveEnvVariables();
        }

        public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj, GTDraftingApp app)
        {
            prj.SendProgressDetail("Starting CoCreate Drafting");
            var randomBatchFile = GTAppUtil.GetRandomBatchFile();

            // If any step in this block throws GTHasNoValidLicenseException, the method returns
            // without an error, and no start message or start log entry is produced.
            try
            {
                var startBehavior = new GTStartBehavior<GTAutoProjectLicenseContext>(prj.Prj.IntProjectId, prj.LicenseContext, null, randomBatchFile, "me10f",
                    global::Shared.AppStatus.GTAppStates.DraftingFound, "", prj.SendProgressDetail, false, 50000, 1);
                var workingDir = app.GetExecutionDir();
                Logger.Info("Working directory: {0}", workingDir);
                Logger.Debug("Start batch : {0}", randomBatchFile);
                // Every backslash is doubled, so C:\Users\a\log becomes C:\\Users\\a\\log before
                // it is written into the batch file.
                var logFolder = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName).Replace("\\", "\\\\");
                var projectFolder = GTAppUtil.GetProjectFolder("ced_drafting", "ced_drafting");
                var standardFolder = GTAppUtil.GetStandardFolder("ced_drafting");
                // Unit folders are read only when units are in use. Otherwise an empty list is
                // passed.
                IList<string> unitFolders = Globals.UseUnits() ? GTAppUtil.GetCurrentUnitFolders("ced_drafting").ToList() : new List<string>(0);
                // A user folder is passed only when advanced extension licensing is present.
                // Otherwise an empty string is passed.
                var usersFolder = Globals.HasAdvExtLic
                    ? GTAppUtil.GetCurrentUserFolder("ced_drafting")
                    : string.Empty;
                // The executable path is quoted inside the call command, so the batch line still
                // works when the install path contains spaces.
                WriteBatchFile(false, workingDir, randomBatchFile, $"call \"{app.GetExecutionFile()}\"", logFolder, projectFolder, standardFolder, unitFolders,
                               usersFolder, string.Empty, "Creo Elements/Direct Drafting", false);

                // Doubled separators are collapsed and trailing ones removed, so a;;b; becomes
                // a;b.
                Process.StartInfo.EnvironmentVariables["PATH"] =
                    Process.StartInfo.EnvironmentVariables["PATH"]!.Replace(";;", ";").TrimEnd(';');
                Process.Start(startBehavior, prj.StarterLicenseContext, false);

                // The start message carries the project id, the auto project type and the selected
                // group, or that group's default value when none is selected.
                GTMessenger.Send(new GTProjectStartMessage(prj.Prj.IntProjectId, GTProjectType.AutoProject, prj.CurrentSelectedPrjGroup.GetValueOrDefault()));
                Logger.Info("CoCreate Drafting started");
            }
            catch (GTHasNoValidLicenseException)
            {
            }
        }
    }
}
