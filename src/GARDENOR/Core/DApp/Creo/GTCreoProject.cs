/*
 * Wraps one stored application project for the starter window: the constructor copies settings
 * from the project record, builds the release text and picks the image, then subscribes to
 * debug-state messages. Outside admin mode it also clears PSF keys once per execution directory,
 * applies user customizations, collects the PSF keys, validates the project and runs the starter
 * checks. Validation and license checks write error and warning state both onto this instance and
 * onto the project reached through the view model's weak reference. The view-model handler comes
 * from the app through CreateViewModel, and the UI getters poll until it exists. DoCustomizations
 * runs first because it may replace the key and language that the later steps read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Api.Enums.SUT;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.Database;
using CreoApp.Install.Enum;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Configurator.UI;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.UI.Admin;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Util;
using GARDENOR.ViewModel;
using HtmlAgilityPack;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed class GTCreoProject : GTAbstractProject<GTCreoApp, GTCreoProjectDto, IGTCreoSystemEnvs,
        GTCreoViewModelHandler, GTCreoLicenseContext>
    {
        /// <summary>
        /// True when the system environment's DupGroup is Yes; it selects the first branch in
        /// CalcLic.
        /// </summary>
        private readonly bool _dupGroup;

        /// <summary>
        /// Captured before DoCustomizations can overwrite Prj.TxtLangId, so the info view model
        /// still receives the language the project was stored with.
        /// </summary>
        private readonly string _origLang;

        private readonly string _wtUrl;

        /// <summary>
        /// Cached customization control, built on the first read of CustomizationUi.
        /// </summary>
        private UIElement _cui;


        /// <summary>
        /// Null means DisplayName falls back to the project record's application name.
        /// </summary>
        private string _displayName;


        /// <summary>
        /// Translated "borrowed until" text, or empty when no borrow end date was found.
        /// </summary>
        private string _borrowEndDate;

        private List<GTCreoLangId> _langToShow;

        private GTCreoInformation _projectInfoUi;
        /// <summary>
        /// Starts empty and is replaced only by CalcPsfKeys; without the advanced extension license
        /// it stays empty.
        /// </summary>
        private List<GTPsfKeyUsageDto> _psfKeyList = new();

        private string _release;

        /// <summary>
        /// The keyDeletionHelper dictionary is shared across projects: TryAdd fails for a directory
        /// already present, so PSF keys are deleted only once per execution directory.
        /// </summary>
        public GTCreoProject(GTCreoApp app, GTCreoProjectDto prj, IGTCreoSystemEnvs sysEnv, GTCreoLicenseContext licenseContext,
            IDictionary<string, bool> keyDeletionHelper) : base(app, prj, sysEnv, licenseContext)
        {
            _origLang = prj.TxtLangId;
            _wtUrl = prj.SutWcSrvUrl;
            _dupGroup = sysEnv.DupGroup == GTYesNo.Yes;
            NeedsInstall = app.NeedsInstall;
            Release = GenerateReleaseString(app);
            DecideImage(app, prj);
            // These subscriptions keep IsDebug in step with the debug app state while the project
            // lives.
            GTMessenger.Register<GTAddAppStatus>(this, CheckAddDebug);
            GTMessenger.Register<GTRemoveAppStatus>(this, CheckRemoveDebug);
            // In admin mode the project stays unvalidated, without customizations or PSF keys, and
            // no view model is built here.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin)) return;
            if (app.AppDefinition != null && keyDeletionHelper.TryAdd(app.GetExecutionDir(), true)) app.DeletePsfKeys();
            DoCustomizations();
            CalcPsfKeys(prj);
            DoValidate(app);
            DoStarterValidations(app, prj);
        }

        public override string BorrowEndDate
        {
            get => _borrowEndDate;
            set => _borrowEndDate = value;
        }

        /// <summary>
        /// A new admin control is built on every read; nothing is cached.
        /// </summary>
        public override UIElement ConfigArea {
            get {
                return CreateNewAdminUi();
            }
        }

        public override UIElement CustomizationUi {
            get
            {
                // InitCustomView may block until Model is set, and it returns null in admin mode;
                // a null result is not cached, so the next read builds again.
                return _cui ?? (_cui = InitCustomView());
            }
            set => _cui = value;
        }

        public override string DisplayName
        {
            get => _displayName ?? Prj.TxtApplProiName;
            set => _displayName = value;
        }

        public bool IsCustomized { get; set; }

        public List<GTCreoLangId> LangToShow
        {
            get => _langToShow;
            set => _langToShow = value;
        }

        public GTCreoInformation ProjectInfoUi
        {
            get => _projectInfoUi;
            private set => _projectInfoUi = value;
        }

        public override GTProjectType ProjectType {
            get {
                return GTProjectType.Creo;
            }
        }

        public List<GTPsfKeyUsageDto> PsfKeyList
        {
            get => _psfKeyList;
            private set => _psfKeyList = value;
        }

        public override string Release
        {
            get => _release;
            set => _release = value;
        }

        public bool UserMustDefine { get; set; }

        /// <summary>
        /// The getter reads App without a null check, while the setter writes to both the app and
        /// the view model when they exist.
        /// </summary>
        public string UserUiDestination
        {
            get => App.UserUiDest;
            set
            {
                if (App != null) App.UserUiDest = value;
                if (Model.AppViewModel != null) Model.AppViewModel.UserUi = value;
            }
        }

        /// <summary>
        /// Sets or clears the warning numbered "8" (no free license) on the target project and on
        /// this one, then rebuilds the view model. Example: with FreeLicCount 0, no current error
        /// and warnings enabled, the warning is set; after a later call with FreeLicCount 2 it is
        /// cleared. It returns early when there is no model, the license is borrowed, or the weak
        /// reference's target is gone.
        /// </summary>
        public void CalcLic()
        {
            if (Model == null) return;
            if (IsBorrowed) return;
            if (Model.AppViewModel.Prj.TryGetTarget(out GTCreoProject temp) == false) return;

            GTLicenseContextViewModel lic = Model.AppViewModel.LicenseViewModel;

            // This branch is used only for duplicate groups while the XtopFound state is present.
            if (_dupGroup && AppContext.AppStatus.Contains(GTAppStates.XtopFound))
            {
                if (lic.FreeLicCount == 0 && !AppContext.AppStatus.Contains(GTAppStates.XtopFound) &&
                    temp.SysEnv.StandardSystemEnvs.DisplayWarnings is GTYesNo.Yes)
                {
                    temp.ErrorObject = new GTErrorObject("8", "No free PTC Creo license available",
                        GTErrorObject.GTSeverity.Warning);
                    ErrorObject = temp.ErrorObject;
                    temp.HasErrors = true;
                    HasErrors = true;
                }
                else if (temp.ErrorObject?.ErrorNumber == "8")
                {
                    temp.ErrorObject = null;
                    ErrorObject = null;
                    temp.HasWarnings = false;
                    HasWarnings = false;
                }
            }
            else
            {
                // The warning is only added when no other error is already on the project, so an
                // existing error is never replaced.
                if (lic.FreeLicCount < 1 && temp.ErrorObject == null &&
                    temp.SysEnv.StandardSystemEnvs.DisplayWarnings is GTYesNo.Yes)
                {
                    temp.ErrorObject = new GTErrorObject("8", "No free PTC Creo license available",
                        GTErrorObject.GTSeverity.Warning);
                    temp.HasWarnings = true;
                    HasWarnings = true;
                    ErrorObject = temp.ErrorObject;
                }
                else if (lic.FreeLicCount >= 1 && temp.ErrorObject is { Error: "8" } &&
                         temp.SysEnv.StandardSystemEnvs.DisplayWarnings is GTYesNo.Yes)
                {
                    temp.ErrorObject = null;
                    temp.HasWarnings = false;
                    HasWarnings = false;
                    ErrorObject = temp.ErrorObject;
                }
                else if (temp.ErrorObject?.ErrorNumber == "8")
                {
                    temp.ErrorObject = null;
                    ErrorObject = null;
                    temp.HasWarnings = false;
                    HasWarnings = false;
                }
            }

            // The view model is rebuilt after every run, so the changed warning state shows in the
            // UI.
            CreateViewModel(temp.App);
        }

        /// <summary>
        /// LicVersion is parsed as a double and truncated, so "11.0" gives 11. A non-null borrow
        /// end date marks the project as borrowed and skips the server queries. Otherwise one
        /// license-context message is sent for each server in the semicolon-separated list: "a;b"
        /// gives two messages. Any exception leaves IsBorrowed false.
        /// </summary>
        public void CheckBorrowing(GTCreoApp app)
        {
            try
            {
                DateTime? borrowEndDate =
                    GTCreoAppUtil.GetBorrowEndDate(App.Features, (int)double.Parse(App.AppDefinition.LicVersion));
                IsBorrowed = borrowEndDate != null;
                string date = borrowEndDate?.Date.ToString("d") ?? "";
                BorrowEndDate = date.IsEmpty()
                    ? ""
                    : GTLangUtil.GetTranslation("Lic_Borrowed_Until", date);
                if (IsBorrowed) return;
                if (AppContext.AppStatus.Contains(GTAppStates.Admin)) return;
                if (app.LicServers.IsEmpty()) return;

                IGTCreoSystemEnvs envs = ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>();
                foreach (string server in app.LicServers.Split(';'))
                {
                    // The flex-server timeout is converted to milliseconds before it is sent.
                    GTMessenger.Send(new GTAddPtcLicenseContextMessage(server, app.BaseLics, app.Features,
                        app.AppDefinition.Strategy.GetPfPlStatus(), app.GetLicResFile(),
                        GTDatabaseExtensions.AsMilliseconds(envs.TimeoutFlexServer)));
                }
            }
            catch (Exception e)
            {
                IsBorrowed = false;
            }
        }

        /// <summary>
        /// The handler and its AppViewModel are each created only once, but Calc runs again on
        /// every call.
        /// </summary>
        public override void CreateViewModel(GTCreoApp app)
        {
            if (Model == null) Model = app.ViewModelHandler;
            Model.AppViewModel ??= new GTCreoInfoViewModel(this, _wtUrl, _origLang, Model.AddOnNames);
            Model.AppViewModel.Calc();
        }

        /// <summary>
        /// In install mode this only builds the view model. Otherwise it logs the resolved paths,
        /// builds the view model and, where the advanced extension license is required but missing,
        /// puts error "-8" on the project and locks it.
        /// </summary>
        public void DoStarterValidations(GTCreoApp app, GTCreoProjectDto p)
        {
            if (NeedsInstall)
            {
                CreateViewModel(app);
                return;
            }

            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"Appl_Project_Dir: {Prj.TxtApplprojectdir}");
            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"SUTDATA: {Prj.TxtSutData}");

            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"Proe_Std_Key: {Prj.TxtProeKey}");
            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"Proe_Dir: {App.AppDefinition.InstallDir}");
            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"Common_Files_Dir: {App.AppDefinition.CommonFilesLocation}");
            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"Proe_User_Dir: {app.ResolveSetting(Prj.TxtProeUserDir)}");
            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                $"Information: {App.AppDefinition.DisplayName} {App.AppDefinition.GetRelease()} {App.AppDefinition.GetVersion()}");
            CreateViewModel(app);
            // The gardenor_adv_ext check applies only to normal starts where AdvancedExt is active and
            // that license was not obtained. Admin and worker modes are exempt.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin) ||
                AppContext.AppStatus.Contains(GTAppStates.Worker) ||
                !StarterContext.GardeNorStati.Contains(GTGardenorStatus.AdvancedExt) || Globals.HasAdvExtLic)
                return;

            // The error goes onto the project held by the view model and is mirrored here.
            if (Model.AppViewModel.Prj.TryGetTarget(out GTCreoProject temp) == false) return;
            temp.ErrorObject = new GTErrorObject("-8", "No free gardenor_adv_ext license available",
                GTErrorObject.GTSeverity.Error);
            ErrorObject = temp.ErrorObject;

            // A locked project can no longer be started from the list.
            IsLocked = true;
            GTProjectLogger.GetInstance().AddMessage(p.IntProjectId, GTProjectType.Creo,
                "Deactivated: No free gardenor_adv_ext license available");
        }

        /// <summary>
        /// In install mode the project counts as valid so that it can be installed. View-model
        /// creation is queued on the current thread's dispatcher, with a wait of at most one
        /// second, and exceptions from it are discarded. In normal mode a missing app definition
        /// throws and marks the project invalid with the exception's error.
        /// </summary>
        public void DoValidate(GTCreoApp app)
        {
            if (NeedsInstall)
            {
                IsValid = true;

                Dispatcher.CurrentDispatcher.BeginInvoke(() =>
                {
                    try
                    {
                        CreateViewModel(app);
                    }
                    catch
                    {
                        // ignored
                    }
                }).Wait(TimeSpan.FromSeconds(1));
                app. SetError();
                app.OnValidate(this);


                // The InstallSyncRunning state is added before Start, so only the first
                // automatic-install project seen triggers the install.
                if (Prj.InstallType != GTCreoInstallType.Deinstall &&
                    Prj.InstallMethod == GTCreoInstallMethod.Automatic
                    && App.NeedsInstall &&
                    !AppContext.AppStatus.Contains(GTAppStates.InstallSyncRunning))
                {
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.InstallSyncRunning));
                    Start(new GTStarterAppLicenseContext());
                }

                return;
            }

            try
            {
                if (AppContext.AppStatus.Contains(GTAppStates.Admin) == false)
                {
                    // Caught below: this sets IsValid to false and stores error "-12221".
                    if (App.AppDefinition == null)
                        throw new GTValidationException("-12221", "Creo not found", GTErrorObject.GTSeverity.Error);
                    // Shows only installed languages when filtering is on, otherwise all known
                    // languages.
                    LangToShow = SysEnv.FilterCreoLang is GTYesNo.Yes
                        ? App.AppDefinition.GetInstalledLang()
                        : App.AppDefinition.GetAllLang();
                    // A successful validation clears earlier errors before the app recomputes its
                    // own state and the borrow check runs.
                    ErrorObject = null;
                    HasErrors = false;
                    app.SetError();
                    app.OnValidate(this);
                    CheckBorrowing(app);
                }

                IsValid = true;
            }
            catch (GTValidationException e)
            {
                IsValid = false;
                ErrorObject = e.ErrorObject;
            }
        }

        /// <summary>
        /// The aspect runs this validation on a background thread; DoValidate itself is unchanged.
        /// </summary>
        [Background]
        public void DoValidateInBackground(GTCreoApp app)
        {
            DoValidate(app);
        }

        /// <summary>
        /// Only the Parametric type has a grouping; any other type throws.
        /// </summary>
        public override GTProjectGrouping GetDefaultGrouping()
        {
            switch (Prj.GetCreoType())
            {
                case GTCreoAppId.Parametric:
                    return GTProjectGrouping.Parametric;
                default:
                    throw new ArgumentOutOfRangeException(Prj.GetCreoType().ToString());
            }
        }

        public override string GetDescription()
        {
            return Prj.TxtProjectName;
        }

        public override bool GetHidden()
        {
            return Prj.BlnHidden;
        }

        /// <inheritdoc />
        public override UIElement GetInformationUi()
        {
            return WaitForModel();
        }

        public override long GetKey()
        {
            return Prj.IntProjectId;
        }

        /// <summary>
        /// A project value of Inherit falls back to the system environment's filter setting.
        /// </summary>
        public List<GTCreoLangId> GetLangToShow()
        {
            return App.GetLangsToShow(Prj.FilterCreoLang == GTYesNo.Inherit
                ? SysEnv.FilterCreoLang
                : Prj.FilterCreoLang);
        }

        public string GetLicserverFromPsf()
        {
            return App.GetLicServerFromPsf();
        }

        public override bool GetLocked()
        {
            return Prj.BlnLocked;
        }

        public override string GetName()
        {
            return Prj.TxtApplProiName;
        }

        public override IGTIsSortable GetNewSortableViewModel()
        {
            return new GTCreoProjectViewModel();
        }

        public void LicMightChanged()
        {
            CalcLic();
        }

        public override void RefreshCustomGroups()
        {
            // Positions are reloaded from the database; because GroupPos is derived from this
            // holder, its change is raised by hand.
            GroupPosHolder.Clear();
            foreach (GTCustomProjectGroupAssocEntity e in SutDbContext.Db.GetAllGroupsForGrouping(Id, ProjectType))
            {
                GroupPosHolder.Add(e.CpgId, e.Pos);
            }

            OnPropertyChanged(nameof(GroupPos));
        }

        public override void ReValidateModel(bool fullValidation)
        {
            Model.AppViewModel.ReValidateProject(fullValidation);
        }

        public override void ReValidateProject(bool fullValidation)
        {
            Model.AppViewModel.ReValidateProject(fullValidation);
        }

        public override void ReValidateSelectables()
        {
            base.ReValidateSelectables();
            // After the base revalidation the view model is recalculated so the UI matches.
            CreateViewModel(App);
        }

        // Needed for UserCustomization
        public override void SaveCustomPrj(string name, long id)
        {
            // Projects with ids at or above 900000 are renamed in place and stored through the
            // registry, when one is registered.
            if (Id >= 900000)
            {
                #region Model

                Prj.TxtProjectName = name;
                Prj.TxtApplProiName = name;
                Name = name;
                DisplayName = name;
                PrjName = name;
                GTProjectRegistry manager = Ioc.Default.GetService<GTProjectRegistry>();
                manager?.StoreProject(this);
                #endregion

                return;
            }

            #region User Customization

            // Other projects are copied into a new customized project with the given id. SortPos
            // comes from the id: 1000003 gives 3. If the auto group's creator is not the expected
            // type, nothing is created.
            if (Prj.Clone() is GTCreoProjectDto clone)
            {
                clone.TxtProjectName = name;
                clone.TxtApplProiName = name;
                clone.IntProjectId = id;
                clone.SortPos = (int)(id - 1000000L);
                IGTGenericProject newPrj = (App.GetAutoGroup().Creator as GTCreoProjectCreator)?.Builder.DoCreateOne(clone);
                if (newPrj is null) return; //Failed
                // The new project remembers the name of the project it was copied from.
                newPrj.BasePrjName = Prj.TxtApplProiName;
            }

            #endregion
        }

        public void SetPsfKeyInModel(GTPsfKeyUsageDto psf)
        {
            if (Model?.AppViewModel != null)
            {
                Model.AppViewModel.SelectedStartKey = psf;
            }
        }

        // Fills List
        private void AddPsfKeys(List<GTPsfKeyUsageDto> keys)
        {
            if (keys.Any() == false) return;
            PsfKeyList.Clear();
            foreach (GTPsfKeyUsageDto k in keys.Where(k => !PsfKeyList.Contains(k)))
            {
                PsfKeyList.Add(k);
            }
        }

        /// <summary>
        ///     Get Register for possible Keys
        /// </summary>
        private void CalcPsfKeys(GTCreoProjectDto p)
        {
            // Runs only with the advanced extension license. Sources are read standard, then each
            // unit, then the project; since AddPsfKeys replaces on any non-empty input, the last
            // non-empty source wins, so project keys take precedence over unit keys, and unit keys
            // over standard ones. Customized ids at or above 900000 read the keys of their base
            // project. Any other failure logs and leaves an empty list.
            try
            {
                if (Globals.HasAdvExtLic)
                {
                    // Id 1 with the Standard group is the lookup for the standard keys, also used
                    // in DoCustomizations.
                    PsfKeyList = new GTCreoDatabase()
                        .GetPsfKeyForProject(1L, GTAccessGroupType.Standard).ToList();
                    try
                    {
                        if (Globals.UseUnits())
                        {
                            // Get Units keys
                            foreach (GTTreeViewUnitItemDto u in Globals.CurrentUnits)
                            {
                                AddPsfKeys(new GTCreoDatabase()
                                    .GetPsfKeyForProject(u.Unit.IntSysEnvId ?? -1, GTAccessGroupType.Unit)
                                    .ToList());
                            }
                        }
                    }
                    catch
                    {
                        // ignored
                    }

                    // Get Project Keys
                    long id = p.IntProjectId < 900000 ? p.IntProjectId : UserContext.UserCustomization.GetBasePrjId(p.IntProjectId);
                    AddPsfKeys(new GTCreoDatabase()
                        .GetPsfKeyForProject(id, GTAccessGroupType.Project)
                        .ToList());
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                PsfKeyList = new List<GTPsfKeyUsageDto>();
            }
        }

        /// <summary>
        /// Handler for the add-state message: it turns debug on only for the debug state.
        /// </summary>
        private void CheckAddDebug(object recipient, GTAddAppStatus obj)
        {
            if (obj.NewState == GTAppStates.CreoDebug) IsDebug = true;
        }

        private void CheckRemoveDebug(object recipient, GTRemoveAppStatus obj)
        {
            if (obj.RemoveState == GTAppStates.CreoDebug) IsDebug = false;
        }

        /// <summary>
        /// Creates the admin control and fills its three presenters with controls bound to this
        /// project's id or record.
        /// </summary>
        private GTGenericAdminControl CreateNewAdminUi()
        {
            GTGenericAdminControl os = new GTGenericAdminControl();
            GTCreoProjectAdminUi ui = new GTCreoProjectAdminUi(Id);
            os.AddToContent(ui);
            ui.SetWtPresenter(
                new GTWindchillControl(new GTWindchillViewModel<GTCreoProjectDto>(Prj)));
            ui.SetEnvPresenter(
                new GTPrjEnvSettingsControl(Prj.IntProjectId, GetType()));
            ui.SetInstallPresenter(
                new GTCreoInstallPrjControl(Prj.IntProjectId));
            return os;
        }
        /// <summary>
        ///     Loads the Image for this Entry
        ///     GTCreoProjectDto
        /// </summary>
        private void DecideImage(GTCreoApp app, GTCreoProjectDto p)
        {
            if (NeedsInstall)
            {
                Img = "Logos/creo_parametric.svg";
                return;
            }

            int.TryParse(app.GetRelease()?.Split('.')[0], out int number);
            Img = !p.TxtProjectImage.IsEmpty() &&
                  File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.TxtProjectImage))
                ? GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.TxtProjectImage)
                : $"Logos/creo_{p.GetCreoType().GetApplicationTypeAttribute()}.svg";
        }

        /// <summary>
        /// The key customization applies only when no .psf key is set: either the project key is
        /// empty and the environment key is not a .psf, or the project key is set without .psf. The
        /// customization value is a key id looked up in project keys, then in the first unit with
        /// keys, then in the standard keys. Any failure, such as a missing customization or id, is
        /// discarded and leaves the key as it was.
        /// </summary>
        private void DoCustomizations()
        {
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin) && (Customizations.Count != 0 ||
                                                                    AppContext.CmdArgs.ContainsKey("gardenor:L")))
                try
                {
                    if (((Prj.TxtProeKey.IsEmpty() && !(SysEnv.ProeStdKey ?? "").EndsWith(".psf")) ||
                         (Prj.TxtProeKey.IsNotEmpty() && !Prj.TxtProeKey.EndsWith(".psf"))))
                    {
                        // Customization for PRO/ENGINEERING
                        GTTblProjectCustom customContent =
                            Customizations.First(x => x.Key == "txtProeKey");
                        List<GTPsfKeyUsageDto> keys = new GTCreoDatabase()
                            .GetPsfKeyForProject(Customizations[0].ProjectId, GTAccessGroupType.Project).ToList();
                        if (Globals.UseUnits())
                        {
                            foreach (GTTreeViewUnitItemDto u in Globals.CurrentUnits)
                            {
                                // Once one unit returns keys, the remaining units are skipped.
                                if (!keys.Any())
                                    // Get Unit keys
                                    keys = new GTCreoDatabase()
                                        .GetPsfKeyForProject(u.Unit.IntId, GTAccessGroupType.Unit).ToList();
                            }
                        }

                        if (keys.Any() == false)
                        {
                            // Get Standard Keys  
                            keys = new GTCreoDatabase()
                                .GetPsfKeyForProject(1, GTAccessGroupType.Standard).ToList();
                        }

                        // The customization value must parse as a key id; otherwise the exception
                        // is discarded by the catch below.
                        GTPsfKeyUsageDto customLicServer = keys.First(x => x.KeyId == long.Parse(customContent.Value));

                        Prj.TxtProeKey = customLicServer.PsfKey;
                    }
                }
                catch
                {
                    // ignored
                }

            // Language overrides apply only when language selection is shown.
            if (SysEnv.StandardSystemEnvs.DisplayLangSel != GTYesNo.Yes)
                return;
            try
            {
                // The "gardenor:L" argument takes precedence over a stored language customization;
                // an argument that matches no language leaves the language as it was.
                if (AppContext.CmdArgs.ContainsKey("gardenor:L"))
                {
                    int id = GetValueByCommandArgAttribute(AppContext.CmdArgs.GetCmdArg("gardenor:L"));
                    if (id < 0)
                    {
                        return;
                    }

                    Prj.TxtLangId = id.ToString();
                    IsCustomized = true;
                }
                else
                {
                    // Customization for LANGID
                    GTTblProjectCustom customContent =
                        Customizations.FirstOrDefault(x => x.Key == "txtLANGID");

                    if (customContent != null)
                    {
                        Prj.TxtLangId = customContent.Value;
                        IsCustomized = true;
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        private string GenerateReleaseString(GTCreoApp app)
        {
            string release = app.GetRelease() == app.GetVersion()
                ? app.GetRelease()!
                : $"{app.GetRelease()} {app.GetVersion()}";
            if (!NeedsInstall || !File.Exists(app.Setup)) return release;
            return FileVersionInfo.GetVersionInfo(app.Setup).ProductVersion!;
        }

        /// <summary>
        /// Matches the argument, trimmed and ignoring case, against each language's command
        /// argument; returns -1 when none matches.
        /// </summary>
        private static int GetValueByCommandArgAttribute(string cmdArg)
        {
            foreach (GTCreoLangId value in Enum.GetValues(typeof(GTCreoLangId)))
            {
                if (string.Equals(value.GetCreoLangCmdArg(), cmdArg.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return (int)value;
                }
            }

            return -1;
        }

        private UIElement InitCustomView()
        {
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
                return null;
            // Polls every 10 ms and blocks the calling thread until CreateViewModel has assigned
            // Model.
            while (Model == null)
                Thread.Sleep(10);
            return new GTCreoCustomizationUi(Model.AppViewModel);
        }

        /// <summary>
        /// Blocks until the view model exists, resolves its names, then builds and stores a new
        /// information control on every call.
        /// </summary>
        private GTCreoInformation WaitForModel()
        {
            while (Model.AppViewModel == null)
                Thread.Sleep(10);
            Model.AppViewModel.ResolveTkNames();
            ProjectInfoUi = new GTCreoInformation(Model.AppViewModel);
            return ProjectInfoUi;
        }
    }
}
