/*
 * Prepares and launches the modeling application for a project. Validation and the pre-start step
 * fill the process environment from system settings, project settings, database-stored global,
 * unit and project variables, and a fixed set of extension variables. The pre-start step also
 * prepares the user folder and the STARTUPDIR entry of all_data.lsp. The start step picks a
 * pexstart_doit.bat from the site or corporate folder, or falls back to the app's execution file,
 * then writes a temporary pexstart.bat that sets every variable, changes to the execution folder
 * and calls the chosen file. _executionDir and _executionFile carry that choice from the start
 * step into the batch writer.
 */
using App_CED.DApp.CoCreate.Enum;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.CoCreate.License;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GARDENOR.Core.DApp.CoCreate
{
	public class GTModelingProcess : GTGenericProcessTask<GTModelingApp, GTTblCedProjectDTO, IGTCedSystemEnvs, GARDENOR.Shared.DApp.CoCreate.UI.GTModelingViewModelHandler, GTCedLicenseContext>
	{
		private const string BinNt = "binNT";

		private const string BinX64 = "binx64";

		private const string SolidDesignerExe = "SolidDesigner.exe";

		private const string PexStartBat = "pexstart.bat";

		private const string PexStartDoitBat = "pexstart_doit.bat";

		private const string TempDir = "%HOMEDRIVE%\\temp";

		/// <summary>
		/// Folder the generated batch changes into. SetExecutionFile sets it, or the app's
		/// execution folder does when no pexstart_doit.bat is found.
		/// </summary>
		private string _executionDir;

		/// <summary>
		/// File the generated batch calls. It must be set before the batch-writing OnDo runs,
		/// because GetWgmLoggingLines derives the pexstart.bat path from it.
		/// </summary>
		private string _executionFile;

		/// <summary>
		/// Appends to the start batch file in ASCII, so anything already written there stays at the
		/// top. Each variable in the process start info becomes a set line, followed by the copied
		/// logging block, the directory change and the call with the process arguments. Only then
		/// is the process started.
		/// </summary>
		protected override void OnDo(GTStartBehavior<GTCedLicenseContext> behavior, global::Shared.License.GTAbstractLicenseContext starterContext, bool delete)
		{
			List<string> wgmLoggingLines = GetWgmLoggingLines();
			using (StreamWriter writer = new StreamWriter(behavior.StartBatchFile, append: true, System.Text.Encoding.ASCII, 65536))
			{
				writer.WriteLine("@echo off");
				foreach (DictionaryEntry environmentVariable in base.Process.StartInfo.EnvironmentVariables)
				{
					writer.WriteLine($"set {environmentVariable.Key}={environmentVariable.Value}");
				}
				foreach (string str in wgmLoggingLines)
				{
					writer.WriteLine(str);
				}
				// cd /D also switches the drive, which is needed when the execution folder is on a
				// different drive than the current one.
				writer.WriteLine("cd /D \"" + _executionDir + "\"");
				string str2 = "call \"" + _executionFile + "\" " + base.Process.StartInfo.Arguments;
				writer.WriteLine(str2);
			}
			base.Process.Start(behavior, starterContext, delete);
		}

		/// <summary>
		/// Builds the environment for validation and collects every step in one log block. Any
		/// failure is rethrown as validation error ERR-5 carrying the original message, and the
		/// finally block still writes the log for the project.
		/// </summary>
		protected override void OnDoValidate(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
		{
			GTLogStringBuilder logMessages = new GTLogStringBuilder();
			logMessages.AppendLine("**********");
			logMessages.AppendLine("\tStart configure modeling process environment");
			try
			{
				// SDDIR starts as the app's path. SetPexEnvs later sets it again from the system
				// install folder and, for WF2025 projects, from the project install folder; empty
				// values are skipped.
				SetEnv("SDDIR", app.AppDefinition.PathName, logMessages);
				ProjectDir = prj.Prj.ProjectDir;
				DataFolder = string.Empty;
				ApplicationFolder = "elements_direct";
				SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "elements_direct");
				SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserDir);
				SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserDir));
				SetPexEnvs(prj, logMessages);
				AddGlobalAndPrjEnvVariables(prj, logMessages);
			}
			catch (Exception e)
			{
				throw new GTValidationException("ERR-5", "Error during validation " + e.Message, GTErrorObject.GTSeverity.Error);
			}
			finally
			{
				logMessages.AppendLine("**********");
				logMessages.AppendLine("\tFinished configure modeling process environment");
				GTProjectLogger.GetInstance().AddMessage(prj.Prj.Id, GTProjectType.Modeling, logMessages);
			}
		}

		/// <summary>
		/// Repeats the environment setup without logging, then prepares the user folder and the
		/// start folder and runs the pre-start batches. Exceptions here are only logged, so the
		/// start goes on.
		/// </summary>
		public override void OnBeforeDo(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
		{
			try
			{
				SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "elements_direct");
				SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserDir);
				SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserDir));
				SetEnv("SDDIR", app.AppDefinition.PathName);
				SetPexEnvs(prj);
				AddGlobalAndPrjEnvVariables(prj);
				// User folder precedence is the project folder, then the system folder, then the
				// version-based default from GetDefaultUserDir. The folder is created if missing
				// so that all_data.lsp can be written into it.
				string userFolder = (prj.Prj.UserDir.IsEmpty() ? ResolveSetting(prj.SysEnv.UserDir) : ResolveSetting(prj.Prj.UserDir));
				if (userFolder.IsEmpty())
				{
					userFolder = GetDefaultUserDir(prj.Prj.Version);
				}
				if (!Directory.Exists(userFolder))
				{
					Directory.CreateDirectory(userFolder);
				}
				string startupDir = (prj.Prj.WorkDir.IsEmpty() ? ResolveSetting(prj.SysEnv.WorkDir) : ResolveSetting(prj.Prj.WorkDir));
				// Backslashes are doubled because the path goes inside a quoted string in
				// all_data.lsp, so C:\work is written as C:\\work.
				SetStartUpDir(userFolder, startupDir.Replace("\\", "\\\\"));
				DoPreStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "elements_direct"), "elements_direct");
			}
			catch (Exception exception)
			{
				Logger.Error(exception);
			}
		}

		/// <summary>
		/// Sets the folder variables, chooses what to launch, writes the start batch and starts it,
		/// then announces the project start and runs the post-start batches. A missing license ends
		/// the step quietly before those follow-up steps.
		/// </summary>
		public override void OnDo(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
		{
			prj.SendProgressDetail("Starting CoCreate Modeling");
			try
			{
				SetEnvironmentVariable("GARDENOR_DATA", GTAppUtil.GetDataFolder("elements_direct"));
				SetEnvironmentVariable("GARDENOR_APPS_DIR", GTAppUtil.GetAppsFolder("elements_direct"));
				SetEnvironmentVariable("GARDENOR_CONFIGURATION_DIR", GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), "elements_direct", "configuration"));
				// Looks for pexstart_doit.bat first in the site folder, resolved against the data
				// folder, and then in the corporate folder, resolved against the apps folder.
				SetExecutionFile(ResolveSetting(prj.Prj.SiteDir), GTAppUtil.GetDataFolder("elements_direct"));
				if (!File.Exists(_executionFile))
				{
					SetExecutionFile(ResolveSetting(prj.Prj.CorpDir), GTAppUtil.GetAppsFolder("elements_direct"));
				}
				string tempDir = GTAppUtil.GetTempFolder();
				string startBatchFile = GTFileUtil.PathCombine(tempDir, "pexstart.bat");
				// The old temp pexstart.bat is removed because the batch writer appends; otherwise
				// lines from an earlier start would run again.
				if (File.Exists(startBatchFile))
				{
					File.Delete(startBatchFile);
				}
				GTStartBehavior<GTCedLicenseContext> behavior = new GTStartBehavior<GTCedLicenseContext>(prj.Prj.Id, prj.LicenseContext, null!, startBatchFile, "SolidDesigner", GTAppStates.ModelingFound, "", prj.SendProgressDetail);
				// Without any pexstart_doit.bat, the batch calls the app's execution file. Its
				// arguments name the executable under binNT if that folder exists, else under
				// binx64, and add the language, license host, restart flag and window title.
				if (!File.Exists(_executionFile))
				{
					_executionFile = app.GetExecutionFile();
					_executionDir = app.GetExecutionDir();
					string startCommands = (Directory.Exists(GTFileUtil.PathCombine(_executionDir, "binNT")) ? GTFileUtil.PathCombine(app.GetExecutionDir(), "binNT", "SolidDesigner.exe") : GTFileUtil.PathCombine(app.GetExecutionDir(), "binx64", "SolidDesigner.exe"));
					base.Process.StartInfo.Arguments = $"-e SDLANG={prj.Prj.GetLangInEnglish()} \"{startCommands}\" -melshost \"{prj.Prj.LicServer}\" -restart 0 -title \"{app.AppDefinition.Title}\"";
				}
				else
				{
					// With a pexstart_doit.bat, WriteBatchFile first fills the start batch with
					// the log, project, standard, unit and user folders. Units are included only
					// when enabled, and the user folder only with the extended license.
					string logFilePath = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName).Replace("\\", "\\\\");
					string projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "elements_direct");
					string standardFolder = GTAppUtil.GetStandardFolder("elements_direct");
					IList<string> unitFolders = (Globals.UseUnits() ? GTAppUtil.GetCurrentUnitFolders("elements_direct").ToList() : new System.Collections.Generic.List<string>(0));
					string userFolder = (Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder("elements_direct") : string.Empty);
					WriteBatchFile(false, _executionDir, startBatchFile, "REM " + _executionFile, logFilePath, projectFolder, standardFolder, unitFolders, userFolder, string.Empty, "Creo Elements/Direct Modeling");
					// %* passes the start batch's own arguments on to the called file.
					base.Process.StartInfo.Arguments = "%*";
				}
				// Runs after the start batch exists, and appends the environment and the call to
				// it.
				OnDo(behavior, prj.StarterLicenseContext, false);
				GTMessenger.Send(new GTProjectStartMessage(prj.Prj.Id, GTProjectType.Modeling, prj.CurrentSelectedPrjGroup.GetValueOrDefault()));
				DoPostStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "elements_direct"), "elements_direct");
			}
			catch (GTHasNoValidLicenseException)
			{
			}
			Logger.Info("CoCreate Modeling started");
		}

		/// <summary>
		/// Applies variables in a fixed order: global settings (id 1), then each current unit's
		/// settings when units are enabled, then the project's own settings. SetEnv skips empty
		/// values.
		/// </summary>
		private void AddGlobalAndPrjEnvVariables(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTLogStringBuilder logMessages = null!)
		{
			foreach (GTTblSystemEnvAddDto environment in SutDbContext.Db.GetEnvSettings(1L))
			{
				SetEnv(environment.TxtParam, environment.TxtParamValue, logMessages);
			}
			if (Globals.UseUnits())
			{
				foreach (GTTreeViewUnitItemDto unit in Globals.CurrentUnits)
				{
					List<GTTblSystemEnvAddDto> environments = SutDbContext.Db.GetEnvSettingsForUnit(unit.Unit.IntId).ToList();
					foreach (GTTblSystemEnvAddDto environment2 in environments)
					{
						SetEnv(environment2.TxtParam, environment2.TxtParamValue, logMessages);
					}
				}
			}
			foreach (GTTblProjectEnvAddDto projectEnv in SutDbContext.Db.GetPrjEnvSettings(prj.Prj.Id, typeof(GTModelingProject)))
			{
				SetEnv(projectEnv.TxtParam, projectEnv.TxtParamValue, logMessages);
			}
		}

		/// <summary>
		/// Derives pexstart_doit.bat from pexstart.bat. When the marker line is present, that line
		/// and all lines after it are written to _executionFile; without the file or the marker,
		/// nothing is written.
		/// </summary>
		private void CheckPexstartBat(string filePath)
		{
			if (!File.Exists(filePath))
			{
				return;
			}
			string[] lines = File.ReadAllLines(filePath);
			if (!Array.Exists(lines, (string x) => x.Contains("ab hier nichts mehr aendern !!!")))
			{
				return;
			}
			List<string> remainingLines = lines.SkipWhile((string x) => !x.Contains("ab hier nichts mehr aendern !!!")).ToList();
			File.WriteAllLines(_executionFile, remainingLines);
		}

		/// <summary>
		/// Takes the third space-separated word of the version's display name and appends .xx under
		/// the roaming application data folder. A name "a b c" gives c.xx, and fewer than three
		/// words give .xx.
		/// </summary>
		private static string GetDefaultUserDir(GTCedVersion version)
		{
			string versionAsString = version.GetDisplayNameAttribute();
			string name = ((versionAsString.Split(' ').Length < 3) ? string.Empty : versionAsString.Split(' ')[2]);
			return GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "INNEO", "PowerExtensions", name + ".xx");
		}

		/// <summary>
		/// Maps a language key to a lowercase English name. Empty keys, or keys containing System,
		/// use the first word of the current UI culture's English name ("English (United States)"
		/// gives english). Ced_Lang_German gives german, and any other key is returned as is.
		/// </summary>
		private static string GetLangInEnglish(string langKey)
		{
			if (langKey.Contains("System") || langKey.IsEmpty())
			{
				return CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0].ToLower();
			}
			if (langKey.StartsWith("Ced_Lang_"))
			{
				return langKey.Replace("Ced_Lang_", "").ToLower();
			}
			return langKey;
		}

		/// <summary>
		/// Copies a block from the pexstart.bat beside _executionFile. It runs from the first line
		/// starting with the logging marker up to, but not including, the first later line with the
		/// end marker. A missing file or start marker gives an empty list; a missing end marker
		/// keeps everything to the end.
		/// </summary>
		private List<string> GetWgmLoggingLines()
		{
			string pexstartBatFile = _executionFile.Replace("pexstart_doit.bat", "pexstart.bat");
			if (!File.Exists(pexstartBatFile))
			{
				return new List<string>(0);
			}
			return File.ReadAllLines(pexstartBatFile).SkipWhile((string x) => !x.StartsWith(":# WGM Logging")).TakeWhile((string x) => !x.Contains("bis hierher konfigurieren"))
				.ToList();
		}

		/// <summary>
		/// Empty values are skipped, so an earlier value for the key is not overwritten with an
		/// empty one. Non-empty values pass through ResolveSetting first.
		/// </summary>
		private void SetEnv(string key, string value, GTLogStringBuilder logMessages = null!)
		{
			if (!value.IsEmpty())
			{
				SetEnvironmentVariable(key, ResolveSetting(value), logMessages);
			}
		}

		/// <summary>
		/// Applies project-level folders and settings. The corporate and site folders are used as
		/// is when the resolved value is rooted, else combined with the apps or data folder. They
		/// are applied and configured only when the project names them.
		/// </summary>
		private void SetEnvsFromPrj(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTLogStringBuilder logMessages = null!)
		{
			string corpDir = ResolveSetting(prj.Prj.CorpDir);
			string corpPath = ((!prj.Prj.CorpDir.IsEmpty() && Path.IsPathRooted(corpDir)) ? corpDir : GTFileUtil.PathCombine(GTAppUtil.GetAppsFolder("elements_direct"), prj.Prj.CorpDir ?? ""));
			if (!prj.Prj.CorpDir.IsEmpty())
			{
				SetEnv("SDCORPCUSTOMIZEDIR", corpPath, logMessages);
				SetEnv("POWERXCORPDIR", corpPath, logMessages);
				Configure(corpPath, GTFileUtil.PathCombine(corpPath, "pexstart.bat"));
			}
			string siteDir = ResolveSetting(prj.Prj.SiteDir);
			string sitePath = ((!prj.Prj.SiteDir.IsEmpty() && Path.IsPathRooted(siteDir)) ? siteDir : GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("elements_direct"), prj.Prj.SiteDir ?? ""));
			if (!prj.Prj.SiteDir.IsEmpty())
			{
				SetEnv("SDSITECUSTOMIZEDIR", sitePath, logMessages);
				SetEnv("STARTUPKITDIR", sitePath, logMessages);
				Configure(sitePath, GTFileUtil.PathCombine(sitePath, "pexstart.bat"));
			}
			SetEnv("SDPROJECTDIRHOME", prj.Prj.WorkDir, logMessages);
			SetEnv("SDUSERCUSTOMIZEDIR", prj.Prj.UserDir, logMessages);
			SetEnv("MELSSRV", prj.Prj.LicServer, logMessages);
			SetEnv("JAVA_HOME", prj.Prj.JavaHome, logMessages);
			SetEnv("LANG", GetLangInEnglish(prj.Prj.Lang), logMessages);
			if (prj.Prj.Version == GTCedVersion.WF2025)
			{
				SetEnv("SDDIR", prj.Prj.InstallDir, logMessages);
			}
		}

		/// <summary>
		/// A rooted execDir is used as is; otherwise it is combined with rootDir, and a null
		/// execDir yields rootDir itself. If only pexstart.bat exists there, CheckPexstartBat tries
		/// to create pexstart_doit.bat from it.
		/// </summary>
		private void SetExecutionFile(string execDir, string rootDir)
		{
			_executionDir = ((!execDir.IsEmpty() && Path.IsPathRooted(execDir)) ? execDir : GTFileUtil.PathCombine(rootDir, execDir ?? ""));
			_executionFile = GTFileUtil.PathCombine(_executionDir, "pexstart_doit.bat");
			if (!File.Exists(_executionFile) && File.Exists(_executionFile.Replace("pexstart_doit.bat", "pexstart.bat")))
			{
				CheckPexstartBat(_executionFile.Replace("pexstart_doit.bat", "pexstart.bat"));
			}
		}

		/// <summary>
		/// Applies system-level settings. SetPexEnvs calls this before SetEnvsFromPrj, so non-empty
		/// project values for MELSSRV, LANG, JAVA_HOME, SDUSERCUSTOMIZEDIR and SDPROJECTDIRHOME are
		/// applied after these.
		/// </summary>
		private void SetGlobalEnvs(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTLogStringBuilder logMessages = null!)
		{
			if (prj.SysEnv.StoreLayoutFile == GTStoreLayoutFile.No)
			{
				SetEnv("SDDONTSTOREUILAYOUTFILES", "1", logMessages);
			}
			if (prj.SysEnv.AllowInteraction == GTAllowInteraction.No)
			{
				SetEnv("SDDISALLOWINTERACTIVECUSTOMIZATION", "1", logMessages);
			}
			// HPGL_PLOTTEN is 1 for any setting other than Normal.
			SetEnv("HPGL_PLOTTEN", (prj.SysEnv.HpglPlotten != GTHpglPlotten.Normal) ? "1" : "0", logMessages);
			// An empty server list defaults to localhost,mels. Semicolons become commas, so a;b is
			// set as a,b.
			string licServer = (prj.SysEnv.LicenseServer.IsEmpty() ? "localhost,mels" : prj.SysEnv.LicenseServer.Replace(';', ','));
			SetEnv("MELSSRV", licServer, logMessages);
			SetEnv("LANG", GetLangInEnglish(prj.SysEnv.Lang), logMessages);
			SetEnv("SDDIR", prj.SysEnv.InstallDir, logMessages);
			SetEnv("JAVA_HOME", prj.SysEnv.JavaHome, logMessages);
			string userDir = (prj.SysEnv.UserDir.IsEmpty() ? GetDefaultUserDir(prj.Prj.Version) : prj.SysEnv.UserDir);
			SetEnv("SDUSERCUSTOMIZEDIR", userDir, logMessages);
			SetEnv("SDPROJECTDIRHOME", prj.SysEnv.WorkDir, logMessages);
		}

		/// <summary>
		/// Sets the fixed extension variables, makes sure %HOMEDRIVE%\temp exists, then applies
		/// system and project settings. TSPRODIR and SOLIDPOWER_PARTS are set only if the project
		/// says Yes, or says Inherit while the system is on Yes; each takes the project value
		/// unless it is empty.
		/// </summary>
		private void SetPexEnvs(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTLogStringBuilder logMessages = null!)
		{
			SetEnv("POWERXCOPY", "0", logMessages);
			SetEnv("POWERX_DEBUGOUTPUT", "%POWERXTMP%\\_ccmtrace.txt", logMessages);
			SetEnv("POWERXTMP", "%HOMEDRIVE%\\temp", logMessages);
			if (!GTFileUtil.DirectoryExists("%HOMEDRIVE%\\temp"))
			{
				Directory.CreateDirectory(Environment.ExpandEnvironmentVariables("%HOMEDRIVE%\\temp"));
			}
			SetGlobalEnvs(prj, logMessages);
			SetEnvsFromPrj(prj, logMessages);
			if (prj.Prj.UseTsPro == GTYesNo.Yes || (prj.Prj.UseTsPro == GTYesNo.Inherit && prj.SysEnv.UseTsPro == GTYesNo.Yes))
			{
				SetEnv("TSPRODIR", prj.Prj.TsProDir.IsEmpty() ? prj.SysEnv.TsProDir : prj.Prj.TsProDir, logMessages);
				SetEnv("SOLIDPOWER_PARTS", prj.Prj.SolidPowerParts.IsEmpty() ? prj.SysEnv.SolidPowerParts : prj.Prj.SolidPowerParts, logMessages);
			}
		}

		/// <summary>
		/// Writes the STARTUPDIR entry into all_data.lsp in the user folder. If the key line
		/// exists, the line after it is replaced with the new value; a file without the key gets a
		/// new entry appended; a missing file is created with the package header and the entry.
		/// Errors are only logged.
		/// </summary>
		private void SetStartUpDir(string userDir, string workDir)
		{
			Logger.Info("Set modeling STARTUPDIR to {0}", workDir);
			string allDataLsp = GTFileUtil.PathCombine(userDir, "all_data.lsp");
			try
			{
				if (File.Exists(allDataLsp))
				{
					string[] lines = File.ReadAllLines(allDataLsp);
					string fileText = Array.Find(lines, (string x) => x.Contains(":key \"STARTUPDIR\""));
					if (fileText.IsEmpty())
					{
						// Joining with \n rewrites the whole file with LF line endings.
						string all = string.Join("\n", lines);
						all += "\n(persistent-data\n :key \"STARTUPDIR\"\n :value \"" + workDir + "\")";
						File.WriteAllText(allDataLsp, all);
					}
					else
					{
						int lineIndex = lines.ToList().IndexOf(fileText);
						string valueLine = lines[lineIndex + 1];
						lines[lineIndex + 1] = valueLine.Replace(valueLine, " :value \"" + workDir + "\")");
						File.WriteAllLines(allDataLsp, lines);
					}
				}
				else
				{
					string all2 = "(in-package :mei)\n(persistent-data-module \"ALL\")\n(persistent-data\n :key \"STARTUPDIR\"\n :value \"" + workDir + "\")";
					File.WriteAllText(allDataLsp, all2);
				}
			}
			catch (Exception exception)
			{
				Logger.Info("Setting modeling STARTUPDIR to {0} failed.", workDir);
				Logger.Error(exception);
			}
		}
	}
}
