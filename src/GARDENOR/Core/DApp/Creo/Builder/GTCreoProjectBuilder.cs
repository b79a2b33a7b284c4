/*
 * Builds Creo project objects from database rows for the generic project builder.
 * CreateAllProjects runs CalculateProject on each DTO in parallel. Outside admin mode,
 * CalculateProject skips locked or group-restricted projects, merges Creo system environment
 * settings into a clone of the DTO and resolves an app definition. That definition comes from the
 * registry, or from probing the install directory for xtop.exe and reading its file version. Each
 * result and its user custom variants go into a shared ConcurrentBag. Any failure is written to
 * the project log, and that project is dropped.
 */
using CreoApp.Database;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Creo;
using System.Collections.Concurrent;
using Api.Enums.SUT;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Util;
using GARDENOR.Shared.Logging;
using Shared.Enums;
using Shared.Enums.SUT;
using System.Diagnostics;
using Shared.Extensions;
using Shared.Const;
using CommunityToolkit.Mvvm.DependencyInjection;
using Shared.Messages.Impl;
using GARDENOR.Shared.Messages;
using NLog;
using GARDENOR.Shared.DB;

namespace GARDENOR.Core.DApp.Creo.Builder
{
    /// <summary>
    /// The constructor hands a new GTCreoLicenseContext to the generic base, which is closed over
    /// the Creo license context and DTO types.
    /// </summary>
    [GTProjectBuilder]
    public class GTCreoProjectBuilder : GTAbstractProjectBuilder<GTCreoLicenseContext, GTCreoProjectDto>
    {
        // Registry for Creo application definitions
        private readonly GTAppDefinitionRegistry _appRegistry = GTAppDefinitionRegistry.GetRegistry();

        /// <summary>
        /// Initializes a new instance of the <see cref="GTCreoProjectBuilder"/> class.
        /// </summary>
        public GTCreoProjectBuilder() : base(new GTCreoLicenseContext())
        {
        }

        /// <inheritdoc />
        protected override List<IGTGenericProject> CreateAllProjects(List<GTCreoProjectDto> projects)
        {
            // Workers add to this bag at the same time, so the returned list has no fixed relation
            // to the input order.
            var prjs = new ConcurrentBag<IGTGenericProject>();
            // A single dictionary is shared by every GTCreoProject built in this run, so it must
            // be thread-safe; DoCreateOne passes a fresh one instead.
            var keyDeletionHelper = new ConcurrentDictionary<string, bool>();

            // NoBuffering hands out one DTO at a time, so a slow project that probes the file
            // system does not hold back a chunk of queued items on its thread.
            Parallel.ForEach(Partitioner.Create(projects, EnumerablePartitionerOptions.NoBuffering), p =>
            {
                CalculateProject(p, prjs, keyDeletionHelper);
            });
            // Parallel.ForEach returns only after all workers finish, so the bag is complete when
            // copied.
            return prjs.ToList();
        }

        protected override List<GTCreoProjectDto> GetProjects()
        {
            // Reads all Creo project rows through a new database object on every call.
            return new GTCreoDatabase().GetProjects();
        }


        /// <inheritdoc />
        public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
        {
            // Starts from an empty Creo environment with only the standard environment attached;
            // the error log still uses this value if merging throws.
            var mergedSysEnv = new GTTblCreoSystemEnv().AsInterface();
            mergedSysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            try
            {
                // Unlike CalculateProject, this path applies no lock or group check, sends no
                // progress message and does not clone the DTO before merging.
                if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    mergedSysEnv = MergeCreoSystemEnvs(mergedSysEnv);
                }

                var definition = SearchDefinition(prj, mergedSysEnv);
                var mergedPrj = prj.MergeWithSysEnv(mergedSysEnv);
                // A fresh dictionary means this project shares no key-deletion state with projects
                // built by CreateAllProjects.
                var creoProject = new GTCreoProject(new GTCreoApp(definition, mergedPrj, mergedSysEnv), mergedPrj, mergedSysEnv, LicContext, new Dictionary<string, bool>());
                // The project is stored only if a GTProjectRegistry is registered in Ioc;
                // otherwise the null-conditional skips it.
                Ioc.Default.GetService<GTProjectRegistry>()?.StoreProject(creoProject);
                return creoProject;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into a null return, so callers must check for
                // null, as CalculateCustomProjects does.
                LogProjectError(prj, mergedSysEnv, e);
            }
            return null;
        }

        private void CalculateCustomProjects(GTCreoProjectDto p, ConcurrentBag<IGTGenericProject> prjs)
        {
            var customPrjs = UserContext.UserCustomization.GetCustomProjects(p.IntProjectId, GTProjectType.Creo);

            foreach (var custom in customPrjs)
            {
                // Each custom variant works on its own clone so the base DTO is left unchanged; a
                // clone of another type is skipped.
                var tmp = p.Clone() as GTCreoProjectDto;
                if (tmp == null)
                {
                    continue;
                }
                tmp.TxtProjectName = custom.CustomName;
                tmp.TxtApplProiName = custom.CustomName;
                tmp.IntProjectId = custom.CustomProjectId;
                // Custom ids are offset by one million to get the sort position, e.g.
                // CustomProjectId 1000005 gives SortPos 5.
                tmp.SortPos = (int)(custom.CustomProjectId - 1000000);

                // Goes through DoCreateOne, so custom variants are also stored in
                // GTProjectRegistry and never get a null definition through unchecked.
                var prj = DoCreateOne(tmp);
                if (prj == null)
                {
                    continue;
                }
                // Links the variant to the base DTO's TxtApplProiName.
                prj.BasePrjName = p.TxtApplProiName;

                prjs.Add(prj);
            }
        }

        private void CalculateProject(GTCreoProjectDto p, ConcurrentBag<IGTGenericProject> prjs, IDictionary<string, bool> keyDeletionHelper)
        {
            // In admin mode tmp stays the original DTO, and the project is built from it unmerged.
            GTCreoProjectDto tmp = p;

            var mergedSysEnv = new GTTblCreoSystemEnv().AsInterface();
            mergedSysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
            try
            {
                // Only non-admin runs replace this with a merged copy.
                var merged = tmp;
                if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    // Check if should be skipped because of the groups
                    if (CheckSkipPrj(tmp))
                    {
                        // A skipped project contributes neither itself nor its custom variants.
                        return;
                    }

                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, tmp.TxtApplProiName));

                    mergedSysEnv = MergeCreoSystemEnvs(mergedSysEnv);

                    // Create deep copy since mergedPrj is needed as it is for Admin UI
                    tmp = (GTCreoProjectDto)p.Clone();
                    // In Borrow mode with SyncDisabled, ShowLics is forced to No before the
                    // environment is merged into the project, so the merged project sees it.
                    if (AppContext.AppStatus.Contains(GTAppStates.Borrow) && AppContext.AppStatus.Contains(GTAppStates.SyncDisabled))
                    {
                        mergedSysEnv.ShowLics = GTYesNo.No;
                    }

                    merged = tmp.MergeWithSysEnv(mergedSysEnv);
                }


                // The definition is looked up with the clone and the merged environment, not with
                // the merged project.
                var definition = SearchDefinition(tmp, mergedSysEnv);
                // A null definition comes only from the registry lookup. It is tolerated only when
                // InstallCreo is Yes; otherwise the project is logged without an exception and
                // skipped.
                if (definition == null && p.InstallCreo != GTYesNo.Yes)
                {
                    LogProjectError(p, mergedSysEnv, null);
                    return;
                }

                // Unlike DoCreateOne, the project is not stored in GTProjectRegistry here, and it
                // shares keyDeletionHelper with the rest of the run.
                var prj = new GTCreoProject(new GTCreoApp(definition, merged, mergedSysEnv), merged, mergedSysEnv, LicContext, keyDeletionHelper);
                prjs.Add(prj);

                if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
                {
                    // Uses the original DTO, so custom variants clone unmerged data and run their
                    // own merge in DoCreateOne.
                    CalculateCustomProjects(p, prjs);
                }
            }
            catch (Exception e)
            {
                // An exception thrown after the base project was added, such as one from loading
                // customizations, leaves that project in the bag but is logged against it.
                LogProjectError(p, mergedSysEnv, e);
            }
        }

        private static GTGenericCreoAppDefinition CheckPath(string proeDir, GTCreoAppId creoType)
        {
            // If no ancestor contains xtop.exe, the original directory is kept; GetVersionInfo
            // then throws for the missing file, and the caller's catch logs the project.
            proeDir = SearchProeRoot(proeDir) ?? proeDir;

            var path = GeneratePathToXtop(proeDir);

            var fileVersion = FileVersionInfo.GetVersionInfo(path);

            // A product name of exactly "Creo+" selects the Plus definition regardless of the
            // major version.
            var isPlus = fileVersion.ProductName == "Creo+";

            return FixedPathDefinition(fileVersion.FileMajorPart, creoType, proeDir, isPlus);
        }

        private bool CheckSkipPrj(GTCreoProjectDto prj)
        {
            // The lock check comes first, so a locked project is logged as locked even when the
            // user also lacks rights.
            if (prj.BlnLocked)
            {
                LogProjectLocked(prj);
                return true;
            }

            // Group rights are checked only for projects that have BlnUseGroups set.
            if (prj.BlnUseGroups && !UserHasProjectRights(prj.IntProjectId, GTProjectType.Creo))
            {
                LogProjectNoPermission(prj);
                return true;
            }

            return false;
        }


        private static bool CheckXTopExists(string xtop)
        {
            try
            {
                return File.Exists(xtop);
            }
            catch
            {
                // Any error counts as "not found", so SearchProeRoot keeps climbing instead of
                // failing.
                return false;
            }
        }


        private static GTGenericCreoAppDefinition EmptyDefinition(GTProePathId release, GTCreoAppId creoType)
        {
            // Any release not listed falls back to the GTCreo5Definition.
            return release switch
            {
                GTProePathId.Creo2 => new GTCreo2Definition(creoType),
                GTProePathId.Creo3 => new GTCreo3Definition(creoType),
                GTProePathId.Creo4 => new GTCreo4Definition(creoType),
                GTProePathId.Creo5 => new GTCreo5Definition(creoType),
                GTProePathId.Creo6 => new GTCreo6Definition(creoType),
                GTProePathId.Creo7 => new GTCreo7Definition(creoType),
                GTProePathId.Creo8 => new GTCreo8Definition(creoType),
                GTProePathId.Creo9 => new GTCreo9Definition(creoType),
                GTProePathId.Creo10 => new GTCreo10Definition(creoType),
                GTProePathId.Creo10Plus => new GTCreo10PlusDefinition(creoType),
                GTProePathId.Creo11 => new GTCreo11Definition(creoType),
                GTProePathId.Creo12 => new GTCreo12Definition(creoType),
                _ => new GTCreo5Definition(creoType)
            };
        }

        private static GTGenericCreoAppDefinition FixedPathDefinition(int version, GTCreoAppId creoType, string path, bool isPlus)
        {
            // A Plus build maps to enum value 16. Otherwise the major part minus 23 is used, e.g.
            // major 30 gives (GTProePathId)7. Values outside the switch get the default
            // definition.
            var definition = EmptyDefinition((GTProePathId)(isPlus ? 16 : version - 23), creoType);
            // Initializes the definition from the resolved root directory rather than the
            // configured one.
            definition.InitByPath(path);
            return definition;
        }

        private static string GeneratePathToXtop(string proeDir)
        {
            // Joins the root with Common Files\x86e_win64\obj\xtop.exe; both probing and version
            // reading use this path.
            return GTFileUtil.PathCombine(proeDir, "Common Files", "x86e_win64", "obj", "xtop.exe");
        }

        private GTGenericCreoAppDefinition GetFromRegistry(GTCreoProjectDto prj)
        {
            // A ship code that is null, empty, "-1" or "highest" in any case means no upper bound,
            // and the highest entry for the release and type is taken. Otherwise the search is
            // limited to LowestShipCode through HighestShipCode.
            if (prj.HighestShipCode is null || prj.HighestShipCode.IsEmpty() || prj.HighestShipCode == "-1" || string.Equals(prj.HighestShipCode, "highest", StringComparison.OrdinalIgnoreCase))
            {
                return (GTGenericCreoAppDefinition)_appRegistry.GetHighestByNameAndRelease(prj.GetCreoRelease().GetDefinitionAttribute(), prj.GetCreoType().GetStringAttribute());
            }
            return (GTGenericCreoAppDefinition)_appRegistry.GetHighestBetweenByNameAndRelease(prj.GetCreoRelease().GetDefinitionAttribute(), prj.GetCreoType().GetStringAttribute(), prj.LowestShipCode, prj.HighestShipCode);
        }


        /// <summary>
        /// Appends a header and the project's settings to the project logger's buffer, then writes
        /// them to that project's log file.
        /// </summary>
        private static void LogProjectError(GTCreoProjectDto prj, IGTCreoSystemEnvs mergedSysEnv, Exception e)
        {
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, GTProjectLogger.GenerateHeader(prj.TxtProjectName));
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"ERROR: No Creo found. Project will be skipped.");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Parameter: {prj.TxtProjectName}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Appl_Project_Dir: {prj.TxtApplprojectdir}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"SUTDATA: {mergedSysEnv.Data}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"SUTDATA(Project): {prj.TxtSutData}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Proe_Std_Key: {prj.TxtSutData}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"PSF: {prj.TxtProeKey}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Proe_Dir: {prj.TxtProeDir}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Appl_Proi_Name: {prj.TxtApplProiName}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Language {prj.TxtLangId}");
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Proe_User_Dir: {prj.TxtProeUserDir}");

            // The exception is null on the missing-definition path, so only real exceptions reach
            // NLog. The doubled braces leave {0} to {2} placeholders for NLog to fill from the
            // arguments.
            if(e != null)
                Logger.Error($"ERROR: In project {{0}}, {{1}}. Cause {{2}}", prj.IntProjectId, prj.TxtProjectName, e);

            GTProjectLogger.GetInstance().LogProjectToFile(prj.IntProjectId, GTProjectType.Creo, prj.TxtProjectName);
        }

        private void LogProjectLocked(GTCreoProjectDto prj)
        {
            // Both skip logs are written only when LogNoProjectPermissions is Yes, so lock
            // messages also depend on this flag.
            if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions != GTYesNo.Yes)
                return;

            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, GTProjectLogger.GenerateHeader(prj.TxtProjectName));
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"Project is is locked.");
            GTProjectLogger.GetInstance().LogProjectToFile(prj.IntProjectId, GTProjectType.Creo, prj.TxtProjectName);
        }

        private void LogProjectNoPermission(GTCreoProjectDto prj)
        {
            if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LogNoProjectPermissions != GTYesNo.Yes)
                return;

            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, GTProjectLogger.GenerateHeader(prj.TxtProjectName));
            GTProjectLogger.GetInstance().AddMessage(prj.IntProjectId, GTProjectType.Creo, $"User {GTAppUtil.GetUserName()} has no permission for project.");
            GTProjectLogger.GetInstance().LogProjectToFile(prj.IntProjectId, GTProjectType.Creo, prj.TxtProjectName);
        }

        private IGTCreoSystemEnvs MergeCreoSystemEnvs(IGTCreoSystemEnvs systemEnvs)
        {
            // Merges the Creo environment from the handler into the given one; callers reassign
            // the result instead of relying on mutation.
            return systemEnvs.MergeSystemEnvs(ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>());
        }

        private GTGenericCreoAppDefinition SearchDefinition(GTCreoProjectDto prj, IGTCreoSystemEnvs mergedSysEnv)
        {
            // Admin mode does no file or registry lookup. If reading the type or release throws,
            // Parametric and Creo7 are used.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {

                var type = GTCreoAppId.Parametric;
                var creoRelease = GTProePathId.Creo7;
                try
                {
                    type = prj.GetCreoType();
                    creoRelease = prj.GetCreoRelease();
                }
                catch
                {
                }

                return EmptyDefinition(creoRelease, type);
            }

            // The project's own directory wins; the environment's ProeDir is used only when the
            // project's is empty, and only for path probing.
            var proeDir = prj.TxtProeDir.IsEmpty() ?  mergedSysEnv.ProeDir : prj.TxtProeDir;

            // Only the value "0" selects directory probing; any other value, including null, goes
            // to the registry.
            if (prj.TxtProePathId != "0")
            {
                return GetFromRegistry(prj);
            }

            return CheckPath(proeDir, prj.GetCreoType());
        }

        private static string SearchProeRoot(string proeDir)
        {
            // Climbs parent directories until one contains xtop.exe. It returns null once
            // GetParentDirectory throws.
            while (!CheckXTopExists(GeneratePathToXtop(proeDir)))
            {
                try
                {
                    proeDir = GTPathUtil.GetParentDirectory(proeDir);

                }
                catch
                {
                    return null;
                };
            }

            return proeDir;
        }
        /// <summary>
        /// Static NLog logger named after the App type.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    }
}
