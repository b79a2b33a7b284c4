/*
 * Handles Inventor's UserApplicationOptions.xml. OnValidate works out the target path, either in a
 * custom folder or under roaming AppData, clears the project's selectable config entries and runs
 * the shared search and analysis over the "inventor" project folder. It then writes its log to the
 * project logger. OnBeforeDo and OnDo hand the copy work to the base class, gated by
 * CopyApplConfig. The static search functions decide which files count as config sources.
 */
using App_Inventor.DApp.Inventor.Enums;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Util;
using System;
using System.IO;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.Logging;

namespace GARDENOR.Core.DApp.Inventor.ConfigTasks
{
	class GTInvConfigAppenderTask : GTAbstractInvConfigAppenderTask
	{
		public GTInvConfigAppenderTask() : base(SearchFunction, SearchTagFunction)
		{
		}

		public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
		{
			BeforeCopy(prj, prj.SysEnv.CopyApplConfig == GTYesNo.Yes);
		}

		public override void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
		{
			DoCopy(prj, app, prj.SysEnv.CopyApplConfig == GTYesNo.Yes, false);
		}

		public override void OnValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
		{
			var log = new GTLogStringBuilder();

			log.AppendLine("**********");
			log.AppendLine("\tStart calculate UserApplicationOptions.xml");

			try
			{
				if (prj.SysEnv.ConfigLocation == GTInvConfigFileLocation.Custom)
				{
					log.AppendLine("\tTarget of UserApplicationOptions.xml: Custom");

					TargetConfigFile = GTFileUtil.PathCombine(prj.SysEnv.ConfigPath, "UserApplicationOptions.xml");
				}
				else
				{
					log.AppendLine("\tTarget of UserApplicationOptions.xml: Appdata");

					// If GetRelease returns "2023", the read-only target is
					// AppData\Autodesk\Inventor Read-only Mode 2023\UserApplicationOptions.xml,
					// and the normal one is AppData\Autodesk\Inventor
					// 2023\UserApplicationOptions.xml.
					var installVer = prj.Prj.UseReadOnlyMode == GTYesNo.Yes ?
							$"Inventor Read-only Mode {app.GetRelease()}" :
							$"Inventor {app.GetRelease()}";

					TargetConfigFile = GTFileUtil.PathCombine(
							Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
							"Autodesk", installVer, "UserApplicationOptions.xml");
				}

				var projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");

				log.AppendLine($"\t\tLocation {TargetConfigFile}");

				// The cast requires a GTInventorProject; any other project type throws, and the
				// catch below turns that into a validation error. Null entries are skipped.
				foreach (var pro in ((GTInventorProject)prj).Model.SelectableConfigProsPaged)
				{
					pro?.Clear();
				}

				SearchAndAnalyze(prj, app, log, projectFolder, false);
			}
			catch (Exception ex)
			{
				// Any failure is logged and rethrown as validation error ERR-3 with the original
				// message appended; the finally block still writes the log.
				Logger.Error(ex);

				throw new global::Shared.DApp.GTValidationException("ERR-3", "Error during config file handling " + ex.Message, global::Shared.DApp.GTErrorObject.GTSeverity.Error);
			}
			finally
			{
				log.AppendLine("\tFinished calculate UserApplicationOptions.xml");
				log.AppendLine("**********");

				GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor, log);
			}
		}

		private static bool SearchFunction(string x, GTTagList tagList)
		{
			return TypedSearchFunction(x, tagList, "xml");
		}

		private static bool SearchTagFunction(string x)
		{
			// Looks only at the part after the last backslash, and both tests are case-sensitive:
			// C:\p\config_a.xml matches, C:\p\Config_a.xml does not.
			return x.Substring(x.LastIndexOf('\\') + 1).StartsWith("config_") && x.EndsWith(".xml");
		}

		/// <summary>
		/// Accepts three case-insensitive prefixes, "config", "U_&lt;user&gt;_config" and
		/// "C_&lt;machine&gt;_config", and each also needs ContainsAppendix to pass for the file
		/// type and tags. Any exception, for example from a null path, yields false.
		/// </summary>
		private static bool TypedSearchFunction(string path, GTTagList tagList, string fileType)
		{
			try
			{
				var filename = System.IO.Path.GetFileName(path);

				if (filename.StartsWith("config", StringComparison.OrdinalIgnoreCase) &&
						ContainsAppendix(filename,
								fileType, tagList))
				{
					return true;
				}

				if (filename.StartsWith($"U_{GTAppUtil.GetUserName()}_config", StringComparison.OrdinalIgnoreCase) &&
						ContainsAppendix(filename,
								fileType, tagList))
				{
					return true;
				}

				return filename.StartsWith($"C_{Environment.MachineName}_config", StringComparison.OrdinalIgnoreCase) &&
						ContainsAppendix(filename,
								fileType, tagList);
			}
			catch
			{
				return false;
			}
		}
	}
}
