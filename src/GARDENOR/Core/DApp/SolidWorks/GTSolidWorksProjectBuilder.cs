/*
 * Turns stored SolidWorks project rows into runnable project objects, in parallel. For each row,
 * CalculateProject skips locked or unpermitted projects, merges the SolidWorks system environment
 * into a cloned row, and resolves an app definition. The definition comes from the app registry by
 * version, or by probing the install path for SLDWORKS.exe. Outside Admin sessions, each base
 * project also yields the user's custom variants through DoCreateOne, which also stores them in
 * the project registry. Admin sessions skip permission checks, environment merging and custom
 * variants, and get empty definitions. A project that throws is written to the project logger and
 * dropped, while the other projects continue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Messages;
using Shared.AppStatus;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Util;
using App_SolidWorks.DApp.SolidWorks.Enums;

namespace GARDENOR.Core.DApp.SolidWorks
{
    [global::Shared.DApp.Generic.Interfaces.GTProjectBuilder]
    public class GTSolidWorksProjectBuilder : GTAbstractProjectBuilder<GTSolidWorksLicenseContext, IGTSwxProject>
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

        private readonly GTAppDefinitionRegistry _appRegistry = GTAppDefinitionRegistry.GetRegistry();

        public GTSolidWorksProjectBuilder() : base(new GTSolidWorksLicenseContext())
        {
        }

        /// <summary>
        /// A concurrent bag is used because projects run in parallel and one call may add several
        /// entries (base plus custom projects). The returned order is therefore not stable.
        /// </summary>
        protected override List<IGTGenericProject> CreateAllProjects(List<IGTSwxProject> projects)
        {
            var prjs = new System.Collections.Concurrent.ConcurrentBag<IGTGenericProject>();

            Parallel.ForEach(projects, p => { CalculateProject(p, prjs); });

            return prjs.ToList();
        }

        protected override List<IGTSwxProject> GetProjects()
        {
            return new GTSolidWorksDatabase().GetProjects();
        }

        /// <summary>
        /// Unlike CalculateProject, this does not check skip rules, show progress or clone the row.
        /// It also stores the result in the project registry and returns null on any failure.
        /// </summary>
        public override IGTGenericProject DoCreateOne(IGTSwxProject prj)
        {
            var sysEnv = new GTTblSwxSystemEnv().AsInterface();
            sysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();

            try
            {
                if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    sysEnv = sysEnv.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>());
                }

                var result = new GTSolidWorksProject(new GTSolidWorksApp(SearchDefinition(prj, sysEnv)), prj.SolidWorksMergeWithSysEnv(sysEnv), sysEnv,
                    LicContext);
                Ioc.Default.GetService<GTProjectRegistry>()?.StoreProject(result);

                return result;
            }
            catch (Exception e)
            {
                LogProjectError(prj, e);
            }

            return null;
        }

        /// <summary>
        /// Each custom entry clones the base row and replaces its name, id and sort position. For
        /// example, custom id 1000005 gives SortPos 5. A failed clone or a null DoCreateOne result
        /// skips only that entry.
        /// </summary>
        private void CalculateCustomProjects(IGTSwxProject p, System.Collections.Concurrent.ConcurrentBag<IGTGenericProject> prjs)
        {
            foreach (var customProject in UserContext.UserCustomization.GetCustomProjects(p.ProjectId, GTProjectType.SolidWorks))
            {
                var tmpPrj = p.Clone() as IGTSwxProject;
                if (tmpPrj != null)
                {
                    tmpPrj.ProjectName = customProject.CustomName;
                    tmpPrj.DisplayName = customProject.CustomName;
                    tmpPrj.ProjectId = customProject.CustomProjectId;
                    tmpPrj.SortPos = (int)(customProject.CustomProjectId - 1000000L);
                    
                    var customProj = DoCreateOne(tmpPrj);
                    if (customProj == null)
                        continue;
                    customProj.BasePrjName = p.DisplayName;
                    prjs.Add(customProj);
                }
            }
        }

        /// <summary>
        /// p is the shared input row. Outside Admin, prj becomes a clone of it and prjCalc becomes
        /// the clone merged with the system environment. In Admin, all three refer to p unchanged.
        /// </summary>
        private void CalculateProject(IGTSwxProject p, System.Collections.Concurrent.ConcurrentBag<IGTGenericProject> prjs)
        {
            var prj = p;
            var sysEnv = new GTTblSwxSystemEnv().AsInterface();
            sysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();

            try
            {
                var prjCalc = prj;
                if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    // Skip rules are checked before the progress message, so skipped projects
                    // never show in the dialog.
                    if (CheckSkipPrj(prj)) return;

                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, prj.DisplayName));
                    sysEnv = sysEnv.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>());
                    prj = (IGTSwxProject)p.Clone();

                    // Borrowed licenses with sync disabled turn license display off for this
                    // project's merged environment only.
                    if (AppContext.AppStatus.Contains(GTAppStates.Borrow) && AppContext.AppStatus.Contains(GTAppStates.SyncDisabled))
                    {
                        sysEnv.ShowLics = GTYesNo.No;
                    }
                    prjCalc = prj.SolidWorksMergeWithSysEnv(sysEnv);
                }

                // The definition is resolved from the unmerged clone, so its Version and
                // InstallDir decide the lookup, not the merged values.
                var definition = SearchDefinition(prj, sysEnv);
                var projSolidWorks = new GTSolidWorksProject(new GTSolidWorksApp(definition), prjCalc, sysEnv, LicContext);
                prjs.Add(projSolidWorks);

                if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    // Custom variants are built only after the base project is added. If the base
                    // throws, the catch logs it and no variants are created.
                    CalculateCustomProjects(p, prjs);
                }
            }
            catch (Exception e)
            {
                LogProjectError(p, e);
            }
        }

        /// <summary>
        /// Any exception from the file check counts as a missing file.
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
        /// Reads the product name of the located SLDWORKS.exe and takes its second space-separated
        /// token, or the first if there is only one. For example, "SOLIDWORKS 2023" gives "2023",
        /// which maps to the 2023 definition. A missing exe makes GetVersionInfo throw to the
        /// caller's catch.
        /// </summary>
        private static GTGenericSolidWorksAppDefinition CheckPath(string installDir)
        {
            installDir = SearchInstallRoot(installDir) ?? installDir;
            var toks = FileVersionInfo.GetVersionInfo(GeneratePathToExe(installDir)).ProductName.Split(' ');
            return FixedPathDefinition(toks.Length < 2 ? toks[0] : toks[1], installDir);
        }

        /// <summary>
        /// The lock is checked first. Group rights are consulted only when the project uses groups.
        /// </summary>
        private bool CheckSkipPrj(IGTSwxProject prj)
        {
            if (prj.IsLocked == GTYesNo.Yes)
            {
                LogProjectLocked(prj);
                return true;
            }

            if (prj.UseGroups == GTYesNo.Yes && !UserHasProjectRights(prj.ProjectId, GTProjectType.SolidWorks))
            {
                LogProjectNoPermission(prj);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any other value, including Path, falls back to the 2021 definition.
        /// </summary>
        private static GTGenericSolidWorksAppDefinition EmptyDefinition(GTSolidWorksVersion version) => version switch
        {
            GTSolidWorksVersion.Sldworks2020 => new GTSolidWorks2020Definition(),
            GTSolidWorksVersion.Sldworks2021 => new GTSolidWorks2021Definition(),
            GTSolidWorksVersion.Sldworks2022 => new GTSolidWorks2022Definition(),
            GTSolidWorksVersion.Sldworks2023 => new GTSolidWorks2023Definition(),
            GTSolidWorksVersion.Sldworks2024 => new GTSolidWorks2024Definition(),
            _ => new GTSolidWorks2021Definition(),
        };

        private static GTGenericSolidWorksAppDefinition FixedPathDefinition(string version, string path)
        {
            var result = EmptyDefinition(GetSolidWorksVersion(version));
            result.InitByPath(path);

            return result;
        }

        private static string GeneratePathToExe(string installDir) => GTFileUtil.PathCombine(installDir, "SLDWORKS.exe");

        /// <summary>
        /// Picks the highest registered release for the project's version attribute. If the
        /// registry returns a different type, the cast throws to the caller's catch.
        /// </summary>
        private GTGenericSolidWorksAppDefinition GetFromRegistry(IGTSwxProject prj) => (GTGenericSolidWorksAppDefinition)_appRegistry
            .GetHighestByNameAndRelease(prj.Version.GetDefinitionAttribute(), "SolidWorks");

        /// <summary>
        /// Only exact year strings match, so "2023 SP1" or "Premium" falls back to 2021.
        /// </summary>
        private static GTSolidWorksVersion GetSolidWorksVersion(string version) => version switch
        {
            "2020" => GTSolidWorksVersion.Sldworks2020,
            "2021" => GTSolidWorksVersion.Sldworks2021,
            "2022" => GTSolidWorksVersion.Sldworks2022,
            "2023" => GTSolidWorksVersion.Sldworks2023,
            "2024" => GTSolidWorksVersion.Sldworks2024,
            _ => GTSolidWorksVersion.Sldworks2021,
        };

        /// <summary>
        /// The same "No SolidWorks found" text is recorded for every exception. The exception
        /// itself goes only to the debug log, so the project header and fields are the only
        /// per-project detail in the file.
        /// </summary>
        private static void LogProjectError(IGTSwxProject prj, Exception e)
        {
            GTProjectLogger.GetInstance()
                .AddMessage(prj.ProjectId, GTProjectType.SolidWorks, GTProjectLogger.GenerateHeader(prj.ProjectName));
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, "ERROR: No SolidWorks found. Project will be skipped.");
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, $"Parameter: {prj.ProjectName}");
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, $"Project_Dir: {prj.ProjectDir}");
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, $"Install_Dir: {prj.InstallDir}");
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, $"Display_Name: {prj.DisplayName}");

            Logger.Debug("ERROR: In project {0}, {1}. Casue {2}", prj.ProjectId, prj.ProjectName, e);
            GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.SolidWorks, prj.ProjectName);
        }

        /// <summary>
        /// Locked projects are recorded only when LogNoProjectPermissions is Yes, the same setting
        /// that gates the no-permission message.
        /// </summary>
        private void LogProjectLocked(IGTSwxProject prj)
        {
            if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions != GTYesNo.Yes)
                return;

            GTProjectLogger.GetInstance()
                .AddMessage(prj.ProjectId, GTProjectType.SolidWorks, GTProjectLogger.GenerateHeader(prj.ProjectName));
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, "Project is is locked.");

            GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.SolidWorks, prj.ProjectName);
        }

        private void LogProjectNoPermission(IGTSwxProject prj)
        {
            if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions != GTYesNo.Yes)
                return;

            GTProjectLogger.GetInstance()
                .AddMessage(prj.ProjectId, GTProjectType.SolidWorks, GTProjectLogger.GenerateHeader(prj.ProjectName));
            GTProjectLogger.GetInstance().AddMessage(prj.ProjectId, GTProjectType.SolidWorks, $"User {GTAppUtil.GetUserName()} has no permission for project.");

            GTProjectLogger.GetInstance().LogProjectToFile(prj.ProjectId, GTProjectType.SolidWorks, prj.ProjectName);
        }

        /// <summary>
        /// In Admin, a version that cannot be read keeps the 2021 default. Otherwise the project's
        /// own InstallDir wins, and the merged environment's is used only when it is empty. The
        /// install directory is used only when Version is Path.
        /// </summary>
        private GTGenericSolidWorksAppDefinition SearchDefinition(IGTSwxProject prj, IGTSwxSystemEnvs mergedSysEnv)
        {
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                GTSolidWorksVersion version = GTSolidWorksVersion.Sldworks2021;
                try
                {
                    version = prj.Version; 
                }
                catch { }

                return EmptyDefinition(version);
            }

            var installDir = prj.InstallDir.IsEmpty() ? mergedSysEnv.InstallDir : prj.InstallDir;
            return prj.Version != GTSolidWorksVersion.Path ? GetFromRegistry(prj) : CheckPath(installDir); 
        }

        /// <summary>
        /// Walks up from installDir until a directory holding SLDWORKS.exe is found. For example,
        /// ...\SOLIDWORKS\api checks api first, then SOLIDWORKS. It returns null once
        /// GetParentDirectory throws, and CheckPath then keeps the original directory.
        /// </summary>
        private static string? SearchInstallRoot(string installDir)
        {
            while (!CheckExeExists(GeneratePathToExe(installDir)))
            {
                try
                {
                    installDir = GTPathUtil.GetParentDirectory(installDir);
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
