/*
 * Imports a default.sldreg registry file for SolidWorks when the current user has no SolidWorks
 * registry key for the project's version. OnDo checks for that key. LoadDefaultConfig finds the
 * file through GetDefaultConfig and runs a hidden reg.exe import, waiting at most 30 seconds for
 * it. GetDefaultConfig searches a fixed sequence of folders and returns the first match.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.SolidWorks;
using NLog;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.SolidWorks.ConfigTasks
{
	internal class GTSolidWorksDefaultConfigTask : GTGenericSolidWorksTask
	{
		private const string DefaultConfig = "default.sldreg";

		private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
		private const string FoundDefaultConfig = "Found default.sldreg in {0}";

		/// <summary>
		/// The search order is: resolved user config dir, current user folder (only with
		/// HasAdvExtLic), project folder, unit folders (only when UseUnits), and then the standard
		/// folder. It returns an empty string when nothing is found.
		/// </summary>
		public static string GetDefaultConfig(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
		{
			string file;
			GTGlobals globals = GTContextProvider.LazyLoadContext.Globals.Value;

			// A null UserConfigDir becomes an empty string, and an empty resolved path skips this
			// step.
			string userCfg = app.ResolveSetting(prj.SysEnv.UserConfigDir ?? string.Empty);
			if (!userCfg.IsEmpty())
			{
				file = SearchForDefaultConfig(userCfg);
				if (!file.IsEmpty())
				{
					return file;
				}
			}

			if (globals.HasAdvExtLic)
			{
				file = SearchForDefaultConfig(GTAppUtil.GetCurrentUserFolder("solid_works"));
				if (!file.IsEmpty())
				{
					return file;
				}
			}

			file = SearchForDefaultConfig(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works"));
			if (!file.IsEmpty())
			{
				return file;
			}


			if (globals.UseUnits())
			{
				// The folders are reversed, so the last unit folder returned is checked first.
				foreach (var currPath in GTAppUtil.GetCurrentUnitFolders("solid_works").Reverse())
				{
					file = SearchForDefaultConfig(currPath);
					if (!file.IsEmpty())
					{
						return file;
					}
				}
			}

			file = SearchForDefaultConfig(GTAppUtil.GetStandardFolder("solid_works"));

			return file;
		}

		public bool LoadDefaultConfig(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
		{
			string sldregpath = GetDefaultConfig(prj, app);
			if (sldregpath.IsEmpty())
			{
				Logger.Info("No default.sldreg found.");
				return false;
			}
			Logger.Info("Start loading default.sldreg");
			try
			{
				Process process = new Process();
				process.StartInfo.FileName =
					GTFileUtil.PathCombine(Environment.SystemDirectory, "reg.exe");
				process.StartInfo.ArgumentList.Add("import");
				process.StartInfo.ArgumentList.Add(sldregpath);
				process.StartInfo.CreateNoWindow = true;
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				process.Start();
				// On timeout, this logs a warning and still returns true, without stopping the
				// process.
				if (!process.WaitForExit(30000))
				{
					Logger.Warn(
						"Batch script length longer than 30s. Will not wait longer.");
				}
				return true;
			}
			catch (Exception e)
			{
				Logger.Error("Error loading default.sldreg");
				Logger.Debug(e);
				return false;
			}
			finally
			{
				// This also runs after an exception, so the finish message appears in every case.
				Logger.Info("Finished loading default.sldreg");
			}
		}

		public override void OnDo(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
		{
			Logger.Info("{0}", new string('-', 68));
			Logger.Info("Start checking for default.sldreg");

			// The key path uses the version's display name. If the key exists, the user's current
			// SolidWorks settings are kept and no import runs.
			var regKey = GTRegistryReaderUtil.ReadCurrentUser(@"SOFTWARE\SolidWorks\" + prj.Prj.Version.GetDisplayNameAttribute(), false);
			if (regKey != null)
			{
				Logger.Info("Skip loading default.sldreg");
				Logger.Info("Finished checking for default.sldreg");
				return;
			}
			LoadDefaultConfig(prj, app);
			Logger.Info("Finished checking for default.sldreg");
			Logger.Info("");
		}

		/// <summary>
		/// Checks only the given folder itself, not its subfolders.
		/// </summary>
		private static string SearchForDefaultConfig(string folder)
		{
			string tmp = GTFileUtil.PathCombine(folder, DefaultConfig);
			if (File.Exists(tmp))
			{
				Logger.Info(FoundDefaultConfig, tmp);
				return tmp;
			}
			return string.Empty;
		}
	}
}
