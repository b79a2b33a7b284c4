/*
 * Prepares, validates and launches a Creo session, or installs or uninstalls Creo, for one
 * project. The constructor chooses one of two paths. On the install path it queues a single
 * install or uninstall task. On the start path it queues a fixed series of configuration tasks.
 * The lifecycle hooks (OnValidate, OnBeforeStart, OnStart, OnAfterStart) walk that queue in order,
 * each time alongside the inherited Process object, and OnStart stops early once UserAbort is set.
 * ResolveSutEnvSetting separately expands %NAME% tokens in settings from project and system
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CreoApp.DApp.Creo.Enums;
using CreoApp.Install.Enum;
using Database.Model.System;
using Database.Model.Templates.System;
using Api.Enums.SUT;
using GARDENOR.Core.DApp.Creo.ConfigTasks;
using GARDENOR.Shared.Const.Translate;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using MahApps.Metro.Controls.Dialogs;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo
{
    /// <summary>
    /// Links the generic application base with the Creo definition, project, environment, view
    /// model and license types used by every hook below.
    /// </summary>
    public class GTCreoApp : GTAbstractDApp<GTCreoApp,
        GTGenericCreoAppDefinition,
        GTCreoProcessTask,
        GTCreoProjectDto,
        IGTCreoSystemEnvs,
        GTCreoViewModelHandler,
        GTCreoLicenseContext>
    {
        /// <summary>
        /// Kept as a field so GetConfigVal can reach the same instance that runs in the queue; like
        /// the other task fields, it is assigned only when the constructor builds the start queue.
        /// </summary>
        private readonly GTConfigValTask _configValTask;
        /// <summary>
        /// Holds either the Creo 11 variant or the older one, chosen by version in the constructor;
        /// it serves both the queue and the mapkey and config getters.
        /// </summary>
        private readonly GTCreoConfigAppenderTask _creoConfigAppenderTask;
        private readonly GTCreoConfigSupAppenderTask _creoConfigSupAppenderTask;
        private readonly GTCreoConfigUiHandlerTask _creoConfigUiHandlerTask;
        private readonly GTCreoDynamicUiTask _creoDynamicUiTask;
        /// <summary>
        /// Tasks run in the order they were enqueued; the hooks iterate without dequeuing, so the
        /// same sequence is reused for every hook. It stays null when there is no definition and
        /// the project does not ask for an install.
        /// </summary>
        private readonly Queue<GTGenericCreoTask> _workingLogic;
        public List<string> BaseLics { get; set; }
        public Dictionary<GTProjectOptionsInfo, string> CproFeatures { get; set; }
        public List<string> FeatureLics { get; set; }
        public List<string> Features { get; set; }
        public string LicServers { get; set; }
        /// <summary>
        /// True when an install or uninstall task was queued instead of the normal start tasks.
        /// </summary>
        public bool NeedsInstall { get; }
        /// <summary>
        /// Full path of the chosen setup.exe, set by SetInstallLogic; empty when no fitting media
        /// was found.
        /// </summary>
        public string Setup { get; private set; }
        /// <summary>
        /// ProductVersion of the best setup found by SearchInstallMedia; reset to empty on the
        /// start path.
        /// </summary>
        public string SetupVersion { get; private set; }
        public GTProjectOptionsInfo TkInfoModel { get; }
        /// <summary>
        /// Read between tasks in OnStart, so setting it while a task runs skips every later task
        /// and the Process step.
        /// </summary>
        public bool UserAbort { get; set; }
        public string UserUiDest { get; set; }
        public string WorkingDir { get; internal set; }

        /// <summary>
        /// The view model and the customization info are created on every path, so those members
        /// exist even when the constructor returns early.
        /// </summary>
        public GTCreoApp(GTGenericCreoAppDefinition appDefinition, GTCreoProjectDto prjDto, IGTCreoSystemEnvs envs) : base(appDefinition)
        {
            ViewModelHandler = new GTCreoViewModelHandler();
            TkInfoModel = new GTProjectOptionsInfo(new GTProjectOptionsCustomizationContext(), null, null, ViewModelHandler.AddOnNames);
            CproFeatures = new Dictionary<GTProjectOptionsInfo, string>();
            // With no installed definition and no install request, nothing can run, so the queue
            // is not even created.
            if (appDefinition == null && prjDto.InstallCreo != GTYesNo.Yes)
            {
                return;
            }
            _workingLogic = new Queue<GTGenericCreoTask>();
            // The queue must exist before this call because SetInstallLogic enqueues the install
            // or uninstall task into it.
            NeedsInstall = SetInstallLogic(appDefinition, prjDto, envs);
            // On the install path, or without a definition, the start tasks below are not added
            // and the specific task fields stay null.
            if (NeedsInstall || appDefinition == null)
            {
                return;
            }
            SetupVersion = string.Empty;
            var strat = new GTCreoNewStrategy();
            var newStrat = strat.ConvertToComparableVersion("11.0.0.0");
            var isNewVersion = AppDefinition.GetComparableVersion() >= newStrat;
            // Enqueue order is the execution order for every hook: files, Windchill, config
            // appenders, PSF handling, config values, UI config, dynamic UI, debug mode, then
            // mapkeys.
            _workingLogic.Enqueue(new GTCreoFileHandlerTask());
            _workingLogic.Enqueue(new GTWindchillTask());
            _creoConfigAppenderTask = isNewVersion ? new GTCreo11ConfigAppenderTask() : new GTCreoConfigAppenderTask();
            _workingLogic.Enqueue(_creoConfigAppenderTask);
            _creoConfigSupAppenderTask = isNewVersion ? new GTCreo11ConfigSupAppenderTask() : new GTCreoConfigSupAppenderTask();
            _workingLogic.Enqueue(_creoConfigSupAppenderTask);
            _workingLogic.Enqueue(new GTPsfFileHandlerTask());
            _configValTask = new GTConfigValTask();
            _workingLogic.Enqueue(_configValTask);
            _creoConfigUiHandlerTask = new GTCreoConfigUiHandlerTask();
            _workingLogic.Enqueue(_creoConfigUiHandlerTask);
            _creoDynamicUiTask = new GTCreoDynamicUiTask();
            _workingLogic.Enqueue(_creoDynamicUiTask);
            _workingLogic.Enqueue(new GTFreeDebugMode());
            if (isNewVersion)
            {
                _workingLogic.Enqueue(new GTCreoMapkeyTask());
            }
        }
        /// <summary>
        /// Stores the feature string per options entry, so a repeated entry overwrites its earlier
        /// value, and then lets Process recompute the license settings from the new state.
        /// </summary>
        public void AddFeatures(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, string features, GTProjectOptionsInfo cpro)
        {
            CproFeatures[cpro] = features;
            EvaluateLicenseSettings();
        }
        /// <summary>
        /// Writes the appender's collected config lines into the given target file for this
        /// project.
        /// </summary>
        public void AppendConfigFiles(GTCreoProject prj, string targetConfigFile)
        {
            _creoConfigAppenderTask.DoWriteConfigFile(targetConfigFile, prj, this, true);
        }
        public void EvaluateLicenseSettings()
        {
            Process.EvaluateLicenseSettings(this);
        }
        /// <summary>
        /// On the install path the definition may be null, so a Parametric project group is built
        /// directly instead of asking the base class.
        /// </summary>
        public override GTProjectGroup GetAutoGroup()
        {
            return NeedsInstall ? new GTProjectGroup(GTEnumHelperUtil.GetStringAttribute(GTCreoAppId.Parametric), GTGenericCreoAppDefinition.DefineAutoGroupPos(GTCreoAppId.Parametric), true, new GTCreoProjectCreator(), GTGroupType.Project) : base.GetAutoGroup();
        }

        /// <summary>
        /// Maps the config type to the task that collected those lines; any other type yields an
        /// empty list.
        /// </summary>
        public List<List<string>> GetConfigFiles(GTCreoConfigType t, GTCreoProject prj)
        {
            return t switch
            {
                GTCreoConfigType.Sup => _creoConfigSupAppenderTask.GetConfigs(),
                GTCreoConfigType.Pro => _creoConfigAppenderTask.GetConfigs(),
                GTCreoConfigType.Ui => _creoConfigUiHandlerTask.GetConfigs(),
                GTCreoConfigType.DynamicUi => _creoDynamicUiTask.GetConfigs(prj),
                _ => []
            };
        }

        public string GetConfigVal(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj)
        {
            return _configValTask.GetConfigVal(prj);
        }
        public StringDictionary GetEnvSettings()
        {
            return Process.GetEnvSettings();
        }
        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }
        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }
        /// <summary>
        /// Returns nothing while an install is pending. ApplyLangValues runs first so that both
        /// language lists reflect the strategy's current values; Yes limits the result to installed
        /// languages.
        /// </summary>
        public List<GTCreoLangId> GetLangsToShow(GTYesNo filterLang)
        {
            if (NeedsInstall) return [];
            AppDefinition.Strategy.ApplyLangValues();
            return filterLang == GTYesNo.Yes ? AppDefinition.GetInstalledLang() : AppDefinition.GetAllLang();
        }

        public string GetLicResFile()
        {
            return AppDefinition.LicResFile();
        }

        public string GetLicServerFromPsf()
        {
            return Process.GetLicServerFromPsf();
        }

        public Dictionary<string, List<string>> GetMapkeysPro()
        {
            return _creoConfigAppenderTask.GetMapkeys();
        }

        public Dictionary<string, List<string>> GetMapkeysSup()
        {
            return _creoConfigSupAppenderTask.GetMapkeys();
        }
        /// <summary>
        /// Passes the search straight to Process, which fills the four groups of batch files found
        /// for standard, unit, user and project.
        /// </summary>
        public void GetPreStartBatches(string projectDir, bool searchmode, string prefix, string applicationFolder, out IEnumerable<string> standardStartFiles, out List<string> unitStartFiles, out IEnumerable<string> userStartFiles, out IEnumerable<string> projectStartFiles)
        {
            Process.SearchBatchesFiles(projectDir, searchmode, prefix, applicationFolder, out standardStartFiles, out unitStartFiles, out userStartFiles, out projectStartFiles);
        }
        /// <summary>
        /// After launch, each task gets its after-step first, then Process; this is the reverse of
        /// DoBeforeStart, where Process goes first.
        /// </summary>
        public override void OnAfterStart(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj)
        {
            foreach (var task in _workingLogic)
            {
                task.OnAfterDo(prj, this);
            }
            Process.OnAfterDo(prj, this);
        }
        public override void OnBeforeStart(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj)
        {
            // A sync before start happens only when syncing is enabled or alerting and the project
            // asks for it.
            if ((AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) || AppContext.AppStatus.Contains(GTAppStates.Syncalert))
                && prj.Prj.SyncBeforeProjectStart == GTYesNo.Yes)
            {
                prj.SendProgressDetail("Starting project synchronization");
                // The start continues in SyncBeforeStart from the status callback, so this method
                // returns here to keep DoBeforeStart from running twice.
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.ProjectSyncerOnly, (ret) => { SyncBeforeStart(prj, ret); }));
                return;
            }
            DoBeforeStart(prj);
        }
        public override void OnStart(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj)
        {
            // Clears the pre-sync snapshots that SyncBeforeStart may have filled, so they do not
            // carry into a later start.
            prj.Model.SelectableConfigProsBeforeSync.Clear();
            prj.Model.SelectableChooseKeysBeforeSync.Clear();
            // The Where filter is evaluated lazily per element, so an abort raised by one task
            // prevents all later tasks from running.
            foreach (var task in _workingLogic.Where(_ => !UserAbort))
            {
                task.OnDo(prj, this);
            }
            if (!UserAbort)
            {
                Process.OnDo(prj, this);
            }
            // Reached when a task or the Process step set the abort flag.
            if (UserAbort)
            {
                GTMessenger.Send(new GTAskUserMessage("Start_Aborted_ByUser", "Creo_start_aborted", MessageDialogStyle.Affirmative, null, GTAskUserMessage.OkCancelDialogSettings));
            }
        }
        /// <summary>
        /// An error already held by the app stops validation; otherwise the work is dispatched to
        /// the UI thread because it clears and fills view models.
        /// </summary>
        public override void OnValidate(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj)
        {
            if (HasErrors())
            {
                return;
            }
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Resets the view models, the per-options features and the project choose keys
                // before the tasks rebuild them.
                ClearAllViewModels(prj);
                try
                {
                    CheckDirectories(prj);
                    try
                    {
                        // The first queued task is validated once on its own with errors
                        // swallowed, and then again inside the loop below, where an exception is
                        // no longer ignored.
                        _workingLogic.First().OnValidate(prj, this);
                    }
                    catch
                    {
                        // Ignore errors, probably at least 2 instances of PTC Creo
                    }
                    // Process validation is skipped on the install path, where no start definition
                    // is in use.
                    if (!NeedsInstall)
                    {
                        Process.OnValidate(prj, this);
                    }
                    foreach (var task in _workingLogic)
                    {
                        task.OnValidate(prj, this);
                    }
                }
                catch (GTValidationException e)
                {
                    // A validation failure is stored on both the app and the project and logged as
                    // an ERROR line for the project.
                    ErrorObject = e.ErrorObject;
                    prj.ErrorObject = e.ErrorObject;
                    GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, new[] { "ERROR: " + e.ErrorObject.Error });
                    // Only on the install path is the error copied into the app view model; on the
                    // start path the method returns before doing so.
                    if (!NeedsInstall)
                    {
                        return;
                    }
                    ((GTCreoProject) prj).Model.AppViewModel.HasErrors = prj.HasErrors;
                    ((GTCreoProject) prj).Model.AppViewModel.ErrorMsg = prj.HasErrors ? prj.ErrorObject?.Error : "";
                }
            });
        }

        /// <summary>
        /// Expands OS environment variables first, then replaces remaining %NAME% tokens from the
        /// dictionary below, looking each name up both as written and under its translated name.
        /// </summary>
        public static string ResolveSutEnvSetting(string settingToResolve, IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj)
        {
            if (settingToResolve.IsEmpty())
            {
                return string.Empty;
            }
            var translator = new GTEnvTranslator();
            char[] sep = ['%'];
            var str = Environment.ExpandEnvironmentVariables(settingToResolve);
            var firstPerc = -1;
            var dict = new Dictionary<string, string>();
            // The root directory derived from the sync destination serves as the data id, root dir
            // and CFG_LW values.
            var dataId = GTGenericProcessTask<GTCreoApp, GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext>.DecideRootDir(prj.SysEnv.StandardSystemEnvs.SyncDestination.ResolveSetting());
            dict.Add("GARDENOR_MC", prj.SysEnv.McConfig);
            // When the project gives no data path, the system-wide data setting is used instead.
            dict.Add("GARDENOR_DATA", GTFileUtil.PathCombine([GTAppUtil.GetDataFolder("parametric"), prj.Prj.TxtSutData ?? prj.SysEnv.Data]));
            // A data path may itself contain a data placeholder, under its plain or translated
            // name; both forms are replaced with the root directory.
            dict["GARDENOR_DATA"] = dict["GARDENOR_DATA"]?.Replace("%GARDENOR_DATA%", dataId);
            dict["GARDENOR_DATA"] = dict["GARDENOR_DATA"]?.Replace($"%{translator["GARDENOR_DATA"]}%", dataId);
            dict.Add("GARDENOR_DATA_ESCAPED", dict["GARDENOR_DATA"]);
            dict.Add("GARDENOR_ROOT_DIR", dataId);
            dict.Add("GARDENOR_CFG_LW", dataId);
            dict.Add("GARDENOR_PROJECT_DIR", GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"));
            dict.Add("GARDENOR_PROJECT_DIR_NAME", prj.Prj.TxtApplprojectdir);
            // The admin flag becomes "1" or "0" so it can be dropped into text.
            dict.Add("GTFC_ADMIN", prj.Prj.TbxAdmin == GTYesNo.Yes ? "1" : "0");
            // Caps the scan at 21 passes so that repeated or malformed tokens cannot loop forever.
            var resolveGuard = 0;
            // The length check keeps the IndexOf start index within range after a token at the
            // very end.
            while (firstPerc + 1 <= str.Length && str.IndexOf('%', firstPerc + 1) > -1 && resolveGuard <= 20)
            {
                resolveGuard++;
                var secPerc = str.IndexOf('%', firstPerc + 1);
                // A token runs from secPerc to the next '%'; for "%GARDENOR_MC%\x" secPerc is 0
                // and firstPerc is 12.
                firstPerc = str.IndexOf('%', secPerc + 1);
                if (firstPerc < 0)
                {
                    // A lone '%' with no partner ends the scan, and the text is returned as it is.
                    break;
                }
                // The slice takes both percent signs, so noVariable is the whole token (such as
                // "%GARDENOR_MC%") and endVariable is the bare name used as the dictionary key.
                var noVariable = str[secPerc..(firstPerc + 1)];
                var endVariable = noVariable.Trim().Trim(sep);
                var replacement = noVariable;
                if (dict.TryGetValue(endVariable, out var value))
                {
                    replacement = value;
                    // After a replacement, firstPerc is reset to -1 so that the next pass rescans
                    // from the start of the changed string.
                    firstPerc = -1;
                }
                // A hit on the translated name is checked second, so it wins when both names
                // match.
                if (dict.TryGetValue(translator.GetNewName(endVariable), out var value2))
                {
                    replacement = value2;
                    firstPerc = -1;
                }
                // An unknown token is left in place. Scanning resumes after its closing '%', so
                // "%A%B%C%" with A unknown next examines "%C%".
                if (replacement == noVariable)
                {
                    continue;
                }
                // Prevents weird recursion errors
                if (replacement.Contains(noVariable, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                // Replaces every occurrence of this token, not just the one found.
                str = str.Replace(noVariable, replacement);
            }
            return str;
        }
        /// <summary>
        /// Writes into the inherited additional-environment map, overwriting any earlier value for
        /// the same key.
        /// </summary>
        public void SetEnvSetting(string key, string value)
        {
            AdditionalEnv[key] = value;
        }

        /// <summary>
        /// Returns false only when the directory itself cannot be listed; a file that cannot be
        /// deleted is logged and skipped.
        /// </summary>
        internal bool DeletePsfKeys()
        {
            try
            {
                var path = AppDefinition.GetExecutionDir();
                var strat = new GTCreoNewStrategy();
                var newStrat = strat.ConvertToComparableVersion("10.0.2.0");
                if (AppDefinition.GetComparableVersion() >= newStrat)
                {
                    path = Path.GetTempPath();
                }
                // Files whose paths contain gardenor.psf or cocreatesim.psf are kept; every other
                // .psf file is removed together with the .bat of the same name.
                foreach (var p in Directory.GetFiles(path).Where(x => x.EndsWith(".psf") && !x.Contains("gardenor.psf") && !x.Contains("cocreatesim.psf")))
                {
                    try
                    {
                        File.Delete(p);
                        File.Delete(p.Replace(".psf", ".bat"));
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug(ex);
                        // Ignore
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Starts from the local install definitions folder. When the local parametric root is
        /// missing and a main sync server path is known, the server copy is used instead.
        /// </summary>
        private string CalculateSetupFolder(IGTCreoSystemEnvs envs)
        {
            var install = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definitions");
            var relevant = SyncContext.GetSyncServer?.FirstOrDefault(x => x.IsMain)?.TxtPath;
            if (!Directory.Exists(GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), "parametric")) && !relevant.IsEmpty())
            {
                install = GTFileUtil.PathCombine(relevant, GTAppUtil.GetAppSystem(), "parametric", "install", "definitions");
            }
            // Units are searched from last to first, so the most recently added unit that has the
            // setup folder wins; the standard folder is the fallback, and the result is empty when
            // neither exists.
            foreach (var prj in Globals.CurrentUnits.AsEnumerable().Reverse())
            {
                var folder = GTFileUtil.PathCombine(install, prj.Unit.TxtConfigPath, envs.SetupFolder);
                if (Directory.Exists(folder))
                {
                    return folder;
                }
            }
            var standard = GTFileUtil.PathCombine(install, "standard", envs.SetupFolder);
            return Directory.Exists(standard) ? standard : string.Empty;
        }
        /// <summary>
        /// A missing project folder never stops validation; it sets a warning only when warnings
        /// are enabled, and it is always logged.
        /// </summary>
        private void CheckDirectories(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj)
        {
            if (GTFileUtil.DirectoryExists(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric")))
            {
                return;
            }
            if (prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
            {
                ErrorObject = new GTErrorObject("Err-0", "Project folder not found", GTErrorObject.GTSeverity.Warning);
            }
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, "Project folder not found");
        }
        private void ClearAllViewModels(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj)
        {
            ClearViewModels();
            CproFeatures.Clear();
            prj.ProjectChooseKeys.Clear();
        }
        /// <summary>
        /// Turns the path id into its enum name and strips "Creo" to get a main version; a member
        /// named Creo10 would give 10. int.Parse throws when the rest is not a number.
        /// </summary>
        private int CreateNewAppDefinition(GTCreoProjectDto p)
        {
            return int.Parse(((GTProePathId) int.Parse(p.TxtProePathId)).ToString().Replace("Creo", ""));
        }
        /// <summary>
        /// The selected language is written back to the project before Process runs, so Process
        /// sees the current choice; the tasks follow in queue order.
        /// </summary>
        private void DoBeforeStart(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj)
        {
            prj.Prj.TxtLangId = ((int) prj.Model.AppViewModel.Lang).ToString();
            if (!NeedsInstall)
            {
                Process.OnBeforeDo(prj, this);
            }
            foreach (var task in _workingLogic)
            {
                task.OnBeforeDo(prj, this);
            }
        }
        /// <summary>
        /// Looks for a PTC setup.exe whose ProductVersion equals exactly that of the chosen Setup,
        /// skipping folders that hold install_license_server.exe. It returns the first match in
        /// directory order, or empty.
        /// </summary>
        private string SearchHelpInstallMedia(IGTCreoSystemEnvs envs)
        {
            var appVersion = FileVersionInfo.GetVersionInfo(Setup).ProductVersion;
            var curSetupfolder = GTFileUtil.IsFullPath(envs.SetupFolder) ? envs.SetupFolder : CalculateSetupFolder(envs);
            var setups = Directory.GetDirectories(curSetupfolder);
            foreach (var p in setups)
            {
                try
                {
                    var curExecCand = GTFileUtil.PathCombine(p, "setup.exe");
                    if (!File.Exists(curExecCand))
                    {
                        continue;
                    }
                    var curFileInfo = FileVersionInfo.GetVersionInfo(curExecCand);
                    if (curFileInfo.FileDescription == null || !curFileInfo.FileDescription.Contains("PTC"))
                    {
                        continue;
                    }
                    if (!appVersion.Equals(curFileInfo.ProductVersion))
                    {
                        continue;
                    }
                    if (File.Exists(GTFileUtil.PathCombine(p, "install_license_server.exe")))
                    {
                        continue;
                    }
                    return curExecCand;
                }
                catch
                {
                    // ignore invalid
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Picks, among the PTC setups with the same main version that contain install\addon, the
        /// highest version within the ship-code bounds that is strictly newer than the installed
        /// one. For example, with installed 100, high 140 and candidates 90, 120 and 150, it picks
        /// 120.
        /// </summary>
        private string SearchInstallMedia(GTGenericCreoAppDefinition a, GTCreoProjectDto p, IGTCreoSystemEnvs envs)
        {
            // Without a definition, any version qualifies, and a Creo 10 definition is used only
            // to convert the version strings.
            var curVersion = a != null ? a.GetComparableVersion() : long.MinValue;
            var corrVersion = a?.GetMainVersion() ?? CreateNewAppDefinition(p);
            var def = a ?? new GTCreo10Definition(GTCreoAppId.Parametric);
            // Empty ship codes leave that side of the range open.
            var high = p.HighestShipCode.IsEmpty() ? long.MaxValue : def.Strategy.ConvertToComparableVersion(p.HighestShipCode);
            var low = p.LowestShipCode.IsEmpty() ? long.MinValue : def.Strategy.ConvertToComparableVersion(p.LowestShipCode);
            var res = "";
            var curSetupfolder = GTFileUtil.IsFullPath(envs.SetupFolder) ? envs.SetupFolder : CalculateSetupFolder(envs);
            if (curSetupfolder.IsEmpty())
            {
                return res;
            }
            var setups = Directory.GetDirectories(curSetupfolder);
            foreach (var c in setups)
            {
                try
                {
                    var curExecCand = GTFileUtil.PathCombine(c, "setup.exe");
                    if (!File.Exists(curExecCand))
                    {
                        continue;
                    }
                    var curFileInfo = FileVersionInfo.GetVersionInfo(curExecCand);
                    if (curFileInfo.FileDescription == null || !curFileInfo.FileDescription.Contains("PTC"))
                    {
                        continue;
                    }
                    if (GTAbstractCreoStrategy.GetMainVersion(curFileInfo.ProductVersion) != corrVersion)
                    {
                        continue;
                    }
                    if (!Directory.Exists(GTFileUtil.PathCombine(c, "install", "addon")))
                    {
                        continue;
                    }
                    var curComparableVersion = def.Strategy.ConvertToComparableVersion(curFileInfo.ProductVersion);
                    if (curComparableVersion > curVersion && high >= curComparableVersion && low <= curComparableVersion)
                    {
                        curVersion = curComparableVersion;
                        res = curExecCand;
                        SetupVersion = curFileInfo.ProductVersion;
                    }
                }
                catch
                {
                    // ignore
                }
            }
            return res;
        }
        /// <summary>
        /// Returns true only when an uninstall task or an install task was queued. Uninstalling
        /// needs an existing definition; installing needs setup media found by SearchInstallMedia.
        /// </summary>
        private bool SetInstallLogic(GTGenericCreoAppDefinition a, GTCreoProjectDto p, IGTCreoSystemEnvs envs)
        {
            if (p.InstallCreo != GTYesNo.Yes)
            {
                return false;
            }
            var nEnum = p.InstallType;
            if (nEnum == GTCreoInstallType.Deinstall)
            {
                if (a == null)
                {
                    return false;
                }
                _workingLogic.Enqueue(new GTCreoUnInstallTask());
                return true;
            }
            Setup = SearchInstallMedia(a, p, envs);
            // When no fitting media is found, no install task is queued and the normal start logic
            // is built instead when a definition exists.
            if (Setup.IsEmpty())
            {
                return false;
            }
            var helpInst = SearchHelpInstallMedia(envs);
            _workingLogic.Enqueue(new GTCreoInstallTask(Setup, helpInst));
            return true;
        }
        private void SyncBeforeStart(IGTProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext> prj, bool ret)
        {
            // A sync is forced when the status callback succeeded or an xtop process is reported;
            // otherwise the start proceeds without syncing.
            if (ret||AppContext.AppStatus.Contains(GTAppStates.XtopFound))
            {
                Logger.Info("Start sync project before start");
                Logger.Debug("SyncBeforePrjStart: project value = {0}", prj.Prj.SyncBeforeProjectStart);
                Logger.Debug("SyncBeforePrjStart: global value = {0}", prj.SysEnv.SyncBeforeProjectStart);
                GTMessenger.Send<GTForceSynchronizationMessage>();
                // One shared budget of 10,000 waits of 10 ms each, about 100 seconds in total,
                // covers both the wait for the sync to begin and the wait for it to finish.
                var maxRetries = 10_000;
                while (!AppContext.AppStatus.Contains(GTAppStates.SyncRunning) && AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) && maxRetries > 0)
                {
                    Thread.Sleep(10);
                    maxRetries--;
                }
                while (AppContext.AppStatus.Contains(GTAppStates.SyncRunning) && maxRetries > 0)
                {
                    Thread.Sleep(10);
                    maxRetries--;
                }
                // Snapshots of the option lists as they stand after sync, which OnStart clears
                // again.
                prj.Model.SelectableConfigProsBeforeSync = new ObservableCollection<GTProjectOptionsInfo>(prj.Model.SelectableConfigProsAll);
                prj.Model.SelectableChooseKeysBeforeSync = new ObservableCollection<GTProjectOptionsInfo>(prj.Model.SelectableChooseKeys);
                OnValidate(prj);
                // OnValidate posts its work to the UI thread; a second action is queued behind it,
                // and this thread blocks until that action runs before starting.
                using (var validated = new ManualResetEventSlim(false))
                {
                    GTDispatcherHelper.CheckBeginInvokeOnUI(() => validated.Set());
                    validated.Wait();
                }
                DoBeforeStart(prj);
                Logger.Info("Finished sync project before start");
            }
            else
            {
                DoBeforeStart(prj);
            }
        }

        /// <summary>
        /// Empties the collections and disposes the customization info during finalization,
        /// swallowing any error.
        /// </summary>
        ~GTCreoApp()
        {
            try
            {
                _workingLogic?.Clear();
                BaseLics?.Clear();
                CproFeatures?.Clear();
                FeatureLics?.Clear();
                Features?.Clear();
                TkInfoModel?.Dispose();
            }
            catch
            {
                // ignore
            }
        }
    }
}
