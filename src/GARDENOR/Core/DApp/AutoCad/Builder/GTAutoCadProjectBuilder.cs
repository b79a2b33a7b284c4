/*
 * Turns AutoCAD project rows from the database into project objects and picks the AutoCAD
 * application definition each one uses. CreateAllProjects runs CalculateProject for every row in
 * parallel. For non-admins, CalculateProject drops locked or unpermitted rows, shows progress and
 * merges the AutoCAD system envs into the standard ones before building a GTAutoCadProject.
 * DoCreateOne builds a single project without the skip checks and stores it in the IoC project
 * registry. SearchDefinition decides the definition: admins get an empty one from the row's
 * version, and others get a registry lookup or a search of the install directory. Any failure is
 * logged for that project, and the project is left out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using App_AutoCad.DApp.AutoCad.Enums;
using AutoProjectApp.DApp;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using Database.Model.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Messages;
using NLog;
using Shared.AppStatus;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Messages.Impl;
using Shared.Util;
using FileUtil = Shared.Util.GTFileUtil;
using PathUtil = Shared.Util.GTPathUtil;

namespace GARDENOR.Core.DApp.AutoCad.Builder
{
	[GTProjectBuilder]
	public class GTAutoCadProjectBuilder : GTAbstractProjectBuilder<GTAutoProjectLicenseContext, IGTAcadProject>
	{
		/// <summary>
		/// Used only by GetFromRegistry, which looks up the highest definition matching the row's
		/// version definition attribute and app id string attribute.
		/// </summary>
		private readonly GTAppDefinitionRegistry _appRegistry = GTAppDefinitionRegistry.GetRegistry();
		private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

		public GTAutoCadProjectBuilder() : base(new GTAutoProjectLicenseContext())
		{
		}

		protected override List<IGTGenericProject> CreateAllProjects(List<IGTAcadProject> projects)
		{
			// When the user is neither admin nor allowed to see auto projects, nothing is built
			// and an empty list is returned.
			if (!IsActive())
				return [];

			// A ConcurrentBag is used because parallel workers add to it, so the returned order
			// need not match the input order.
			var prjs = new ConcurrentBag<IGTGenericProject>();

			// CalculateProject catches errors raised in its try block and logs them, so a failing
			// row is only missing from the result and does not stop the loop.
			Parallel.ForEach(projects, p => { CalculateProject(p, prjs); });

			return [.. prjs];
		}

		protected override List<IGTAcadProject> GetProjects()
		{
			return new GTAutoCadDatabase().GetProjects();
		}

		protected override bool IsActive()
		{
			return AppContext.AppStatus.Contains(GTAppStates.Admin) || UserContext.UserRights.CanSeeAutoProject;
		}

		/// <summary>
		/// Unlike CalculateProject, this skips the lock and permission checks and the progress
		/// message, and returns null after logging when building fails.
		/// </summary>
		public override IGTGenericProject DoCreateOne(IGTAcadProject prj)
		{
			// Envs start from the standard system envs; only non-admin users also get the
			// AutoCAD-specific envs merged in.
			var envs = new GTTblAcadSystemEnv().AsInterface();
			envs.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();

			try
			{
				if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
				{
					envs = envs.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTAcadSystemEnvs>());
				}

				var project = new GTAutoCadProject(new GTAutoCadApp(SearchDefinition(prj)), prj, envs, LicContext);
				var projectRegistry = Ioc.Default.GetService<GTProjectRegistry>();
				// If no GTProjectRegistry is registered, the project is still returned but not
				// stored.
				projectRegistry?.StoreProject(project);
				return project;
			}
			catch (Exception e)
			{
				LogProjectError(prj, e);
			}

			return null;
		}

		private void CalculateProject(IGTAcadProject p, ConcurrentBag<IGTGenericProject> prjs)
		{
			var prj = p;
			var envs = new GTTblAcadSystemEnv().AsInterface();
			envs.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();

			try
			{
				if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
				{
					// The skip check comes before the progress message, so skipped projects never
					// show in the progress dialog.
					if (CheckSkipPrj(prj))
						return;

					GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, prj.DisplayName));

					envs = envs.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTAcadSystemEnvs>());
				}

				var project = new GTAutoCadProject(new GTAutoCadApp(SearchDefinition(prj)), prj, envs, LicContext);
				prjs.Add(project);
			}
			catch (Exception e)
			{
				LogProjectError(p, e);
			}
		}

		/// <summary>
		/// Any exception from File.Exists is treated as "missing", so SearchInstallRoot keeps
		/// climbing instead of failing.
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
		/// Example: if the install dir is a subfolder below the folder holding acad.exe, the search
		/// climbs to that folder and reads the exe's ProductVersion. If no root is found, the
		/// original dir is used, and GetVersionInfo throws for a missing file, which the callers
		/// log.
		/// </summary>
		private static GTGenericAutoCadAppDefinition CheckPath(string installDir, GTAutoCadAppId acadType)
		{
			installDir = SearchInstallRoot(installDir, acadType) ?? installDir;
			var version = FileVersionInfo.GetVersionInfo(GeneratePathToExe(installDir, acadType)).ProductVersion.Trim();
			return FixedPathDefinition(version, acadType, installDir);
		}

		/// <summary>
		/// Locked projects are always skipped. Rights are checked only when UseGroups is Yes, so
		/// projects that don't use groups pass for every user.
		/// </summary>
		private bool CheckSkipPrj(IGTAcadProject prj)
		{
			if (prj.IsLocked == GTYesNo.Yes)
			{
				LogProjectLocked(prj);
				return true;
			}

			if (prj.UseGroups != GTYesNo.Yes || UserHasProjectRights(prj.ProjectId, GTProjectType.AutoCad))
				return false;

			LogProjectNoPermission(prj);
			return true;
		}

		/// <summary>
		/// LT definitions take no app id. Any version not listed falls back to the full AutoCAD
		/// 2023 definition.
		/// </summary>
		private static GTGenericAutoCadAppDefinition EmptyDefinition(GTAutoCadVersion version, GTAutoCadAppId acadType)
		{
			switch (version)
			{
				case GTAutoCadVersion.Acad2021: return new GTAutoCad2021Definition(acadType);
				case GTAutoCadVersion.Acad2022: return new GTAutoCad2022Definition(acadType);
				case GTAutoCadVersion.Acad2023: return new GTAutoCad2023Definition(acadType);
				case GTAutoCadVersion.Acad2024: return new GTAutoCad2024Definition(acadType);
				case GTAutoCadVersion.Acad2025: return new GTAutoCad2025Definition(acadType);

				case GTAutoCadVersion.AcadLt2021: return new GTAutoCadLt2021Definition();
				case GTAutoCadVersion.AcadLt2022: return new GTAutoCadLt2022Definition();
				case GTAutoCadVersion.AcadLt2023: return new GTAutoCadLt2023Definition();
				case GTAutoCadVersion.AcadLt2024: return new GTAutoCadLt2024Definition();
				case GTAutoCadVersion.AcadLt2025: return new GTAutoCadLt2025Definition();

				default: return new GTAutoCad2023Definition(acadType);
			}
		}

		private static GTGenericAutoCadAppDefinition FixedPathDefinition(string version, GTAutoCadAppId acadType, string path)
		{
			var definition = EmptyDefinition(GetAutoCadVersion(version), acadType);
			definition.InitByPath(path);
			return definition;
		}

		private static string GeneratePathToExe(string installDir, GTAutoCadAppId acadType)
		{
			return FileUtil.PathCombine(installDir, acadType == GTAutoCadAppId.AutoCadLt ? "acadlt.exe" : "acad.exe");
		}

		/// <summary>
		/// Takes the first enum value whose product id is a prefix of the version string, so enum
		/// order decides which value wins when ids overlap. If nothing matches, First throws, and
		/// the result is Acad2023.
		/// </summary>
		private static GTAutoCadVersion GetAutoCadVersion(string version)
		{
			try
			{
				return Enum.GetValues(typeof(GTAutoCadVersion)).Cast<GTAutoCadVersion>()
					.First(x => version.StartsWith(x.GetProductId()));
			}
			catch
			{
				return GTAutoCadVersion.Acad2023;
			}
		}

		private GTGenericAutoCadAppDefinition GetFromRegistry(IGTAcadProject prj)
		{
			return (GTGenericAutoCadAppDefinition)_appRegistry.GetHighestByNameAndRelease(prj.Version.GetDefinitionAttribute(),
				prj.AppId.GetStringAttribute());
		}

		/// <summary>
		/// The log text says no AutoCAD was found whatever the exception was. The exception itself
		/// goes only to the debug logger, and the project log is then written to file.
		/// </summary>
		private static void LogProjectError(IGTAcadProject prj, Exception e)
		{
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				GTProjectLogger.GenerateHeader(prj.ProjectName));

			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"ERROR: No AutoCAD found. Project will be skipped.");
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"Parameter: " + prj.ProjectName);
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"Project_Dir: " + prj.ProjectDir);
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"Install_Dir: " + prj.InstallDir);
			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"Display_Name: " + prj.DisplayName);

			Logger.Debug("ERROR: In project {0}, {1}. Cause {2}", prj.ProjectId, prj.ProjectName, e);
			GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.AutoCad, prj.ProjectName);
		}

		private void LogProjectLocked(IGTAcadProject prj)
		{
			// Locked-project messages are also gated by the LogNoProjectPermissions setting; when
			// it isn't Yes, nothing is logged.
			if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions !=
				GTYesNo.Yes)
				return;

			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				GTProjectLogger.GenerateHeader(prj.ProjectName));

			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"Project is is locked.");

			GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.AutoCad, prj.ProjectName);
		}

		private void LogProjectNoPermission(IGTAcadProject prj)
		{
			if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions !=
				GTYesNo.Yes)
				return;

			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				GTProjectLogger.GenerateHeader(prj.ProjectName));

			GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.AutoCad,
				"User " + GTAppUtil.GetUserName() + " has no permission for project.");

			GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.AutoCad, prj.ProjectName);
		}

		private GTGenericAutoCadAppDefinition SearchDefinition(IGTAcadProject prj)
		{
			if (AppContext.AppStatus.Contains(GTAppStates.Admin))
			{
				var appId = GTAutoCadAppId.AutoCad;
				var version = GTAutoCadVersion.Acad2023;

				// If reading Version throws, AppId is not read either, so both keep the defaults
				// AutoCad and Acad2023.
				try
				{
					version = prj.Version;
					appId = prj.AppId;
				}
				catch
				{
				}

				return EmptyDefinition(version, appId);
			}

			var installDir = prj.InstallDir;

			// A non-zero Version selects a registered definition; zero means the exe is located
			// from InstallDir and its version is read from the file.
			if (prj.Version != 0)
				return GetFromRegistry(prj);

			return CheckPath(installDir, prj.AppId);
		}

		private static string SearchInstallRoot(string installDir, GTAutoCadAppId acadType)
		{
			// The loop ends only when the exe is found or GetParentDirectory throws; a throw
			// yields null, and CheckPath then keeps the original directory.
			while (!CheckExeExists(GeneratePathToExe(installDir, acadType)))
			{
				try
				{
					installDir = PathUtil.GetParentDirectory(installDir);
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
