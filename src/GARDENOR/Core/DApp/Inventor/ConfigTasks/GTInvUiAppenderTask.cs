/*
 * Handles Inventor's InventorCustomization.xml the same way the config appender handles its
 * options file. OnValidate sets the target path in the custom UI folder or under roaming AppData,
 * clears the project's selectable config entries, runs the shared search and analysis over the
 * "inventor" project folder and logs the run. OnBeforeDo and OnDo delegate copying to the base
 * class, gated by CopyCustomFile. The static search functions pick source files by "ui" name
 * prefixes.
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
	class GTInvUiAppenderTask : GTAbstractInvConfigAppenderTask
	{
		public GTInvUiAppenderTask() : base(SearchFunction, SearchTagFunction)
		{
		}

		public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
		{
			BeforeCopy(prj, prj.SysEnv.CopyCustomFile == GTYesNo.Yes);
		}

		public override void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
		{
			DoCopy(prj, app, prj.SysEnv.CopyCustomFile == GTYesNo.Yes, true);
		}

		public override void OnValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
		{
			var log = new GTLogStringBuilder();

			log.AppendLine("**********");
			log.AppendLine("\tStart calculate InventorCustomization.xml");

			try
			{
				if (prj.SysEnv.UiLocation == GTInvConfigFileLocation.Custom)
				{
					log.AppendLine("\tTarget of InventorCustomization.xml: Custom");

					TargetConfigFile = GTFileUtil.PathCombine(prj.SysEnv.UiPath, "InventorCustomization.xml");
				}
				else
				{
					log.AppendLine("\tTarget of InventorCustomization.xml: Appdata");

					// If GetRelease returns "2023", the target is AppData\Autodesk\Inventor
					// 2023\InventorCustomization.xml, or the "Inventor Read-only Mode 2023" folder
					// in read-only mode.
					var installVer = prj.Prj.UseReadOnlyMode == GTYesNo.Yes ?
							$"Inventor Read-only Mode {app.GetRelease()}" :
							$"Inventor {app.GetRelease()}";

					TargetConfigFile = GTFileUtil.PathCombine(
							Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
							"Autodesk", installVer, "InventorCustomization.xml");
				}

				var projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");

				log.AppendLine($"\t\tLocation {TargetConfigFile}");

				// The cast requires a GTInventorProject; any other type throws, and the catch
				// turns that into a validation error.
				foreach (var pro in ((GTInventorProject)prj).Model.SelectableConfigProsPaged)
				{
					pro?.Clear();
				}

				SearchAndAnalyze(prj, app, log, projectFolder, true);
			}
			catch (Exception ex)
			{
				// Failures become validation error ERR-3 with the cause's message; the finally
				// block still logs.
				Logger.Error(ex);

				throw new global::Shared.DApp.GTValidationException("ERR-3", "Error during ui file handling " + ex.Message, global::Shared.DApp.GTErrorObject.GTSeverity.Error);
			}
			finally
			{
				log.AppendLine("\tFinished calculate InventorCustomization.xml");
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
			return x.Substring(x.LastIndexOf('\\') + 1).StartsWith("ui_") && x.EndsWith(".xml");
		}

		/// <summary>
		/// Accepts the case-insensitive prefixes "ui", "U_&lt;user&gt;_ui" and
		/// "C_&lt;machine&gt;_ui", each also requiring ContainsAppendix to pass. Exceptions yield
		/// false.
		/// </summary>
		private static bool TypedSearchFunction(string path, GTTagList tagList, string fileType)
		{
			try
			{
				var filename = System.IO.Path.GetFileName(path);

				if (filename.StartsWith("ui", StringComparison.OrdinalIgnoreCase) &&
						ContainsAppendix(filename,
								fileType, tagList))
				{
					return true;
				}

				if (filename.StartsWith($"U_{GTAppUtil.GetUserName()}_ui", StringComparison.OrdinalIgnoreCase) &&
						ContainsAppendix(filename,
								fileType, tagList))
				{
					return true;
				}

				return filename.StartsWith($"C_{Environment.MachineName}_ui", StringComparison.OrdinalIgnoreCase) &&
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
