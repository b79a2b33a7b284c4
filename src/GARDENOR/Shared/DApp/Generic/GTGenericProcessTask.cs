/*
 * Prepares and launches an external program through a licensed process object, and builds the
 * environment and batch scripts around it. OnValidate creates the Process after Configure has
 * stored the execution folder and file; every method that sets variables, resolves settings or
 * runs batches reads or writes Process.StartInfo, so none of them can run before OnValidate. The
 * Set* and Add* methods layer variables into StartInfo.EnvironmentVariables, and later writes to
 * the same name overwrite earlier ones. WriteBatchFile and OnDo write a wrapper script that calls
 * start batches from the global, unit, project and user folders, then the executable, then stop
 * batches. DoPreStartBatches and DoPostStartBatches instead run matching batch files one by one
 * through cmd.exe with that same environment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Shared.Const;
using GARDENOR.Shared.Const.Translate;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Database.Model.Templates.System;
using Database.Model.System;
using GARDENOR.Shared.Util;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Extensions;
using NLog;
using Shared.AppStatus;

namespace GARDENOR.Shared.DApp.Generic
{
	/// <summary>
	/// The generic parameters only pass through to the base task; IDisposable exists so that
	/// Dispose can close the Process.
	/// </summary>
	public abstract class GTGenericProcessTask<A, P, S, M, Lc>: GTGenericTask<A, P, S, M, Lc>, IDisposable
		where A: class, IGTApp<P, S, M, Lc>
		where P: class, IGTProjectConfiguration
		where S: class, IGTHasStandardSystemEnvs
		where M: class, IGTViewModelHandler
		where Lc: GTAbstractLicenseContext
	{
		/// <summary>
		/// Kept unexpanded. Because it contains %HOMEDRIVE%, ResolveSetting skips machine-level
		/// expansion and takes the drive and path from the Process environment, which
		/// ChangeHomeVariables may have replaced.
		/// </summary>
		protected const string LogConfigDir = @"%HOMEDRIVE%%HOMEPATH%\ANALYSEWF";
		/// <summary>
		/// The value carries literal double quotes around the path, and they stay in the string
		/// after ResolveSetting.
		/// </summary>
		protected const string LogConfigFile = "\"" + LogConfigDir + @"\logger.cfg.debug" + "\"";

		/// <summary>
		/// Maps a variable name to an older alias. SetEnvironmentVariable writes the value under
		/// both names when an alias exists.
		/// </summary>
		private readonly GTEnvTranslator _translator = new GTEnvTranslator();
		/// <summary>
		/// Single-element fallback for string.Join when CurrentUnits is null, so the joined result
		/// is an empty string.
		/// </summary>
		private readonly string[] _values = { "" };
		protected readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());
		/// <summary>
		/// Set by Configure. OnValidate uses the resolved form as the working directory, while
		/// OnBeforeDo later writes the unresolved form.
		/// </summary>
		private string _executionDir;
		/// <summary>
		/// Set by Configure; OnDo writes a call to this file into the start batch.
		/// </summary>
		private string _executionFile;
		/// <summary>
		/// Read by SetSutEnvVariables to derive the project, apps and configuration folders.
		/// </summary>
		protected string ApplicationFolder;

		/// <summary>
		/// Either a rooted path or a path relative to the application's data folder; see the
		/// dataDir step in SetSutEnvVariables.
		/// </summary>
		protected string DataFolder;
		/// <summary>
		/// Makes a second Dispose call return at once, so Process.Close runs at most once.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// Null until OnValidate assigns it; each later call to OnValidate replaces it with a new
		/// instance.
		/// </summary>
		protected GTLicensedProcess<Lc> Process;

		/// <summary>
		/// The project folder name. It is passed to GTAppUtil.GetProjectFolder and also exported
		/// as-is as GARDENOR_PROJECT_DIR_NAME.
		/// </summary>
		protected string ProjectDir;

		protected GTGenericProcessTask()
		{
		}

		/// <summary>
		/// The finalizer calls Dispose(true), and the empty catch keeps any exception from escaping
		/// finalization.
		/// </summary>
		~GTGenericProcessTask()
		{
			try
			{
				Dispose(true);
			}
			catch
			{
				//no op
			}
		}

		/// <summary>
		/// Called by OnValidate right after Process is created, so implementations can already set
		/// environment variables and resolve settings.
		/// </summary>
		protected abstract void OnDoValidate(IGTBasicProject<P, S, Lc> prj, A app);

		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Layers variables in a fixed order: the app's AdditionalEnv, then the system-wide
		/// settings, then each current unit's settings, then this project's settings. A later write
		/// to the same name overwrites an earlier one. For example, if the system sets X=a and the
		/// project sets X=b, the process gets b.
		/// </summary>
		protected void AddGlobalAndProjectEnvVariables(
			long           prjId,
			IGTGenericProject p,
			A              app,
			GTLogStringBuilder logMessages = null
		                                          )
		{
			foreach (KeyValuePair<string, string> given in app.AdditionalEnv)
			{
				SetEnvironmentVariable(given.Key, given.Value, logMessages);
			}

			// set environment variables globally
			foreach (GTTblSystemEnvAddDto sysEnv in SutDbContext.Db.GetEnvSettings(1))
			{
				SetEnvironmentVariable(sysEnv.TxtParam, sysEnv.TxtParamValue, logMessages);
			}

			// Unit settings are applied only when units are enabled and CurrentUnits is set. The
			// units are walked in list order, so a later unit overrides an earlier one.
			if (Globals.UseUnits())
			{
				// set environment variables for units
				if (Globals.CurrentUnits != null)
				{
					foreach (GTTreeViewUnitItemDto unitModelColl in Globals.CurrentUnits)
					{
						foreach (GTTblSystemEnvAddDto sysEnv in SutDbContext.Db.GetEnvSettingsForUnit(unitModelColl.Unit.IntId).ToList())
						{
							SetEnvironmentVariable(sysEnv.TxtParam, sysEnv.TxtParamValue, logMessages);
						}
					}
				}
			}

			// set variables for this project
			foreach (GTTblProjectEnvAddDto sysEnv in SutDbContext.Db.GetPrjEnvSettings(prjId, p.GetType()))
			{
				SetEnvironmentVariable(sysEnv.TxtParam, sysEnv.TxtParamValue, logMessages);
			}
		}

		/// <summary>
		/// Writes script lines that switch to workingDir, add a header to the log, and then call
		/// every matching batch in a fixed order: global project folder, each unit folder, project
		/// folder, then the user folder when it is non-empty. Because the calls share one cmd
		/// session, a later batch sees and can override variables set by an earlier one. type
		/// selects the file prefix, for example "start", "stop" or "logger.cfg".
		/// </summary>
		protected static void AppendBatches(
			string         workingDir,
			string         logFile,
			string         batchLogfile,
			string         projectFolder,
			string         globalProjectFolder,
			IEnumerable<string> unitFolders,
			string         userFolder,
			TextWriter     textWriter,
			string type
		                                   )
		{
			textWriter.WriteLine(@"cd /D """ + workingDir + @"""");
			textWriter.WriteLine(@"echo #######################################################>> """ + logFile + @"""");
			textWriter.WriteLine($"echo {type}-Batches >> \"{logFile}\"");

			WriteBatchFilesForFolder(textWriter, logFile, batchLogfile, type, globalProjectFolder);

			foreach (var unitFolder in unitFolders)
			{
				WriteBatchFilesForFolder(textWriter, logFile, batchLogfile, type, unitFolder);
			}

			WriteBatchFilesForFolder(textWriter, logFile, batchLogfile, type, projectFolder);

			if (!userFolder.IsEmpty())
			{
				WriteBatchFilesForFolder(textWriter, logFile, batchLogfile, type, userFolder);
			}
		}

		/// <summary>
		/// Acts only when the gardenor:home argument is present. It then splits the user home into
		/// drive and path. For example, "D:\Users\x" gives HOMEDRIVE "D:" and HOMEPATH "\Users\x",
		/// and a bare "D:" gives HOMEPATH "\". A home shorter than two characters makes the range
		/// throw.
		/// </summary>
		protected void ChangeHomeVariables(GTLogStringBuilder logMessages)
		{
			if (AppContext.CmdArgs.ContainsKey("gardenor:home"))
			{
				SetEnvironmentVariable("HOME", GTAppUtil.GetUserHome(), logMessages);
				SetEnvironmentVariable("HOMEDRIVE", GTAppUtil.GetUserHome()[..2], logMessages);
				SetEnvironmentVariable("HOMEPATH", GTAppUtil.GetUserHome().Length > 2 ? GTAppUtil.GetUserHome()[2..] : "\\", logMessages);
			}
		}

		/// <summary>
		/// Acts only with the gardenor:temp argument, and sets TEMP and TMP to the same value so
		/// tools that read either name agree.
		/// </summary>
		protected void ChangeTempDir(GTLogStringBuilder logMessages)
		{
			if (AppContext.CmdArgs.ContainsKey("gardenor:temp"))
			{
				SetEnvironmentVariable("TEMP", AppContext.CmdArgs.GetCmdArg("gardenor:temp"), logMessages);
				SetEnvironmentVariable("TMP", AppContext.CmdArgs.GetCmdArg("gardenor:temp"), logMessages);
			}
		}

		/// <summary>
		/// Process is closed only on the disposing path. Any exception is swallowed, and in that
		/// case disposed stays false.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (disposed)
				{
					return;
				}

				if (disposing)
				{
					Process?.Close();
				}

				disposed = true;
			}
			catch
			{
				//no op
			}
		}

		/// <summary>
		/// Runs the poststart_ batches synchronously in the order standard, units, project, user.
		/// Each batch waits at most 30 seconds (see RunCommands).
		/// </summary>
		protected void DoPostStartBatches(
			string projectDir,
			string applicationFolder,
			bool   searchmode = false
		                                 )
		{
			SearchBatchesFiles(
			                   projectDir,
			                   searchmode,
			                   "poststart_",
			                   applicationFolder,
			                   out IEnumerable<string> standardStartFiles,
			                   out List<string> unitStartFiles,
			                   out IEnumerable<string> userStartFiles,
			                   out IEnumerable<string> projectStartFiles
			                  );
			Logger.Info("------------");
			Logger.Info("Starting poststart_ batches");
			RunCommands(standardStartFiles);
			RunCommands(unitStartFiles);
			RunCommands(projectStartFiles);
			RunCommands(userStartFiles);
			Logger.Info("Finished poststart_ batches");
		}

		/// <summary>
		/// Same as DoPostStartBatches, but with the prestart_ prefix.
		/// </summary>
		protected void DoPreStartBatches(
			string projectDir,
			string applicationFolder,
			bool   searchmode = false
		                                )
		{
			SearchBatchesFiles(
			projectDir,
			searchmode,
			"prestart_",
			applicationFolder,
			out IEnumerable<string> standardStartFiles,
			out List<string> unitStartFiles,
			out IEnumerable<string> userStartFiles,
			out IEnumerable<string> projectStartFiles
);
			Logger.Info("------------");
			Logger.Info("Starting prestart_ batches");
			RunCommands(standardStartFiles);
			RunCommands(unitStartFiles);
			RunCommands(projectStartFiles);
			RunCommands(userStartFiles);
			Logger.Info("Finished prestart_ batches");
		}

		protected string GetTempFile()
		{
			return GTAppUtil.GetRandomBatchFile();
		}

		/// <summary>
		/// Overwrites the working directory set in OnValidate with the unresolved _executionDir.
		/// </summary>
		protected virtual void OnBeforeDo()
		{
			Process.StartInfo.WorkingDirectory = _executionDir;
		}

		/// <summary>
		/// Opens behavior.StartBatchFile in append mode, so lines already in that file stay ahead
		/// of the cd and call lines added here. The call line passes Process.StartInfo.Arguments
		/// unchanged. The licensed process then starts, and a start message with the behavior's Pid
		/// is sent.
		/// </summary>
		protected virtual void OnDo(
			GTStartBehavior<Lc>        behavior,
			GTAbstractLicenseContext starterContext,
			bool delete
		                           )
		{
			using (TextWriter textWriter = new StreamWriter(behavior.StartBatchFile, true, Encoding.ASCII, 65536))
			{
				textWriter.WriteLine("@echo off");
				textWriter.WriteLine(@"cd /D """ + behavior.WorkingDir + @"""");
				textWriter.WriteLine(@"call """ + _executionFile + @""" " + Process.StartInfo.Arguments);
			}

			Process.Start(behavior, starterContext, delete);

			GTMessenger.Send(new GTProjectStartMessage(behavior.Pid, GTProjectType.Creo, 0));
		}

		/// <summary>
		/// Collects resolved values in a separate dictionary first, because assigning into
		/// EnvironmentVariables while enumerating it would throw InvalidOperationException. Empty
		/// values stay empty. Each value is resolved against the environment as it stands, so one
		/// variable can reference another.
		/// </summary>
		protected void ResolveEnvVariables()
		{
			var changedEntries = new Dictionary<string, string>();
			foreach (DictionaryEntry entry in Process.  StartInfo.EnvironmentVariables)
			{
				changedEntries[(string)entry.Key] = ((string)entry.Value).IsEmpty() ? "" : ResolveSetting((string)entry.Value);
			}

			foreach (KeyValuePair<string, string> entry in changedEntries)
			{
				Process.StartInfo.EnvironmentVariables[entry.Key] = entry.Value;
			}
		}

		/// <summary>
		/// Changes only the child's StartInfo environment, never the current process. The log line
		/// goes to logMessages when given and to the Logger otherwise. When the translator returns
		/// a non-empty alias, that alias is set to the same value.
		/// </summary>
		protected void SetEnvironmentVariable(
			string         name,
			string         value,
			GTLogStringBuilder logMessages = null
		                                     )
		{
			if (logMessages != null)
			{
				logMessages.AppendLine("\tSet " + name + " " + value);
			}
			else
			{
				Logger.Info("Set {0} {1}", name, value);
			}

			Process.StartInfo.EnvironmentVariables[name] = value;

			string oldName = _translator.GetOldName(name);

			if (!oldName.IsEmpty())
			{
				Process.StartInfo.EnvironmentVariables[oldName] = value;
			}
		}

		/// <summary>
		/// Reflects over the configuration's public properties and keeps only those named
		/// "tbxadmin" without regard to case. The variable takes the property's declared name, for
		/// example TbxAdmin, and a null value becomes an empty string.
		/// </summary>
		protected void SetEnvsFromPrj(IGTProjectConfiguration prj, GTLogStringBuilder logMessages = null)
		{
			// set project config settings
			foreach (System.Reflection.PropertyInfo prop in prj.GetType().GetProperties().Where((x) => string.Equals("tbxadmin", x.Name, StringComparison.CurrentCultureIgnoreCase)))
			{
				SetEnvironmentVariable(prop.Name, prop.GetValue(prj)?.ToString() ?? "", logMessages);
			}
		}

		/// <summary>
		/// Looks up the user by the lowercased login name. With no match, nothing is set. Each
		/// alias field is exported only when it is non-empty, so an empty field leaves any earlier
		/// value of that variable untouched.
		/// </summary>
		protected void SetEnvsUserAlias(GTLogStringBuilder logMessages = null)
		{
			// get user config settings
			global::Shared.DB.Model.GTUserEntity user = SutDbContext.Db.GetUserByName(GTAppUtil.GetUserName().ToLower());
			if (user == null)
			{
				return;
			}

			if (!user.TxtSutAlias.IsEmpty())
			{
				SetEnvironmentVariable("GARDENOR_USER", user.TxtSutAlias, logMessages);
			}

			if (!user.TxtSutAliasLong.IsEmpty())
			{
				SetEnvironmentVariable("GARDENOR_USERLONG", user.TxtSutAliasLong, logMessages);
			}

			if (!user.TxtSutAliasShort.IsEmpty())
			{
				SetEnvironmentVariable("GARDENOR_USERSHORT", user.TxtSutAliasShort, logMessages);
			}

			if (!user.TxtComment.IsEmpty())
			{
				SetEnvironmentVariable("GARDENOR_USER_COMMENT", user.TxtComment, logMessages);
			}
		}

		/// <summary>
		/// Sets unit, project, data, server and version variables, applying the home and temp
		/// overrides between them. The project texts are resolved last so they can reference any
		/// variable set here.
		/// </summary>
		protected void SetSutEnvVariables(
			IGTGenericProject    prj,
			IGTStandardSystemEnvs sys,
			IGTBaseApp           app,
			string               applicationFolder,
			GTLogStringBuilder     logMessages = null
		                                 )
		{
			if (Globals.UseUnits())
			{
				// Takes the name from the last current unit. A non-null but empty CurrentUnits
				// list makes the ^1 index throw, so the list is expected to hold at least one
				// unit.
				SetEnvironmentVariable("GARDENOR_UNIT_NAME", Globals.CurrentUnits?[^1].Unit?.TxtUnitName, logMessages);
				if (Globals.CurrentUnits != null)
				{
					foreach (var unitModelColl in Globals.CurrentUnits)
					{
						// Writes three variables per unit. For a unit named A with config path a1,
						// GARDENOR_UNIT_A_DIR is the units folder joined with a1,
						// GARDENOR_UNIT_A_DIR_NAME is a1, and GARDENOR_UNIT_A_DIR_ESCAPED is the
						// first value after app.ResolveSetting.
						SetEnvironmentVariable("GARDENOR_UNIT_" + unitModelColl.Unit.TxtUnitName + "_DIR",
							GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder(applicationFolder), unitModelColl.Unit.TxtConfigPath), logMessages);
						SetEnvironmentVariable("GARDENOR_UNIT_" + unitModelColl.Unit.TxtUnitName + "_DIR_NAME",
							unitModelColl.Unit.TxtConfigPath, logMessages);
						SetEnvironmentVariable("GARDENOR_UNIT_" + unitModelColl.Unit.TxtUnitName + "_DIR_ESCAPED",
							app.ResolveSetting(GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder(applicationFolder), unitModelColl.Unit.TxtConfigPath)), logMessages);
					}
				}

				// Uses the last current unit folder. Last() throws if GetCurrentUnitFolders
				// returns no folders.
				SetEnvironmentVariable("GARDENOR_UNIT_DIR", GTAppUtil.GetCurrentUnitFolders(applicationFolder).Last(), logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_DIR_NAME", Path.GetFileName(GTAppUtil.GetCurrentUnitFolders(applicationFolder).Last()), logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_DIR_ESCAPED", app.ResolveSetting(GTAppUtil.GetCurrentUnitFolders(applicationFolder).Last()), logMessages);

				// Joins unit names with dots, for example Base and Team give "Base.Team". A null
				// CurrentUnits joins _values to "".
				SetEnvironmentVariable("GARDENOR_UNIT_USED", string.Join(".", Globals.CurrentUnits?.Select(x => x.Unit.TxtUnitName) ?? _values), logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_TAGS", string.Join(".", Globals.CurrentUnits?.Select(x => x.Unit.TxtConfigPath) ?? _values), logMessages);
			}
			else
			{
				// Without units, these names are set to empty strings rather than left unset.
				SetEnvironmentVariable("GARDENOR_UNIT_NAME", string.Empty, logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_DIR", string.Empty, logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_DIR_NAME", string.Empty, logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_DIR_ESCAPED", string.Empty, logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_USED", string.Empty, logMessages);
				SetEnvironmentVariable("GARDENOR_UNIT_TAGS", string.Empty, logMessages);
			}

			SetEnvironmentVariable("GARDENOR_PROJECT_DIR", GTAppUtil.GetProjectFolder(ProjectDir, ApplicationFolder), logMessages);
			SetEnvironmentVariable("GARDENOR_PROJECT_DIR_NAME", ProjectDir, logMessages);
			// Keeps DataFolder unchanged when it is non-empty and resolves to a rooted path.
			// Otherwise it is joined under the application's data folder, with null treated as "".
			// For example, "sub" becomes the data folder joined with "sub", while "%X%\d" that
			// resolves to "C:\d" stays "%X%\d".
			var dataDir = !DataFolder.IsEmpty() && Path.IsPathRooted(ResolveSetting(DataFolder)) ? DataFolder : GTFileUtil.PathCombine(GTAppUtil.GetDataFolder(ApplicationFolder),DataFolder??"");
			SetEnvironmentVariable("GARDENOR_DATA", dataDir, logMessages);
			SetEnvironmentVariable("GARDENOR_DATA_ESCAPED", app.ResolveSetting(dataDir), logMessages);
			SetEnvironmentVariable("GARDENOR_APPS_DIR", GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), ApplicationFolder, "apps"), logMessages);
			SetEnvironmentVariable("GARDENOR_APPS_DIR_ESCAPED", GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), ApplicationFolder, "apps"), logMessages);
			SetEnvironmentVariable("GARDENOR_CONFIGURATION_DIR", GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), ApplicationFolder, "configuration"), logMessages);
			SetEnvironmentVariable("GARDENOR_CONFIGURATION_DIR_ESCAPED", GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), ApplicationFolder, "configuration"), logMessages);

			// rootDir is computed once here and reused by both GARDENOR_ROOT_DIR and
			// GARDENOR_CFG_LW, so the two always agree.
			var rootDir = DecideRootDir(sys.SyncDestination.ResolveSetting());
			// HOMEDRV always holds the full user home. The home and temp overrides run after it,
			// so only the variables they set change.
			SetEnvironmentVariable("HOMEDRV", GTAppUtil.GetUserHome(), logMessages);
			ChangeHomeVariables(logMessages);
			ChangeTempDir(logMessages);

			try
			{
				// Reads the file version of the running executable. Any failure, including a null
				// main module file name, exports "N/A" instead.
				var version = FileVersionInfo.GetVersionInfo(System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName).FileVersion;
				SetEnvironmentVariable("GARDENOR_VERSION", version, logMessages);
			}
			catch (Exception e)
			{
				Logger.Debug(e);
				SetEnvironmentVariable("GARDENOR_VERSION", "N/A", logMessages);
			}

			SetEnvironmentVariable("GARDENOR_DATA_LIB", GTAppUtil.GetDataLib(), logMessages);

			SetEnvironmentVariable("GARDENOR_SYNC_MODE", GTSyncModeUtil.GetSyncMode(), logMessages);
			SetEnvironmentVariable("GARDENOR_SYNC_LAST", UserDbContext.Db.GetLastSync()?.Value??"", logMessages);
			SetEnvironmentVariable("GARDENOR_ROOT_DIR", rootDir, logMessages);
			// The server folder comes from the first sync server, while the main server folder
			// comes from the server flagged as main; both fall back to the local root.
			SetEnvironmentVariable("GARDENOR_SERVER_DIR", DecideServerRootDir(), logMessages);
			SetEnvironmentVariable("GARDENOR_MAIN_SERVER_DIR", DecideMainServerRootDir(), logMessages);
			SetEnvironmentVariable("GARDENOR_SERVERONLY_DIR", GTFileUtil.PathCombine(DecideMainServerRootDir(), "serveronly"), logMessages);
			SetEnvironmentVariable("GARDENOR_CFG_LW", rootDir, logMessages);
			SetEnvironmentVariable("GARDENOR_ENV_NAME", GTAppUtil.GetAppSystem(), logMessages);
			SetEnvironmentVariable("GT_LIC_SERVER", StarterContext.LicenseManager.LicServer, logMessages);
			SetEnvironmentVariable("GARDENOR_SERVERONLY_DIR_ESCAPED", app.ResolveSetting(GTFileUtil.PathCombine(DecideMainServerRootDir(), "serveronly")), logMessages);

			SetEnvironmentVariable("GARDENOR_ROOT_DIR_ESCAPED", app.ResolveSetting(rootDir), logMessages);
			SetEnvironmentVariable("GARDENOR_SERVER_DIR_ESCAPED", app.ResolveSetting(DecideServerRootDir()), logMessages);
			SetEnvironmentVariable("GARDENOR_MAIN_SERVER_DIR_ESCAPED", app.ResolveSetting(DecideMainServerRootDir()), logMessages);
			SetEnvironmentVariable("GARDENOR_SATELLITEONLY_DIR_ESCAPED", app.ResolveSetting(GTFileUtil.PathCombine(DecideServerRootDir(), "satelliteonly")), logMessages);
			SetEnvironmentVariable("GARDENOR_SATELLITEONLY_DIR", GTFileUtil.PathCombine(DecideServerRootDir(), "satelliteonly"), logMessages);
			SetEnvironmentVariable("GARDENOR_EXECUTION_DIR", app.GetExecutionDir(), logMessages);
			SetEnvironmentVariable("GARDENOR_TEMP", GTAppUtil.GetTempFolder(), logMessages);

			// Resolved after all variables above are in place, so %GARDENOR_...% references in the
			// display texts expand.
			prj.Description = ResolveSetting(prj.Description);
			prj.DisplayName = ResolveSetting(prj.DisplayName);
		}

		/// <summary>
		/// Writes the wrapper script to tempFile in UTF-8, overwriting it unless append is set. The
		/// script runs start batches, optionally the logger setup, the log lines and then the
		/// executable followed by stop batches. In Worker state it stops after the log lines.
		/// </summary>
		protected void WriteBatchFile(
			bool         enableStopBatches,
			string       workingDir,
			string       tempFile,
			string       executable,
			string       logFile,
			string projectFolder,
			string globalProjectFolder,
			IList<string> unitFolders,
			string userFolder,
			string       educationLine,
			string prjType,
			bool append = false)
		{
			// GetBatchLogFile deletes any old log at that path before the script can append to it.
			var batchLogfile = GetBatchLogFile();
			SetEnvironmentVariable("GARDENOR_WORKING_DIR", workingDir, null);
			// Doubles every backslash in both log paths before they are written into the script,
			// so C:\t\b.log becomes C:\\t\\b.log.
			batchLogfile = batchLogfile.Replace("\\", "\\\\");
			logFile = logFile.Replace("\\", "\\\\");
			using TextWriter textWriter = new StreamWriter(tempFile, append, Encoding.UTF8, 65536);
			textWriter.WriteLine("@echo off");
			textWriter.WriteLine("set > d:\\PTC\\Temp\\envs.txt");
			// Switches the console to code page 65001 (UTF-8) to match the encoding the script is
			// written in.
			textWriter.WriteLine("CHCP 65001");
			//craft a new batch

			if (AppContext.AppStatus.Contains(GTAppStates.Worker))
			{

				foreach(var env in  Process.StartInfo.Environment)
					{

						textWriter.WriteLine("set " + env.Key + "=" + env.Value);
					}


			}
			AppendBatches(workingDir, logFile, batchLogfile, projectFolder, globalProjectFolder, unitFolders, userFolder, textWriter, "start");

			// When this debug state is active, logger batches or fixed logging variables are added
			// after the start batches.
			if (AppContext.AppStatus.Contains(GTAppStates.CreoDebug))
			{
				AppendLoggerDebugBatches(workingDir, logFile, batchLogfile, projectFolder, globalProjectFolder, unitFolders, userFolder, textWriter, "logger.cfg");
			}

			textWriter.WriteLine(@"cd /D """ + workingDir + @"""");
			textWriter.WriteLine($"echo Start {prjType} >> \"{logFile}\"");
			textWriter.WriteLine($"echo \"{executable}\" >> \"{logFile}\"");

			// In Worker state, the education line, the timeout, the executable and the stop
			// batches are not written.
			if (AppContext.AppStatus.Contains(GTAppStates.Worker))
			{
				return;
			}

			// for education
			if (AppContext.AppStatus.Contains(GTAppStates.Education))
			{
				textWriter.WriteLine(educationLine);
			}

			// The timeout value from the command line is inserted verbatim before the executable
			// line.
			if (AppContext.CmdArgs.ContainsKey("gardenor:borrowTimeout"))
			{
				textWriter.WriteLine($@"timeout /t " + AppContext.CmdArgs.GetCmdArg("gardenor:borrowTimeout"));
			}

			// The executable string is written unquoted, so any quoting must already be part of
			// it.
			textWriter.WriteLine(executable + "");
			// Stop batches run in the same script after the executable returns, but only when
			// enableStopBatches is true.
			AppendStopBatches(enableStopBatches, logFile, batchLogfile, projectFolder, globalProjectFolder, unitFolders, userFolder, workingDir, textWriter);
		}

		/// <summary>
		/// Must run before OnValidate, which resolves _executionDir into the working directory.
		/// </summary>
		public void Configure(string executionDir, string executionFile)
		{
			_executionDir = executionDir;
			_executionFile = executionFile;
		}

		/// <summary>
		/// Uses the sync destination only when SyncEnabled is set and the destination is non-empty.
		/// For example, destination \\srv\sync with app system PROD gives \\srv\sync\PROD;
		/// otherwise the local root folder is returned.
		/// </summary>
		public static string DecideRootDir(string syncDestination)
		{
			if (!GARDENOR.Context.GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) || syncDestination.IsEmpty())
			{
				return GTAppUtil.GetRootDir();
			}

			return GTFileUtil.PathCombine(syncDestination, GTAppUtil.GetAppSystem());
		}

		public override void OnBeforeDo(IGTBasicProject<P, S, Lc> prj, A app)
		{
			OnBeforeDo();
		}

		/// <summary>
		/// Builds a new Process on every call. UseShellExecute must be false so that
		/// StartInfo.EnvironmentVariables reach the child process.
		/// </summary>
		public override void OnValidate(IGTBasicProject<P, S, Lc> prj, A app)
		{
			Process = new GTLicensedProcess<Lc>
			{
				StartInfo =
				{
					WorkingDirectory = app.ResolveSetting(_executionDir),
					UseShellExecute = false,
					CreateNoWindow = true
				}
			};
			OnDoValidate(prj, app);
		}

		/// <summary>
		/// Expands %NAME% references, first with the machine environment unless ContainsHomeOrTemp
		/// is true, then against Process.StartInfo.EnvironmentVariables. A match is replaced
		/// everywhere in the string and the scan restarts from the beginning, so nested references
		/// resolve. An unknown name is left as is and the scan continues after it. For example,
		/// "%A%\%B%" with A=C:\x and no B becomes "C:\x\%B%".
		/// </summary>
		public string ResolveSetting(string settingToResolve)
		{
			if (settingToResolve.IsEmpty())
			{
				return settingToResolve;
			}

			char[] separator = { '%' };

			var findStart = -1;
			var                 attempts  = 0;

			var resolvedSetting = ContainsHomeOrTemp(settingToResolve) ? settingToResolve : Environment.ExpandEnvironmentVariables(settingToResolve);

			try
			{
				// Caps the loop at 21 passes, so a self-referencing value such as A=%A% cannot
				// loop forever.
				while (findStart + 1 <= resolvedSetting.Length && resolvedSetting.IndexOf('%', findStart + 1) > -1 && attempts <= 20)
				{
					attempts++;
					var beginEnvVar = resolvedSetting.IndexOf('%', findStart + 1);
					findStart = resolvedSetting.IndexOf('%', beginEnvVar + 1);
					var startToEnd = (findStart - beginEnvVar) + 1;
					// A lone % with no closing partner gives zero here only at index 0. Elsewhere
					// it gives a negative length, Substring throws, and the catch returns the text
					// resolved so far.
					if (startToEnd == 0)
					{
						break;
					}

					var variableToResolve = resolvedSetting.Substring(beginEnvVar, startToEnd);
					var variableToSearch = variableToResolve.Trim(separator);

					var replacementString = variableToResolve;

					if (Process != null && Process.StartInfo.EnvironmentVariables.ContainsKey(variableToSearch))
					{
						replacementString = Process.StartInfo.EnvironmentVariables[variableToSearch];
						// Setting this to -1 restarts the search at index 0, because the
						// replacement may contain new % references.
						findStart = -1;
					}

					resolvedSetting = resolvedSetting.Replace(variableToResolve, replacementString);
				}

				Logger.Debug("unresolved: {0}, resolved: {1}", settingToResolve, resolvedSetting);
			}
			catch (Exception e)
			{
				Logger.Debug(e);
				Logger.Warn("Can not resolve {0}", resolvedSetting);
			}

			return resolvedSetting;
		}

		/// <summary>
		/// Fills all four outputs, none of them null. Unit folders are scanned only with units
		/// enabled and skip empty entries. User files need both units enabled and a non-empty user
		/// folder; otherwise an empty list is returned.
		/// </summary>
		public void SearchBatchesFiles(
			string             projectDir,
			bool              searchmode,
			string             prefix,
			string             applicationFolder,
			out IEnumerable<string> standardStartFiles,
			out List<string> unitStartFiles,
			out IEnumerable<string> userStartFiles,
			out IEnumerable<string> projectStartFiles
		                              )
		{
			standardStartFiles = ScanForFiles(searchmode, GTAppUtil.GetStandardFolder(applicationFolder), prefix);
			unitStartFiles = new List<string>();
			userStartFiles = new List<string>();

			if (Globals.UseUnits())
			{
				foreach (var itemUnit in GTAppUtil.GetCurrentUnitFolders(applicationFolder).Where(unitFolder => !unitFolder.IsEmpty()))
				{
					unitStartFiles.AddRange(ScanForFiles(searchmode, itemUnit, prefix));
				}
			}

			projectStartFiles = ScanForFiles(searchmode, projectDir, prefix);


			if (Globals.UseUnits() && !GTAppUtil.GetCurrentUserFolder(applicationFolder).IsEmpty())
			{
				userStartFiles = ScanForFiles(searchmode, GTAppUtil.GetCurrentUserFolder(applicationFolder), prefix);
			}
		}

		/// <summary>
		/// Uses logger.cfg*.bat files when any folder has one; otherwise it writes a fixed set of
		/// logging variables. The default config in the temp folder is written only if missing, and
		/// the script then copies it into the home-based log folder it creates.
		/// </summary>
		private void AppendLoggerDebugBatches(
			string workingDir,
			string logFile,
			string batchLogfile,
			string projectFolder,
			string globalProjectFolder,
			IList<string> unitFolders,
			string userFolder,
			TextWriter textWriter,
			string loggerCfg
		                                     )
		{
			if (FindLoggerBatch(projectFolder, globalProjectFolder, unitFolders, userFolder, loggerCfg))
			{
				AppendBatches(workingDir, logFile, batchLogfile, projectFolder, globalProjectFolder, unitFolders, userFolder, textWriter, loggerCfg);
			}
			else
			{
				textWriter.WriteLine(@"echo #######################################################>> """ + logFile + @"""");
				textWriter.WriteLine(@"echo generate debug.logger.cfg >> """ + logFile + @"""");
				textWriter.WriteLine(@"set BROWSER_IPC_LOG_ACTIVATE=t");
				textWriter.WriteLine(@"set BSC_LOG_ACTIVATE=t");
				textWriter.WriteLine(@"set PTC_BROWSER_LOG_ACTIVATE=t");
				textWriter.WriteLine(@"set PTC_BR_LOG_ACTIVATE=t");
				textWriter.WriteLine(@"set PTC_JS_COMMAND_LOG=t");
				textWriter.WriteLine(@"set PTC_LOG_ACTIVATE=t");
				textWriter.WriteLine(@"set PTC_WGM_STDFILES=t");
				textWriter.WriteLine(@"set UWGM_PRINT_XML_FILES=yes");
			}

			var configFile = GTFileUtil.PathCombine(GTAppUtil.GetTempFolder(), "logger.cfg.debug");
			if (!File.Exists(configFile))
			{
				WriteDefaultConfig(configFile);
			}
			textWriter.WriteLine("\n");
			textWriter.WriteLine("cd /D \"" + GTFileUtil.PathCombine(GTAppUtil.GetTempFolder()) + "\"");
			textWriter.WriteLine("set \"PTC_LOG_DIR=%HOMEDRIVE%%HOMEPATH%\\ANALYSEWF\"");
			textWriter.WriteLine("set \"PTC_LOG_CONFIG=%HOMEDRIVE%%HOMEPATH%\\ANALYSEWF\\logger.cfg.debug\"");
			textWriter.WriteLine("set \"PTC_WGM_STARTUP_DIR=%HOMEDRIVE%%HOMEPATH%\\ANALYSEWF\"");
			textWriter.WriteLine("set \"VC_LOG_DIR=%HOMEDRIVE%%HOMEPATH%\\ANALYSEWF\"");
			textWriter.WriteLine("if not exist \"%PTC_LOG_DIR%\" mkdir \"%PTC_LOG_DIR%\"");

			// The target is resolved against the Process environment, so a home changed by
			// ChangeHomeVariables applies here.
			textWriter.WriteLine($@"COPY ""{configFile}"" ""{ResolveSetting(LogConfigFile)}"" /y");
		}

		/// <summary>
		/// Writes nothing unless enableStopBatches is true; otherwise it runs the stop batches in
		/// the same folder order as the start batches.
		/// </summary>
		private static void AppendStopBatches(
			bool         enableStopBatches,
			string       logFile,
			string       batchLogfile,
			string projectFolder,
			string globalProjectFolder,
			IEnumerable<string> unitFolders,
			string userFolder,
			string       workingDir,
			TextWriter   textWriter
		                                     )
		{
			if (!enableStopBatches)
			{
				return;
			}


			AppendBatches(workingDir, logFile, batchLogfile, projectFolder, globalProjectFolder, unitFolders, userFolder, textWriter, "stop");
		}

		/// <summary>
		/// The check is case-insensitive through ToUpper. A single listed name disables
		/// machine-level expansion for the whole string, so every other reference in it resolves
		/// only from the Process environment.
		/// </summary>
		private static bool ContainsHomeOrTemp(string settingToResolve)
		{
			var uppercaseValue = settingToResolve.ToUpper();
			return uppercaseValue.Contains("%HOMEDRIVE%") ||
			       uppercaseValue.Contains("%HOMEPATH%") ||
			       uppercaseValue.Contains("%HOME%") ||
			       uppercaseValue.Contains("%TMP%") ||
			       uppercaseValue.Contains("%TEMP%") ||
			       uppercaseValue.Contains("%PRO_DIRECTORY%") ||
			       uppercaseValue.Contains("%PRO_MACHINE_TYPE%") ||
			       uppercaseValue.Contains("%GARDENOR_SERVER_DIR%") ||
			       uppercaseValue.Contains("%CREOAPP_DIRECTORY%") ||
			       uppercaseValue.Contains("%MECH_LP%");
		}

		/// <summary>
		/// In SyncMode, takes the first sync server that is flagged main or has IntId 1. If none
		/// matches, First throws, and any exception falls back to the local root.
		/// </summary>
		private string DecideMainServerRootDir()
		{
			try
			{
				return AppContext.AppStatus.Contains(GTAppStates.SyncMode) ?
					GTFileUtil.PathCombine(SyncContext.GetSyncServer.First(x => x.IsMain || x.IntId == 1).TxtPath, GTAppUtil.GetAppSystem()) :
					GTAppUtil.GetRootDir();
			}
			catch (Exception e)
			{
				Logger.Debug(e);
				return GTAppUtil.GetRootDir();
			}
		}

		/// <summary>
		/// In SyncMode, takes the first sync server. An empty list or any other exception falls
		/// back to the local root.
		/// </summary>
		private string DecideServerRootDir()
		{
			try
			{
				return AppContext.AppStatus.Contains(GTAppStates.SyncMode) ?
					GTFileUtil.PathCombine(SyncContext.GetSyncServer[0].TxtPath, GTAppUtil.GetAppSystem()) :
					GTAppUtil.GetRootDir();
			}
			catch (Exception e)
			{
				Logger.Debug(e);
				return GTAppUtil.GetRootDir();
			}
		}
		/// <summary>
		/// Returns true as soon as any folder holds a file matching loggerCfg*.bat. Folders are
		/// checked in the order project, global, units, user, and missing folders are skipped.
		/// </summary>
		private static bool FindLoggerBatch(string projectFolder, string globalProjectFolder, IEnumerable<string> unitFolders, string userFolder, string loggerCfg)
		{
			if (Directory.Exists(projectFolder))
			{
				if (Directory.GetFiles(projectFolder, $"{loggerCfg}*.bat").Length > 0)
				{
					return true;
				}
			}

			if (Directory.Exists(globalProjectFolder))
			{
				if (Directory.GetFiles(globalProjectFolder, $"{loggerCfg}*.bat").Length > 0)
				{
					return true;
				}
			}

			if (unitFolders.Any((unitFolder) => Directory.Exists(unitFolder) && Directory.GetFiles(unitFolder, $"{loggerCfg}*.bat").Length > 0))
			{
				return true;
			}

			return Directory.Exists(userFolder) && Directory.GetFiles(userFolder, $"{loggerCfg}*.bat").Length > 0;
		}

		/// <summary>
		/// Deletes an existing log at the candidate path. If that fails, for example because the
		/// file is locked, it tries the next name: batchLogFile.log, then batchLogFile_1.log, then
		/// batchLogFile_2.log, and so on.
		/// </summary>
		private static string GetBatchLogFile(int i = 0)
		{
			var name = i == 0 ? "batchLogFile.log" : $"batchLogFile_{i}.log";

			try
			{
				var path = GTFileUtil.PathCombine(GTAppUtil.GetTempFolder(), name);
				if (File.Exists(path))
				{
					File.Delete(path);
				}

				return path;
			}
			catch
			{
				return GetBatchLogFile(i + 1);
			}
		}

		private void RunCommands(IEnumerable<string> cmds)
		{
			var prevExe = Process.StartInfo.FileName;
			var prevArgs = Process.StartInfo.Arguments;

			foreach (var cmd in cmds)
			{
				Logger.Info("Starting batch {0}", cmd);

				try
				{
					Process.StartInfo.FileName = GTFileUtil.PathCombine(Environment.SystemDirectory, "cmd.exe");
					Process.StartInfo.Arguments = "/C \"" + cmd + "\"";

					Process.Start();
					// Waits at most 30 seconds; a batch still running after that is left running
					// and the loop moves on.
					if (!Process.WaitForExit(30000))
					{
						Logger.Warn("Batch script length longer than 30s. Will not wait longer.");
					}
				}
				catch (Exception e)
				{
					Logger.Error("Error in Batch {0}.", cmd);
					Logger.Debug(e);
				}
				finally
				{
					Logger.Info("Finished batch");
				}
			}

			Process.StartInfo.FileName = prevExe;
			Process.StartInfo.Arguments = prevArgs;
		}

		/// <summary>
		/// Order: prefixed files in dir, the PDM subfolder in search mode, then machine-specific
		/// and user-specific files. With prefix "prestart_", machine WS1 and user u1 the patterns
		/// are prestart_*, C_WS1_prestart_* and U_u1_prestart_*. The machine and user files do not
		/// start with the plain prefix, so they are not found twice.
		/// </summary>
		private List<string> ScanForFiles(bool searchmode, string dir, string keyword)
		{
			var files          = new List<string>(ScanForFiles(dir,               keyword,                       "bat"));
			if (searchmode)
			{
				files.AddRange(ScanForFiles(GTFileUtil.PathCombine(dir, "PDM"), keyword, "bat"));
			}

			files.AddRange(ScanForFiles(dir, "C_" + Environment.MachineName + "_" + keyword, "bat"));
			files.AddRange(ScanForFiles(dir, "U_" + GTAppUtil.GetUserName() + "_" + keyword, "bat"));

			return files;
		}

		/// <summary>
		/// Matches the file name after the last backslash against the keyword without regard to
		/// case, while the ".bat" suffix check is case-sensitive. Results are sorted by file name.
		/// If the enumeration call throws, an empty list is returned.
		/// </summary>
		private static IEnumerable<string> ScanForFiles(string dir, string keyword, string fileExtension)
		{
			try
			{
				return Directory.EnumerateFiles(dir)
								.Where(x =>
								{
									var f = x;
									var i = (x.LastIndexOf('\\') + 1);
									f = f[i..];

									return f.StartsWith(keyword, StringComparison.OrdinalIgnoreCase) && x.EndsWith("." + fileExtension);
								})
								.OrderBy(x =>
								{
									var f = x;
									var i = (x.LastIndexOf('\\') + 1);
									return f[i..];
								});
			}
			catch
			{
					return new List<string>(0);
			}
		}

		/// <summary>
		/// Emits five cmd for loops for the folder in the order plain, user group, user, computer
		/// group, computer. For example, type "start" in C:\p gives the pattern C:\p\start*.bat. %%
		/// is the loop-variable syntax inside batch files, and %username% and similar names expand
		/// when the script runs. A pattern with no matches runs no body.
		/// </summary>
		private static void WriteBatchFilesForFolder(TextWriter textWriter, string logFile, string batchLogfile, string type, string folder)
		{
			textWriter.WriteLine($"for %%i in (\"{GTFileUtil.PathCombine(folder, $"{type}*.bat")}\") do (");

			// The start line goes to the main log, while the batch's own output is appended to the
			// batch log.
			textWriter.WriteLine("\t(echo. Start \"%%i\" >> \"" + logFile + "\")");
			textWriter.WriteLine("\t(call \"%%i\" >> \"" + batchLogfile + "\")");
			textWriter.WriteLine(")");

			textWriter.WriteLine($"for %%i in (\"{GTFileUtil.PathCombine(folder,  "ug_%GARDENOR_USER_GROUP%_" + type + "*.bat")}\") do (");
			textWriter.WriteLine("\t(echo. Start \"%%i\" >> \"" + logFile + "\")");
			textWriter.WriteLine("\t(call \"%%i\" >> \"" + batchLogfile + "\")");
			textWriter.WriteLine(")");

			textWriter.WriteLine($"for %%i in (\"{GTFileUtil.PathCombine(folder, "u_%username%_" + type + "*.bat")}\") do (");
			textWriter.WriteLine("\t(echo. Start \"%%i\" >> \"" + logFile + "\")");
			textWriter.WriteLine("\t(call \"%%i\" >> \"" + batchLogfile + "\")");
			textWriter.WriteLine(")");

			textWriter.WriteLine($"for %%i in (\"{GTFileUtil.PathCombine(folder, "cg_%GARDENOR_COMPUTER_GROUP%_" + type + "*.bat")}\") do (");
			textWriter.WriteLine("\t(echo. Start \"%%i\" >> \"" + logFile + "\")");
			textWriter.WriteLine("\t(call \"%%i\" >> \"" + batchLogfile + "\")");
			textWriter.WriteLine(")");

			textWriter.WriteLine($"for %%i in (\"{GTFileUtil.PathCombine(folder, "c_%computername%_" + type + "*.bat")}\") do (");
			textWriter.WriteLine("\t(echo. Start \"%%i\" >> \"" + logFile + "\")");
			textWriter.WriteLine("\t(call \"%%i\" >> \"" + batchLogfile + "\")");
			textWriter.WriteLine(")");
		}

		/// <summary>
		/// Writes the fixed debug configuration, replacing any existing file at that path. Callers
		/// invoke it only when the file is missing, so an existing file is kept between runs.
		/// </summary>
		private void WriteDefaultConfig(string loggerConfig)
		{
			try
			{
				using StreamWriter sw = new StreamWriter(loggerConfig);
				sw.WriteLine("verbose_level DEBUG");
				sw.WriteLine("enable CIPSOAP DEBUG");
				sw.WriteLine("enable UWGMCLNT_PDM_ACTIONS DEBUG");
				sw.WriteLine("enable UWGMCLNT_CAD_ACTIONS DEBUG");
				sw.WriteLine("enable PROWT_PDM_ACTIONS DEBUG");
				sw.WriteLine("enable UWGM_COMM DEBUG");
				sw.WriteLine("enable Communication DEBUG");
				sw.WriteLine("enable ContentPlugin DEBUG");
				sw.WriteLine("enable CurrentLogger DISABLED");
				sw.WriteLine("enable DBObjectIBA DEBUG");
				sw.WriteLine("enable Download DEBUG");
				sw.WriteLine("enable HTTPDownload DEBUG");
				sw.WriteLine("enable LocalCache DEBUG");
				sw.WriteLine("enable Merge DEBUG");
				sw.WriteLine("enable PartIBA DEBUG");
				sw.WriteLine("enable Persistance DEBUG");
				sw.WriteLine("enable Profile DEBUG");
				sw.WriteLine("enable RefTable DISABLED");
				sw.WriteLine("enable ServerCache DEBUG");
				sw.WriteLine("enable ServerDownload DEBUG");
				sw.WriteLine("enable IndexLogging DEBUG");
				sw.WriteLine("enable ServerProfile DEBUG");
				sw.WriteLine("enable ThreadQueue DEBUG");
				sw.WriteLine("enable ToDo DISABLED");
				sw.WriteLine("enable Upload DEBUG");
				sw.WriteLine("enable WorkspaceCache DEBUG");
				sw.WriteLine("enable Ipc DISABLED");
				sw.WriteLine("enable WfImport DEBUG");
				sw.WriteLine("enable DetailActionInfo DEBUG");
				sw.WriteLine("enable Wildfire DEBUG");
				sw.WriteLine("enable UWGMLIB_CONTENT_MANAGER DEBUG");
				sw.WriteLine("enable UWGMLIB_PREFERENCES DEBUG");
				sw.WriteLine("enable UWGMCLNT_PREFERENCES DEBUG");
				sw.WriteLine("enable UWGM_CADADAPTER_TRL DEBUG");
				sw.WriteLine("enable WWGM_ADAPTER_LOGGING DEBUG");
				sw.WriteLine("enable WWGM_PREFERENCES DEBUG");
				sw.WriteLine("enable PROWT_JSCB_LOG_AREA DEBUG");
				sw.WriteLine("enable UWGM_ADAPTER DEBUG");
				sw.WriteLine("enable WindchillRTA DEBUG");
				sw.WriteLine("enable UWGMLIB_VFS DEBUG");
				sw.WriteLine("enable UWGMCLNT_VFS DEBUG");
				sw.WriteLine("enable UWGMLOCK DEBUG");
				sw.WriteLine("enable WWGM_CLIENT_VERSION DEBUG");
				sw.WriteLine("enable HTTP_INIT_AREA DEBUG");
				sw.WriteLine("enable PROWT_PROP_AREA DEBUG");
				sw.WriteLine("enable ConfigAssembly DEBUG");
				sw.WriteLine("enable PROE_PROWT DEBUG");
				sw.WriteLine("enable ECAD_ADAPTER_AREA DEBUG");
				sw.WriteLine("enable ECAD_HOOKABLE_AREA DEBUG");
				sw.WriteLine("enable ECAD_BOM_AREA DEBUG");
				sw.WriteLine("enable ECAD_CL_AD_SHARED_AREA DEBUG");
				sw.WriteLine("enable ECAD_JSCB_AREA DEBUG");
				sw.WriteLine("enable ECAD_CLIENT_AREA DEBUG");
				sw.WriteLine("enable ECAD_APP_AREA DEBUG");
				sw.WriteLine("enable ECAD_WLD_AREA ERROR");
				sw.WriteLine("enable ECAD_DLD_AREA ERROR");
				sw.WriteLine("enable ECAD_SESSION_AREA DISABLED");
				sw.WriteLine("enable ECAD_TRACKING_AREA ERROR");
				sw.WriteLine("enable PRO_WIN_SERVER TRACE");
				sw.WriteLine("enable PRO_IE TRACE");
				sw.WriteLine("enable PRO_MOZ TRACE");
				sw.WriteLine("enable WFBROWSER TRACE");
				sw.WriteLine("enable IPC_WFBROWSER TRACE");
				sw.WriteLine("enable JS_AJAX TRACE");
				sw.WriteLine("enable PRO_BR_SELENIUM TRACE");
				sw.WriteLine("use_local_time yes");
				sw.WriteLine("//Add to logging.cfg the following areas for chromium_browser:");
				sw.WriteLine("// CLIENT based logging ");
				sw.WriteLine("enable ZBAPP_MAIN TRACE");
				sw.WriteLine("enable ZBAPP_STREAM TRACE");
				sw.WriteLine("enable ZBC_BROWSER TRACE");
				sw.WriteLine("enable ZBC_CLIENT TRACE");
				sw.WriteLine("enable ZBC_UIMGR TRACE");
				sw.WriteLine("enable ZBC_WEB TRACE");
				sw.WriteLine("enable ZBC_TRAIL TRACE");
				sw.WriteLine("enable ZBU_FETCHER TRACE");
				sw.WriteLine("enable ZBU_LEGACY TRACE");
				sw.WriteLine("enable ZBU_UIMGR TRACE");
				sw.WriteLine("enable ZBC_STREAM TRACE");
				sw.WriteLine("enable ZBU_STREAM TRACE");
				sw.WriteLine("enable ZBU_JS TRACE");
				sw.WriteLine("enable ZBC_JS TRACE");
				sw.WriteLine("enable ZBU_UIWIN TRACE");
				sw.WriteLine("enable ZBU_SELENIUM TRACE");
				sw.WriteLine("// Enable ZBC_DUMP_STREAM to dump raw stream data //");
				sw.WriteLine("enable ZBC_DUMP_STREAM TRACE");
				sw.WriteLine("// AGENT based logging");
				sw.WriteLine("enable ZBAG_BROWSER TRACE");
				sw.WriteLine("enable ZBAG_SERVICE TRACE");
				sw.WriteLine("enable ZBAG_SESSION TRACE");
				sw.WriteLine("enable ZBAG_WEB_HANDLER TRACE");
				sw.WriteLine("enable ZBAG_WEB_WORKER TRACE");
				sw.WriteLine("enable ZBIE_STREAM TRACE");
				sw.WriteLine("enable ZBIE_WEB TRACE");
				sw.WriteLine("enable ZBIE_TRAIL TRACE");
				sw.WriteLine("enable ZBAG_STREAM TRACE");
				sw.WriteLine("enable ZBAG_JS TRACE");
				sw.WriteLine("enable ZBAG_AUTH TRACE");
				sw.WriteLine("enable ZBCEF_WEB TRACE");
				sw.WriteLine("enable ZBCEF_STREAM TRACE");
				sw.WriteLine("enable ZBCEF_RENDER TRACE");
				sw.WriteLine("enable ZBCEF_WEBLINK_DLL TRACE");
				sw.WriteLine("//Pro-Browser specific logging");
				sw.WriteLine("enable WFBROWSER TRACE");
				sw.WriteLine("enable PRO_WIN_SERVER TRACE");
				sw.WriteLine("enable PRO_IE TRACE");
				sw.WriteLine("enable PRO_MOZ TRACE");
				sw.WriteLine("enable IPC_WFBROWSER TRACE");
				sw.WriteLine("//Relevant areas");
				sw.WriteLine("enable LU_PEER INFO");
				sw.WriteLine("enable CREO_ZBROWSER TRACE");
				sw.WriteLine("enable PROEP_HISTORY TRACE");
				sw.WriteLine("// CED logging");
				sw.WriteLine("enable CCMD_PROF TRACE");
				sw.WriteLine("enable CCM DEBUG");
				sw.WriteLine("enable CCMD DEBUG");
				sw.WriteLine("// New added by wgmlogger");
				sw.WriteLine("enable CommonspaceCache TRACE");
				sw.WriteLine("enable SRVMGR_AG TRACE");
				sw.WriteLine("enable SRVMGR_CL TRACE");
				sw.WriteLine("enable ZBU_TRLMGR TRACE");
				sw.WriteLine("");
			}
			catch (Exception e)
			{
				// A failed write is only logged; the script is still written and its COPY line
				// still points at this path.
				Logger.Error("Can not writer logger.cfg to file {0}", loggerConfig);
				Logger.Debug(e);
			}
		}
	}
}
