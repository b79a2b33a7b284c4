/*
 * Turns Inventor project records from the database into project objects and decides which Inventor
 * installation definition each one uses. CreateAllProjects runs CalculateProject in parallel over
 * the records from GetProjects, and each run adds its results to a shared concurrent bag. Outside
 * Admin status, CalculateProject skips locked or unauthorized projects, merges the Inventor system
 * environment settings into a clone, and then builds the user's custom variants through
 * DoCreateOne. SearchDefinition chooses the definition in one of three ways: an empty one for
 * Admin, one located from Inventor.exe for the Path version, or the highest registry entry
 * otherwise. A failure is logged against the project, and that project is left out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Messages;
using NLog;
using Shared.AppStatus;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Util;
using GARDENOR.Shared.DApp.Generic.Builder;

namespace GARDENOR.Core.DApp.Inventor
{
	[GTProjectBuilder]
	public class GTInventorProjectBuilder : GTAbstractProjectBuilder<GTInventorLicenseContext, IGTInvProject>
	{
		private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

		/// <summary>
		/// Queried only by GetFromRegistry when a project names a concrete Inventor version.
		/// </summary>
		private readonly GTAppDefinitionRegistry _appRegistry = GTAppDefinitionRegistry.GetRegistry();

		public GTInventorProjectBuilder() : base(new GTInventorLicenseContext())
		{
			
		}

		/// <summary>
		/// One record can add nothing (skipped or failed), one project, or the base project plus
		/// its custom variants. The returned list follows the bag's order, not the input order.
		/// </summary>
		protected override List<IGTGenericProject> CreateAllProjects(List<IGTInvProject> projects)
		{
			var prjs = new ConcurrentBag<IGTGenericProject>();
			Parallel.ForEach(projects, p => { CalculateProject(p, prjs); });
			return prjs.ToList();
		}

		protected override List<IGTInvProject> GetProjects()
		{
			return new GTInventorDatabase().GetProjects();
		}

		/// <summary>
		/// Unlike CalculateProject, this does no lock or permission check and shows no progress
		/// message. It always merges prj with the system environments, even in Admin status, and it
		/// returns null after logging if anything throws.
		/// </summary>
		public override IGTGenericProject DoCreateOne(IGTInvProject prj)
		{
			IGTInvSystemEnvs systemEnvs = new GTTblInvSystemEnv().AsInterface();
			// The new environment object first receives the standard settings. Outside Admin, it
			// is then merged with the Inventor-specific settings.
			systemEnvs.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
			try
			{
				if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
				{
					systemEnvs = systemEnvs.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTInvSystemEnvs>());
				}
				var res = new GTInventorProject(new GTInventorApp(SearchDefinition(prj, systemEnvs)), prj.InventorMergeWithSysEnv(systemEnvs), systemEnvs, LicContext);
				// Registration is skipped when no GTProjectRegistry is available from the IoC
				// container.
				Ioc.Default.GetService<GTProjectRegistry>()?.StoreProject(res);
				return res;
			}
			catch (Exception e)
			{
				LogProjectError(prj, e);
			}
			return null;
		}

		/// <summary>
		/// Builds one extra project for each custom project the user defined on top of p. A variant
		/// that cannot be built is dropped without stopping the loop.
		/// </summary>
		private void CalculateCustomProjects(IGTInvProject p, ConcurrentBag<IGTGenericProject> prjs)
		{
			foreach (var customPrj in UserContext.UserCustomization.GetCustomProjects(p.ProjectId, GTProjectType.Inventor))
			{
				// The variant is built from a clone, so p keeps its own name and id. If Clone
				// returns something that is not an IGTInvProject, that variant is skipped.
				var prjClone = p.Clone() as IGTInvProject;
				if (prjClone == null)
				{
					continue;
				}
				prjClone.ProjectName = customPrj.CustomName;
				prjClone.DisplayName = customPrj.CustomName;
				prjClone.ProjectId = customPrj.CustomProjectId;
				// The sort position comes from the custom id minus 1000000; for example, custom id
				// 1000007 gives SortPos 7.
				prjClone.SortPos = (int) (customPrj.CustomProjectId - 1000000L);
				var newPrj = DoCreateOne(prjClone);
				if (newPrj == null)
				{
					continue;
				}
				// This links the variant to the display name of the project it was derived from.
				newPrj.BasePrjName = p.DisplayName;
				prjs.Add(newPrj);
			}
		}

		/// <summary>
		/// In Admin status, the record is used as is, with only the standard environments and no
		/// custom variants. Otherwise, the steps below filter, merge and clone before building. Any
		/// exception is logged against the original record p.
		/// </summary>
		private void CalculateProject(IGTInvProject p, ConcurrentBag<IGTGenericProject> prjs)
		{
			IGTInvProject prjClone = p;
			IGTInvSystemEnvs systemEnvs = new GTTblInvSystemEnv().AsInterface();
			systemEnvs.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
			try
			{
				var useProjectSysEnv = prjClone;
				if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
				{
					if (CheckSkipPrj(prjClone))
					{
						return;
					}

					GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, prjClone.DisplayName));
					systemEnvs = systemEnvs.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTInvSystemEnvs>());
					// The merge works on a clone, while CalculateCustomProjects below still
					// receives the original p.
					prjClone = (IGTInvProject) p.Clone();
					useProjectSysEnv = prjClone.InventorMergeWithSysEnv(systemEnvs);
				}
				// The definition is searched with prjClone, but the project is built from the
				// merged result useProjectSysEnv.
				var gtInventorProject = new GTInventorProject(new GTInventorApp(SearchDefinition(prjClone, systemEnvs)), useProjectSysEnv, systemEnvs, LicContext);
				prjs.Add(gtInventorProject);
				if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
				{
					// Custom variants are added only after their base project has been added
					// successfully.
					CalculateCustomProjects(p, prjs);
				}
			}
			catch (Exception e)
			{
				LogProjectError(p, e);
			}
		}

		/// <summary>
		/// Any exception from the file check counts as not found, so SearchInstallRoot keeps
		/// climbing.
		/// </summary>
		private static bool CheckExeExists(string exe)
		{
			try
			{
				return File.Exists(exe);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Walks up from installDir to the folder holding Inventor.exe and falls back to installDir
		/// when the search gives up. It then takes the last space-separated token of the exe's
		/// ProductVersion as the version string; for example, a version ending in " 2024" gives
		/// Inv2024.
		/// </summary>
		private static GTGenericInventorAppDefinition CheckPath(string installDir)
		{
			installDir = SearchInstallRoot(installDir) ?? installDir;
			string[] parts = FileVersionInfo.GetVersionInfo(GeneratePathToExe(installDir))
				.ProductVersion?.Split(' ') ?? Array.Empty<string>();
			string version = parts[parts.Length - 1];
			return FixedPathDefinition(version, installDir);
		}

		/// <summary>
		/// Returns true when the project must be skipped. The lock check comes before the
		/// group-permission check, and only the first matching reason is logged.
		/// </summary>
		private bool CheckSkipPrj(IGTInvProject prj)
		{
			if (prj.IsLocked == GTYesNo.Yes)
			{
				LogProjectLocked(prj);
				return true;
			}

			if (prj.UseGroups == GTYesNo.Yes && !UserHasProjectRights(prj.ProjectId, GTProjectType.Inventor))
			{
				LogProjectNoPermission(prj);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Version values without their own case, including Path, fall back to the 2023 definition.
		/// </summary>
		private static GTGenericInventorAppDefinition EmptyDefinition(App_Inventor.DApp.Inventor.Enums.GTInventorVersion version)
		{
			switch (version)
			{
				case App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2021:
					return new GTInventor2021Definition();
				case App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2022:
					return new GTInventor2022Definition();
				case App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2023:
					return new GTInventor2023Definition();
				case App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2024:
					return new GTInventor2024Definition();
				case App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2025:
					return new GTInventor2025Definition();
				default:
					return new GTInventor2023Definition();
			}
		}

		/// <summary>
		/// The class is chosen from the version string, and the instance is then initialized from
		/// the given install path.
		/// </summary>
		private static GTGenericInventorAppDefinition FixedPathDefinition(string version, string path)
		{
			var def = EmptyDefinition(GetInventorVersion(version));
			def.InitByPath(path);
			return def;
		}

		private static string GeneratePathToExe(string installDir)
		{
			return GTFileUtil.PathCombine(installDir, "Inventor.exe");
		}

		/// <summary>
		/// Looks the definition up by the version enum's definition attribute together with
		/// "Inventor". The cast throws if the registry returns a different definition type.
		/// </summary>
		private GTGenericInventorAppDefinition GetFromRegistry(IGTInvProject prj)
		{
			var def = prj.Version.GetDefinitionAttribute();
			return (GTGenericInventorAppDefinition) _appRegistry.GetHighestByNameAndRelease(def, "Inventor");
		}

		/// <summary>
		/// Any string other than "2021" to "2025" maps to Inv2023, for example an empty string or
		/// "2026".
		/// </summary>
		private static App_Inventor.DApp.Inventor.Enums.GTInventorVersion GetInventorVersion(string version)
		{
			switch (version)
			{
				case "2021":
					return App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2021;
				case "2022":
					return App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2022;
				case "2023":
					return App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2023;
				case "2024":
					return App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2024;
				case "2025":
					return App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2025;
				default:
					return App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2023;
			}
		}

		/// <summary>
		/// The project log receives a header and the project's parameters, while the exception
		/// itself goes only to the debug logger. The collected messages are then written out to the
		/// project's log file.
		/// </summary>
		private static void LogProjectError(IGTInvProject prj, Exception e)
		{
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				GTProjectLogger.GenerateHeader(prj.ProjectName));
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				"ERROR: No Inventor found. Project will be skipped.");
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				"Parameter: " + prj.ProjectName);
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				"Project_Dir: " + prj.ProjectDir);
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				"Install_Dir: " + prj.InstallDir);
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				"Display_Name: " + prj.DisplayName);
			Logger.Debug("ERROR: In project {0}, {1}. Cause {2}", prj.ProjectId, prj.ProjectName, e);
			GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.Inventor, prj.ProjectName);
		}

		private void LogProjectLocked(IGTInvProject prj)
		{
			// Both the locked and the no-permission messages depend on the same
			// LogNoProjectPermissions setting.
			if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions != GTYesNo.Yes)
			{
				return;
			}
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				GTProjectLogger.GenerateHeader(prj.ProjectName));
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, "Project is is locked.");
			GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.Inventor, prj.ProjectName);
		}

		private void LogProjectNoPermission(IGTInvProject prj)
		{
			if(ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions != GTYesNo.Yes)
			{
				return;
			}
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				GTProjectLogger.GenerateHeader(prj.ProjectName));
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.Inventor, 
				"User " + GTAppUtil.GetUserName() + " has no permission for project.");
			GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.Inventor, prj.ProjectName);
		}

		/// <summary>
		/// mergedSysEnv is used only for its InstallDir, as a fallback when the project has none.
		/// </summary>
		private GTGenericInventorAppDefinition SearchDefinition(IGTInvProject prj,
			IGTInvSystemEnvs mergedSysEnv)
		{
			if (AppContext.AppStatus.Contains(GTAppStates.Admin))
			{
				App_Inventor.DApp.Inventor.Enums.GTInventorVersion invVersion = App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Inv2023;
				try
				{
					// If reading the version throws, the Inv2023 default stays in place.
					invVersion = prj.Version;
				}
				catch
				{
					// ignored
				}
				return EmptyDefinition(invVersion);
			}
			// A non-empty install directory on the project overrides the one from the system
			// environments.
			string installDir = prj.InstallDir.IsEmpty() ? mergedSysEnv.InstallDir : prj.InstallDir;
			if (prj.Version == App_Inventor.DApp.Inventor.Enums.GTInventorVersion.Path)
			{
				return CheckPath(installDir);
			}
			return GetFromRegistry(prj);
		}

		/// <summary>
		/// Moves to the parent directory until Inventor.exe is found there. It returns null only
		/// when GetParentDirectory throws.
		/// </summary>
		private static string SearchInstallRoot(string installDir)
		{
			while (!CheckExeExists(GeneratePathToExe(installDir)))
			{
				try
				{
					installDir = installDir.GetParentDirectory();
				}
				catch
				{
					return null;
				}
			}
			return installDir;
		}
	}
}
