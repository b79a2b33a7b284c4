/*
 * Prepares and launches a free-style external program for a project. OnDoValidate records the
 * project and data folders, logs and sets environment variables, and repairs an empty or missing
 * working directory by using the user home. It also flags an error on the app when a rooted
 * executable path does not exist. OnBeforeDo picks the working directory, repeats the environment
 * setup without a log and resolves the variables. OnDo writes a batch file that calls the
 * executable with the project's arguments, starts the process through a start behavior and
 * announces the start to the messenger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.FreeStyle.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.Logging;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Core.DApp.FreeStyle.ConfigTasks
{
	public class GTFreeStyleProcess : GTGenericProcessTask<GTFreeStyleApp, GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler, GTFreeStyleLicenseContext>
	{

		protected override void OnDoValidate(
				IGTBasicProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleLicenseContext> prj, GTFreeStyleApp app)
		{
			// In the admin state validation returns at once, so none of the folders or environment
			// variables below are set on that path.
			if (AppContext.AppStatus.Contains(GTAppStates.Admin)) return;

			ProjectDir = prj.Prj.ProjectDir;

			// A data directory that is rooted once settings are resolved is kept as written;
			// otherwise it is placed under the "application" data folder, with null treated as
			// empty. For example, DataDir "data" becomes the "application" data folder combined
			// with "data".
			var dataFolder = !prj.Prj.DataDir.IsEmpty() && Path.IsPathRooted(ResolveSetting(prj.Prj.DataDir)) ?
					prj.Prj.DataDir :
					GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("application"), prj.Prj.DataDir ?? "");

			DataFolder = dataFolder;
			ApplicationFolder = "application";

			var log = new GTLogStringBuilder();
			log.AppendLine("**********");
			log.AppendLine("\tStart configure process environment for apps project");

			SetEnvsFromPrj(prj.Prj, log);
			SetEnvsUserAlias(log);
			SetEnvironmentVariable("GARDENOR_PROJECT_NAME", prj.Prj.ProjectName, log);
			SetEnvironmentVariable("GARDENOR_PROJECT_DIR", GTAppUtil.GetProjectFolder(ApplicationFolder, ApplicationFolder), log);
			SetEnvironmentVariable("GARDENOR_PROJECT_DIR_NAME", ApplicationFolder, log);

			SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, ApplicationFolder, log);
			AddGlobalAndProjectEnvVariables(prj.Prj.IntId, prj, app, log);

			// An unset working directory becomes the user home. A set directory that does not
			// exist also falls back to the user home, with a warning.
			if (Process.StartInfo.WorkingDirectory.IsEmpty())
			{
				Process.StartInfo.WorkingDirectory = GTAppUtil.GetUserHome();
			}
			else if (!GTFileUtil.DirectoryExists(Process.StartInfo.WorkingDirectory))
			{
				Logger.Warn("Working Directory {0} for project {1} not found, fall back to {2}",
					Process.StartInfo.WorkingDirectory, prj.Prj.ProjectName, GTAppUtil.GetUserHome());

				Process.StartInfo.WorkingDirectory = GTAppUtil.GetUserHome();
			}

			// Only rooted paths are checked, so a bare executable name passes this check. A
			// missing file is recorded as an error on the app rather than thrown.
			var execFile = app.ResolveSetting(app.GetExecutionFile());

			if (Path.IsPathRooted(execFile) && !File.Exists(execFile))
			{
				app.SetError(new GTErrorObject("-2", "Executable not found", GTErrorObject.GTSeverity.Error));
			}
		}

		public override void OnBeforeDo(
				IGTBasicProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleLicenseContext> prj, GTFreeStyleApp app)
		{
			// In debug mode the process starts in LogConfigDir, otherwise in the app's execution
			// directory. GTFreeStyleApp returns the current directory when its definition has
			// none.
			Process.StartInfo.WorkingDirectory = prj.IsDebug ?
					LogConfigDir :
					app.GetExecutionDir();

			OnBeforeDo();

			SetEnvsFromPrj(prj.Prj);
			SetEnvsUserAlias();
			SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, ApplicationFolder);
			AddGlobalAndProjectEnvVariables(prj.Prj.IntId, prj, app);

			// Called last so it sees every variable set by the calls above.
			ResolveEnvVariables();
		}

		public override void OnDo(
				IGTBasicProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleLicenseContext> prj, GTFreeStyleApp app)
		{
			prj.SendProgressDetail("Starting FreeStyle");

			var batFilePath = GetTempFile();

			var execFile = app.ResolveSetting(app.GetExecutionFile());
			var execDir = app.ResolveSetting(app.GetExecutionDir());

			Logger.Info("Starting with command {0}", execFile);
			Logger.Info("Starting with command args {0}", prj.Prj.CommandArgs);
			Logger.Info("Working directory: {0}", execDir);
			Logger.Info("Start batch : {0}", batFilePath);

			// Collapses doubled separators and drops a trailing one, so "C:\a;;C:\b;" becomes
			// "C:\a;C:\b".
			Process.StartInfo.EnvironmentVariables["PATH"] =
					Process.StartInfo.EnvironmentVariables["PATH"].Replace(";;", ";").TrimEnd(';');

			Process.StartInfo.Arguments = prj.Prj.CommandArgs;

			// A GTHasNoValidLicenseException ends OnDo silently: neither the start message nor the
			// "FreeStyle started" log entry is sent.
			try
			{
				// Backslashes are doubled before the path goes into the batch file, so
				// C:\Users\x\log becomes C:\\Users\\x\\log.
				var logFile = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), global::Shared.GTAbstractGlobals.LogfileName).Replace("\\", "\\\\");

				var behavior = new GTStartBehavior<GTFreeStyleLicenseContext>(prj.Prj.IntId,
						prj.LicenseContext, ResolveSetting(execDir), batFilePath,
						string.Empty, GTAppStates.DoNotSend,
						"", prj.SendProgressDetail);

				var projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "application");
				var projectFolderBase = GTAppUtil.GetStandardFolder("application");
				// Unit folders are collected only when units are in use, and the user folder only
				// with the advanced extension license; otherwise an empty list or string is
				// passed.
				var currentUnitFolders = Globals.UseUnits() ? GTAppUtil.GetCurrentUnitFolders("application").ToList() : new List<string>(0);
				var currentUserFolder = Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder("application") : string.Empty;
				// Only the executable is quoted so that paths with spaces survive; the arguments
				// are appended as they are. For example, C:\Tools\app.exe with "-x" gives call
				// "C:\Tools\app.exe" -x.
				var execLine = "call \"" + execFile + "\" " + prj.Prj.CommandArgs;

				WriteBatchFile(false, execDir, batFilePath, execLine, logFile, projectFolder, projectFolderBase, currentUnitFolders,
						currentUserFolder, string.Empty, "App");

				// PATH is normalized again after the batch file is written, right before the
				// start.
				Process.StartInfo.EnvironmentVariables["PATH"] =
						Process.StartInfo.EnvironmentVariables["PATH"].Replace(";;", ";").TrimEnd(';');

				Process.Start(behavior, prj.StarterLicenseContext, false);

				// Reached only if Start returned without throwing.
				GTMessenger.Send(new GTProjectStartMessage(prj.Prj.IntId, GTProjectType.FreeStyle, prj.CurrentSelectedPrjGroup.GetValueOrDefault()));

				Logger.Info("FreeStyle started");
			}
			catch (GTHasNoValidLicenseException)
			{
			}
		}
	}
}
