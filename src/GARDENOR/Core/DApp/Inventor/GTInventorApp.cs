/*
 * Runs an Inventor project launch through a fixed pipeline of tasks, and holds the view models
 * that show configuration files grouped by config type. When a definition is given, the
 * constructor queues six tasks, and each lifecycle phase (validate, before start, start, after
 * start) calls the process and every queued task for that phase. In OnValidate and DoBeforeStart
 * the process runs first; in OnStart and OnAfterStart the tasks run first. OnBeforeStart can first
 * request a project sync, wait for it within a bounded time, revalidate, and only then run the
 * before-start step. Unit config types keep one view model per folder, and all other types share a
 * single view model each.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Core.DApp.Inventor.ConfigTasks;
using GARDENOR.DApp.Inventor.ConfigTasks.impl;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DApp.Inventor.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.Logging;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared;
using Shared.AppStatus;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using System.Linq;
using System.Threading;
using GARDENOR.DApp.Inventor.ConfigTasks;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Sync;
using Database.Model.Templates.System;
using GARDENOR.Shared;

namespace GARDENOR.Core.DApp.Inventor
{
    public class GTInventorApp : GTAbstractDApp<GTInventorApp, GTGenericInventorAppDefinition, GTInventorProcess,
        IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler, GTInventorLicenseContext>
    {
        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _globalUiViewModel;
        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _pdmUiViewModel;
        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _privateUiViewModel;
        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _prjPdmUiViewModel;
        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _projectUiViewModel;

        /// <summary>
        /// Per-folder view models for Unit files, keyed by the directory of the config file;
        /// AddToUiViewModel creates an entry the first time a folder is seen.
        /// </summary>
        private readonly GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel> _unitPdmUiViewModel;

        /// <summary>
        /// Same per-folder scheme as _unitPdmUiViewModel, used for UnitSearchmode files.
        /// </summary>
        private readonly GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel> _unitUiViewModel;

        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _userFolderUiViewModel;
        private readonly GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel _userPdmUiViewModel;
        /// <summary>
        /// Ordered task pipeline. Every lifecycle hook enumerates it in enqueue order and nothing
        /// here dequeues it, so the same tasks take part in each phase.
        /// </summary>
        private readonly Queue<GTGenericInventorTask> _workingLogic;
        public string InvCustomDest { get; set; }

        public string InvAppOptionsDest { get; set; }


        public string WorkingDir { get; internal set; }

        public string PrjFile { get; set; }

        public GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo AddInInfoModel { get; }
        public List<string> AllUserAddInsDependent { get; set; }
        public List<string> AllUserAddInsIndependent { get; set; }
        public List<string> UserAddInsDependent { get; set; }
        public List<string> UserAddInsIndependent { get; set; }

        public List<string> GardenorAddIns { get; set; }

        public string LicServers { get; set; }

        /// <summary>
        /// Builds every view model before the null check, so the UI lookups work even without a
        /// definition. The add-in lists start empty rather than null.
        /// </summary>
        public GTInventorApp(GTGenericInventorAppDefinition appDefinition) : base(appDefinition)
        {
            ViewModelHandler = new GTInventorViewModelHandler();
            AddInInfoModel = new GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo(
                new GTProjectOptionsCustomizationContext(),
                null, null, ViewModelHandler.AddOnNames);
            AllUserAddInsDependent = new List<string>();
            AllUserAddInsIndependent = new List<string>();
            UserAddInsDependent = new List<string>();
            UserAddInsIndependent = new List<string>();
            GardenorAddIns = new List<string>();
            _projectUiViewModel =
                new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(
                    new ObservableCollection<GTAddOnViewModel>());
            _globalUiViewModel = new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());
            _pdmUiViewModel = new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());
            _privateUiViewModel =
                new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());
            _prjPdmUiViewModel =
                new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());
            _unitUiViewModel =
                new GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel>();
            _unitPdmUiViewModel =
                new GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel>();
            _userFolderUiViewModel =
                new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());
            _userPdmUiViewModel = new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());

            // Without a definition only the view models and lists exist; the task pipeline is
            // built only for a real installation.
            if (appDefinition == null) return;

            _workingLogic = new Queue<GTGenericInventorTask>();

            // Enqueue order is execution order for every phase: clean-up first, then config and UI
            // appenders, add-ins, project file, and content center last.
            _workingLogic.Enqueue(new GTInventorCleanUpTask());
            _workingLogic.Enqueue(new GTInvConfigAppenderTask());
            _workingLogic.Enqueue(new GTInvUiAppenderTask());
            _workingLogic.Enqueue(new GTInventorAddInTask());
            _workingLogic.Enqueue(new GTInvProjectFileTask());
            _workingLogic.Enqueue(new GTInvContentCenterTask());
        }

        /// <summary>
        /// Chooses the view model for the config type, sets its Folder to the file's directory, and
        /// adds the file, returning the resulting options info. Unknown types add nothing and
        /// return null.
        /// </summary>
        public GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo AddToUiViewModel(GTInventorProject prj, GTConfigProType type,
            string file, GTProjectOptionsCustomizationContext customizationContext)
        {
            switch (type)
            {
                case GTConfigProType.Global:
                    _globalUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _globalUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                case GTConfigProType.Searchmode:
                    _pdmUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _pdmUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                case GTConfigProType.ProjectSearchmode:
                    _prjPdmUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _prjPdmUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                case GTConfigProType.Project:
                    _projectUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _projectUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                case GTConfigProType.User:
                    _privateUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _privateUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                case GTConfigProType.Unit:
                {
                    var unitFolder = Path.GetDirectoryName(file);
                    // Path.GetDirectoryName returns null for a root path or null input; such a
                    // file gets no unit folder and is not added.
                    if (unitFolder == null) return null;

                    if (!_unitUiViewModel.ContainsKey(unitFolder))
                        _unitUiViewModel[unitFolder] =
                            new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());

                    var unitViewModel = _unitUiViewModel[unitFolder];
                    // Folder ends up equal to the dictionary key computed above.
                    unitViewModel.Folder = Path.GetDirectoryName(file);
                    return unitViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                }
                case GTConfigProType.UnitSearchmode:
                {
                    var unitPdmFolder = Path.GetDirectoryName(file);
                    // Same null rule as the Unit case: without a directory there is no key, so
                    // nothing is added.
                    if (unitPdmFolder == null) return null;

                    if (!_unitPdmUiViewModel.ContainsKey(unitPdmFolder))
                        _unitPdmUiViewModel[unitPdmFolder] =
                            new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(new ObservableCollection<GTAddOnViewModel>());

                    var unitPdmViewModel = _unitPdmUiViewModel[unitPdmFolder];
                    unitPdmViewModel.Folder = Path.GetDirectoryName(file);
                    return unitPdmViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                }
                case GTConfigProType.UserFolder:
                    _userFolderUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _userFolderUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                case GTConfigProType.UserSearchmode:
                    _userPdmUiViewModel.Folder = Path.GetDirectoryName(file);
                    return _userPdmUiViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Looks up an existing entry by file name and FileInfo. Unit types search across every
        /// per-folder view model, because the caller does not pass the folder.
        /// </summary>
        public GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo FindUiInfoModel(string file, FileInfo fileInfo, GTConfigProType type)
        {
            switch (type)
            {
                case GTConfigProType.Global:
                    return _globalUiViewModel.Find(file, fileInfo);
                case GTConfigProType.Searchmode:
                    return _pdmUiViewModel.Find(file, fileInfo);
                case GTConfigProType.ProjectSearchmode:
                    return _prjPdmUiViewModel.Find(file, fileInfo);
                case GTConfigProType.Project:
                    return _projectUiViewModel.Find(file, fileInfo);
                case GTConfigProType.User:
                    return _privateUiViewModel.Find(file, fileInfo);
                case GTConfigProType.Unit:
                    return FindUiInfoModel(_unitUiViewModel, file, fileInfo);
                case GTConfigProType.UnitSearchmode:
                    return FindUiInfoModel(_unitPdmUiViewModel, file, fileInfo);
                case GTConfigProType.UserFolder:
                    return _userFolderUiViewModel.Find(file, fileInfo);
                case GTConfigProType.UserSearchmode:
                    return _userPdmUiViewModel.Find(file, fileInfo);
                default:
                    return null;
            }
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
        /// ApplyLangValues runs on every call, whatever the filter is. Only GTYesNo.Yes limits the
        /// result to installed languages; any other value returns all languages.
        /// </summary>
        public List<GTInventorLang> GetLangsToShow(GTYesNo filterLang)
        {
            // always apply values the user can change it later on
            AppDefinition.Strategy.ApplyLangValues();

            // Show filtered ... show all
            if (filterLang == GTYesNo.Yes)
            {
                return AppDefinition.GetInstalledLang();
            }

            return AppDefinition.GetAllLang();
        }

        public string GetReadOnlyExecutionFile()
        {
            return AppDefinition.GetReadOnlyExecFile();
        }

        /// <summary>
        /// Unit and UnitSearchmode are not handled here and fall to default, which returns a new
        /// empty view model that is not stored, so changes made to it are lost. Use
        /// GetUnitUiViewModel for those types.
        /// </summary>
        public GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel GetUiViewModel(GTConfigProType type)
        {
            GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel viewModel;
            switch (type)
            {
                case GTConfigProType.Global:
                    viewModel = _globalUiViewModel;
                    break;
                case GTConfigProType.Searchmode:
                    viewModel = _pdmUiViewModel;
                    break;
                case GTConfigProType.ProjectSearchmode:
                    viewModel = _prjPdmUiViewModel;
                    break;
                case GTConfigProType.Project:
                    viewModel = _projectUiViewModel;
                    break;
                case GTConfigProType.User:
                    viewModel = _privateUiViewModel;
                    break;
                case GTConfigProType.UserSearchmode:
                    viewModel = _userPdmUiViewModel;
                    break;
                case GTConfigProType.UserFolder:
                    viewModel = _userFolderUiViewModel;
                    break;
                default:
                    viewModel = new GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel(
                        new ObservableCollection<GTAddOnViewModel>());
                    break;
            }

            return viewModel;
        }

        /// <summary>
        /// Same rule for the per-folder dictionaries: any type other than the two unit types gets a
        /// new, unstored, empty dictionary.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel> GetUnitUiViewModel(GTConfigProType type)
        {
            return type switch
            {
                GTConfigProType.Unit => _unitUiViewModel,
                GTConfigProType.UnitSearchmode => _unitPdmUiViewModel,
                _ => new GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel>()
            };
        }

        /// <summary>
        /// Uses Get(file) instead of the Find(file, fileInfo) used by FindUiInfoModel. Unit types
        /// search every folder's view model for the file.
        /// </summary>
        public GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo GetViewModelForUiFile(GTConfigProType type, string file)
        {
            switch (type)
            {
                case GTConfigProType.Global:
                    return _globalUiViewModel.Get(file);
                case GTConfigProType.Searchmode:
                    return _pdmUiViewModel.Get(file);
                case GTConfigProType.ProjectSearchmode:
                    return _prjPdmUiViewModel.Get(file);
                case GTConfigProType.Project:
                    return _projectUiViewModel.Get(file);
                case GTConfigProType.UserFolder:
                    return _userFolderUiViewModel.Get(file);
                case GTConfigProType.Unit:
                    return SearchViewModel(_unitUiViewModel, file);
                case GTConfigProType.UnitSearchmode:
                    return SearchViewModel(_unitPdmUiViewModel, file);
                case GTConfigProType.UserSearchmode:
                    return _userPdmUiViewModel.Get(file);
                case GTConfigProType.User:
                    return _privateUiViewModel.Get(file);
                default:
                    return null;
            }
        }

        public override void OnAfterStart(IGTProject<IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler,
            GTInventorLicenseContext> prj)
        {
            // Tasks finish their after-start work before the process does.
            foreach (var task in _workingLogic) task.OnAfterDo(prj, this);

            Process.OnAfterDo(prj, this);
        }

        /// <summary>
        /// Syncs first only when the app status contains SyncEnabled or Syncalert and the project's
        /// SyncBeforeProjectStart is exactly 1. The sync path adds the ProjectSyncerOnly status
        /// through a message whose callback receives a bool and continues in SyncBeforeStart.
        /// Otherwise the before-start step runs at once.
        /// </summary>
        public override void OnBeforeStart(IGTProject<IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler,
            GTInventorLicenseContext> prj)
        {
            // check if sync is enabled and
            if ((AppContext.AppStatus.Contains(GTAppStates.SyncEnabled)
                 || AppContext.AppStatus.Contains(GTAppStates.Syncalert)) &&
                prj.Prj.SyncBeforeProjectStart == 1)
            {
                prj.SendProgressDetail("Starting project synchronization");
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.ProjectSyncerOnly,
                    (ret) => SyncBeforeStart(prj, ret)));
            }
            else
            {
                DoBeforeStart(prj);
            }
        }

        public override void OnStart(IGTProject<IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler,
            GTInventorLicenseContext> prj)
        {
            // Clears the before-sync snapshots that SyncBeforeStart took, so they last only until
            // the project starts.
            prj.Model.SelectableConfigProsBeforeSync.Clear();
            prj.Model.SelectableChooseKeysBeforeSync.Clear();

            // Tasks run before the process here, the reverse of the validate and before-start
            // order.
            foreach (var task in _workingLogic) task.OnDo(prj, this);

            Process.OnDo(prj, this);
        }

        public override void OnValidate(IGTProject<IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler,
            GTInventorLicenseContext> prj)
        {
            // The work is posted to the UI dispatcher, so this method can return before validation
            // has run; SyncBeforeStart relies on this when it waits for a later dispatcher item.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Models and choose keys are cleared before validating, so each pass rebuilds them
                // from scratch.
                ClearViewModels();
                ClearUiViewModels();
                prj.ProjectChooseKeys?.Clear();
                try
                {
                    // The process validates before any task. An exception stops the loop, so later
                    // tasks are not validated in that pass.
                    Process.OnValidate(prj, this);
                    foreach (var task in _workingLogic) task.OnValidate(prj, this);
                }
                catch (GTValidationException e)
                {
                    // A validation failure records its error object on both the app and the
                    // project and writes it to the project log.
                    ErrorObject = e.ErrorObject;
                    prj.ErrorObject = e.ErrorObject;
                    GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor,
                        new[] { "ERROR: " + e.ErrorObject.Error });
                }
                catch (System.Exception ex)
                {
                    // Other exceptions are logged with their message, but ErrorObject is left as
                    // it was.
                    Logger.Debug(ex);
                    GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor,
                        new[] { "ERROR: " + ex.Message });
                }
            });
        }

        /// <summary>
        /// Unit dictionaries keep their folder keys and only their view models are emptied. An
        /// exception is logged at debug level and skips every clear after the one that failed.
        /// </summary>
        private void ClearUiViewModels()
        {
            try
            {
                _globalUiViewModel.Clear();
                _prjPdmUiViewModel.Clear();
                _projectUiViewModel.Clear();
                _pdmUiViewModel.Clear();
                _userFolderUiViewModel.Clear();
                _privateUiViewModel.Clear();
                foreach (var unitViewModel in _unitUiViewModel) unitViewModel.Value.Clear();
                foreach (var unitPdmViewModel in _unitPdmUiViewModel) unitPdmViewModel.Value.Clear();
                _userPdmUiViewModel.Clear();
            }
            catch (System.Exception ex)
            {
                Logger.Debug(ex);
            }
        }

        private void DoBeforeStart(IGTProject<IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler,
            GTInventorLicenseContext> prj)
        {
            // Copies the language chosen in the UI into the project before the process and tasks
            // read it.
            prj.Prj.Lang = prj.Model.AppViewModel.Lang;

            // The process prepares before the tasks, the same order as validation.
            Process.OnBeforeDo(prj, this);

            foreach (var task in _workingLogic) task.OnBeforeDo(prj, this);
        }

        /// <summary>
        /// Returns the first non-null match with a non-empty FullName, taken in dictionary
        /// enumeration order; when several folders match, which one wins depends on that order.
        /// </summary>
        private static GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo FindUiInfoModel(
            GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel> viewModels,
            string file, FileInfo fileInfo)
        {
            return viewModels
                .Select(kvp => kvp.Value.Find(file, fileInfo))
                .FirstOrDefault(info => info != null && !info.FullName.IsEmpty());
        }

        /// <summary>
        /// Same first-match rule as the FindUiInfoModel helper above, but based on Get(file).
        /// </summary>
        private static GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo SearchViewModel(
            GTObservableConcurrentDictionary<string, GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel> unitViewModel,
            string file)
        {
            return unitViewModel
                .Select(model => model.Value.Get(file))
                .FirstOrDefault(info => info != null && !info.FullName.IsEmpty());
        }

        private void SyncBeforeStart(IGTProject<IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler,
            GTInventorLicenseContext> prj, bool ret)
        {
            // Syncs when the callback reports true or Inventor has been found. Otherwise the
            // before-start step runs without syncing.
            if (ret || AppContext.AppStatus.Contains(GTAppStates.InventorFound))

            {
                Logger.Info("Start sync project before start");
                GTMessenger.Send<GTForceSynchronizationMessage>();
                // One budget shared by both wait loops: 10000 steps of about 10 ms, roughly 100 s
                // in total. Example: if the first loop uses 3000 steps, the second has 7000 left,
                // about 70 s. When the budget runs out, the method goes on whether or not the sync
                // has finished.
                var count = 10000;

                // First waits for the forced sync to show SyncRunning. It stops early if sync is
                // disabled meanwhile.
                while (!AppContext.AppStatus.Contains(GTAppStates.SyncRunning)
                       && AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) && count > 0)
                {
                    Thread.Sleep(10);
                    count--;
                }

                // Then waits for SyncRunning to clear, which marks the end of the sync.
                while (AppContext.AppStatus.Contains(GTAppStates.SyncRunning) && count > 0)
                {
                    Thread.Sleep(10);
                    count--;
                }

                // Snapshots the selectable lists before revalidation rebuilds them. Building new
                // collections copies the items, so later changes to the source lists do not alter
                // the snapshot.
                prj.Model.SelectableConfigProsBeforeSync =
                    new ObservableCollection<GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo>(prj.Model
                        .SelectableConfigProsAll);
                prj.Model.SelectableChooseKeysBeforeSync =
                    new ObservableCollection<GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo>(prj.Model.SelectableChooseKeys);

                // OnValidate posts its work to the UI dispatcher and returns; a second item posted
                // after it signals once that revalidation has run, before DoBeforeStart reads the
                // refreshed models.
                OnValidate(prj);
                using (var validated = new ManualResetEventSlim(false))
                {
                    GTDispatcherHelper.CheckBeginInvokeOnUI(() => validated.Set());
                    validated.Wait();
                }
                // Runs only after the dispatcher signal, so it reads the models produced by the
                // revalidation pass.
                DoBeforeStart(prj);
                Logger.Info("Finished sync project before start");
            }
            else
            {
                // No sync happened, so the before-start step runs right away with the current
                // models.
                DoBeforeStart(prj);
            }
        }
    }
}
