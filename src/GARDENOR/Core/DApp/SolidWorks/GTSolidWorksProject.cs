// ReSharper disable VirtualMemberCallInConstructor

#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Configurator.UI;
using GARDENOR.DApp.SolidWorks.License.events;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.UI.Admin;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.DApp.SolidWorks.UI;
using GARDENOR.Shared.Lics;
using GARDENOR.Shared.Logging;
using GARDENOR.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using PostSharp.Patterns.Model;
using Shared;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages.Impl;
using Shared.Util;
using CommunityToolkit.Mvvm.DependencyInjection;
using AppStatus = Shared.AppStatus;
namespace GARDENOR.Core.DApp.SolidWorks
{
    /// <summary>
    /// Wraps one SolidWorks project record for the launcher. The constructor picks an image and
    /// makes sure the shared view model exists. Outside admin mode it then applies a language
    /// customization, validates the project, checks for a borrowed license and logs the project in
    /// the background. CalcLic and DoValidate adjust error and warning state and then recalculate
    /// through Model.AppViewModel.Calc. Model comes from app.ViewModelHandler, its AppViewModel is
    /// created lazily by CreateViewModel, and the UI builders block until that view model exists.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed class GTSolidWorksProject : GTAbstractProject<GTSolidWorksApp, IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext>
    {
        public GTSolidWorksProject(GTSolidWorksApp app, IGTSwxProject prj, IGTSwxSystemEnvs sysEnv, GTSolidWorksLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
            // Captured before DoCustomizations can overwrite Prj.Lang, so the view model built on
            // the next lines receives the record's own language.
            _origLang = prj.Lang.GetStringAttribute();
            DecideImage(prj);
            CreateViewModel(app);
            // In admin mode construction ends here, with no customization, validation, borrowing
            // check or logging.
            if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.Admin)) return;
            DoCustomizations();
            DoStarterValidations(app, prj);
            DoValidate(app);
            // The returned task is discarded, so the constructor does not wait for logging.
            _ = LogFileAsync();
        }

        private string _borrowEndDate = "";
        private readonly string _origLang;
        private UIElement? _cui;
        private string? _displayName;
        private string _release = "";
        public override string BorrowEndDate
        {
            get => _borrowEndDate;
            set => _borrowEndDate = value;
        }
        /// <summary>
        /// Each read builds a new admin control; nothing is cached.
        /// </summary>
        public override UIElement? ConfigArea => CreateNewAdminUi();
        public override UIElement CustomizationUi
        {
            // Built on first read; in admin mode InitCustomView returns null, so every later read
            // calls it again.
            get => _cui ?? (_cui = InitCustomView());
            set => _cui = value;
        }
        public override string? DisplayName
        {
            // A name set on this object overrides the record's name; setting null falls back to
            // the record.
            get => _displayName ?? Prj.DisplayName;
            set => _displayName = value;
        }
        public bool IsCustomized { get; set; }
        public GTSolidWorksInformation? ProjectInfoUi { get; private set; }
        public override GTProjectType ProjectType { get; } = GTProjectType.SolidWorks;
        public override string Release
        {
            get => _release;
            set => _release = value;
        }
        
        public void CalcLic()
        {
            // Nothing is recalculated while the model is missing or the license is borrowed.
            if (Model is null || IsBorrowed)
            {
                return;
            }
            // The project is held weakly; if it is gone, the method stops.
            Model.AppViewModel.Prj.TryGetTarget(out var prj);
            if (prj is null)
            {
                return;
            }
            var lic = Model.AppViewModel.LicenseViewModel;

            if (!AppContext.AppStatus.Contains(AppStatus.GTAppStates.SolidWorksFound))
            {
                // When SolidWorks is not found locally, warning "8" follows the free license
                // count. It is only set when no other error is present, so an existing error is
                // not overwritten.
                if (lic.FreeLicCount < 1 && prj.ErrorObject is null &&
                    prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                {
                    prj.ErrorObject = new GTErrorObject("8", "No free SolidWorks license available",
                        GTErrorObject.GTSeverity.Warning);
                    prj.HasWarnings = true;
                    HasWarnings = true;
                    ErrorObject = prj.ErrorObject;
                }
                else if (lic.FreeLicCount >= 1 && prj.ErrorObject is not null &&
                         prj.ErrorObject.Error == "8" &&
                         prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                {
                    prj.ErrorObject = null;
                    prj.HasWarnings = false;
                    HasWarnings = false;
                    ErrorObject = prj.ErrorObject;
                }
                else if (prj.ErrorObject?.ErrorNumber == "8" &&
                         !(lic.FreeLicCount < 1 && prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes))

                {
                    prj.ErrorObject = null;
                    ErrorObject = null;
                    prj.HasWarnings = false;
                    HasWarnings = false;
                }
            }
            else
            {
                // With SolidWorks found, the license warning does not apply, so any "8" is
                // dropped.
                if (prj.ErrorObject?.ErrorNumber == "8")

                {
                    prj.ErrorObject = null;
                    ErrorObject = null;
                    prj.HasWarnings = false;
                    HasWarnings = false;
                }
            }

            // CreateViewModel only fills missing pieces, so this normally keeps the existing view
            // model before recalculating.
            CreateViewModel(prj.App);
            Model.AppViewModel.Calc();
        }
        
        public void CheckBorrowing(GTSolidWorksApp app)
        {
            try
            {
                // LicVersion is parsed with the current culture and truncated, for example "30.5"
                // becomes 30. A parse or lookup failure lands in the catch and counts as not
                // borrowed.
                var endDate = StarterContext.BorrowedLicHolder.GetBorrowEndDate("solidworks", GTLicType.SolidWorks,
                    (int)double.Parse(App.AppDefinition.LicVersion));
                IsBorrowed = endDate is not null;

                // Without an end date the string stays empty, so BorrowEndDate is empty too.
                var date = endDate?.Date.ToString("d");
                date ??= "";
                BorrowEndDate = date.IsEmpty() ? "" : GTLangUtil.GetTranslation("Lic_Borrowed_Until", date);
            }
            catch
            {
                IsBorrowed = false;
            }

            // License servers are only queried when the license is not borrowed, not in admin
            // mode, and servers are configured. Each ';'-separated entry is sent as its own
            // message, with the FlexNet timeout from the system environment.
            if (!IsBorrowed && !AppContext.AppStatus.Contains(AppStatus.GTAppStates.Admin) &&
                !(app.LicServers.IsEmpty()))
            {
                var licJobs = app.LicServers.Split(';');
                foreach (var licJob in licJobs)
                {
                    var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>();
                    GTMessenger.Send(new GTAddSwLicContextMessage(licJob, GTSolidWorksApp.GetLmUtilExe(),
                        sysEnv.TimeoutFlexNetServer.AsMilliseconds()));
                }
            }
        }
        
        public override void CreateViewModel(GTSolidWorksApp app)
        {
            // Each part is assigned only when null, so repeated calls from the constructor,
            // CalcLic and ReValidateSelectables keep the existing instances.
            Model ??= app.ViewModelHandler;
            Model.AppViewModel    ??= new(this, _origLang, Model.AddOnNames);
        }

        public void DoStarterValidations(GTSolidWorksApp app, IGTSwxProject prj)
        {
            CreateViewModel(app);
        }

        public void DoValidate(GTSolidWorksApp app)
        {
            try
            {
                // Errors on both the project and the app are cleared before app.OnValidate, so
                // validation starts clean.
                if (!AppContext.AppStatus.Contains(AppStatus.GTAppStates.Admin))
                {
                    ErrorObject = null;
                    HasErrors = false;
                    app.SetError(null);
                    app.OnValidate(this);
                    CheckBorrowing(app);
                    Model.AppViewModel.Calc();
                }

                // Also reached in admin mode, where no checks run.
                IsValid = true;
            }
            catch (GTValidationException e)
            {
                IsValid = false;
                ErrorObject = e.ErrorObject;
            }
        }

        public override GTProjectGrouping GetDefaultGrouping() => GTProjectGrouping.SolidWorks;

        public override string GetDescription() => Prj.ProjectName!;
        public override bool GetHidden() => Prj.IsHidden == GTYesNo.Yes;

        public override UIElement GetInformationUi() => WaitForModel();

        public override long GetKey() => Prj.ProjectId;

        public List<GTSolidWorksLang> GetLangToShow() =>
            App.GetLangsToShow(Prj.FilterLang is null || (GTYesNo)Prj.FilterLang == GTYesNo.Inherit
                ? SysEnv.FilterLang
                : (GTYesNo)Prj.FilterLang!.Value);
        public override bool GetLocked() => Prj.IsLocked == GTYesNo.Yes;

        public override string GetName() => Prj.DisplayName!;

        public override IGTIsSortable GetNewSortableViewModel() => new GTSolidWorksProjectViewModel();

        public void LicMightChanged()
        {
            CalcLic();
        }

        public override void RefreshCustomGroups()
        {
            // The group position map is rebuilt from the database; "GroupPos" is then raised so
            // bindings read it again.
            GroupPosHolder.Clear();
            foreach (var data in SutDbContext.Db.GetAllGroupsForGrouping(Id, ProjectType))
            {
                GroupPosHolder.Add(data.CpgId, data.Pos);
            }

            OnPropertyChanged("GroupPos");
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
            // The base class runs first, then the view model is ensured and recalculated.
            base.ReValidateSelectables();
            CreateViewModel(App);
            Model.AppViewModel.Calc();
        }

        public override void SaveCustomPrj(string name, long id)
        {
            // Ids of 900000 and above are renamed in place and stored through the registry, if one
            // is registered.
            if (Id >= 900000)
            {
                Prj.ProjectName = name;
                Prj.DisplayName = name;
                Name = name;
                DisplayName = name;
                PrjName = name;
                var projectRegistry = Ioc.Default.GetService<GTProjectRegistry>();
                projectRegistry?.StoreProject(this);

                return;
            }

            // Other projects are cloned; if the clone is not a SolidWorks project, nothing is
            // saved.
            if (Prj.Clone() is not IGTSwxProject p)
            {
                return;
            }

            p.ProjectName = name;
            p.DisplayName = name;
            p.ProjectId = id;
            // For example, id 1,000,005 gives SortPos 5.
            p.SortPos = (int)(id - 1_000_000);
            var proj =
                (App.GetAutoGroup().Creator as GTSolidWorksProjectCreator)?.Builder.DoCreateOne(p);
            if (proj is null)
            {
                return;
            }

            // The new project remembers the display name of the project it was copied from.
            proj.BasePrjName = Prj.DisplayName;
        }

        private GTGenericAdminControl CreateNewAdminUi()
        {
            var p = new GTGenericAdminControl();
            var cui = new GTSolidWorksProjectAdminUi(Id);
            p.AddToContent(cui);
            // The environment settings are keyed by project id and this object's runtime type.
            cui.SetEnvPresenter(new GTPrjEnvSettingsControl(Prj.ProjectId, GetType()));
            return p;
        }

        private void DecideImage(IGTSwxProject p)
        {
            // Uses the project's image if that file exists in the projects image folder, otherwise
            // the packaged SolidWorks logo.
            Img = !(p.ProjectImage.IsEmpty()) && File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder()!, p.ProjectImage!))
                ? GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder()!, p.ProjectImage!)
                : "/GARDENOR;component/Logos/SolidWorks.svg";
        }
        private void DoCustomizations()
        {
            // Customization applies only outside admin mode, with customizations present and
            // language selection enabled.
            if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.Admin) || Customizations.Count == 0 ||
                SysEnv.StandardSystemEnvs.DisplayLangSel != GTYesNo.Yes)
            {
                return;
            }

            try
            {
                // First throws when there is no "swLang" entry or no language matches it. The
                // catch then leaves Prj.Lang and IsCustomized unchanged.
                var customContent = Customizations.First(x => x.Key == "swLang");
                var langs = Enum.GetValues(typeof(GTSolidWorksLang)).Cast<GTSolidWorksLang>();
                Prj.Lang = langs.First(x => string.Equals(x.GetStringAttribute(), customContent.Value));
                IsCustomized = true;
            }
            catch
            {
                //nothing to do
            }
        }
        private GTSolidWorksCustomizationUi? InitCustomView()
        {
            if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.Admin))
            {
                return null;
            }
            
            // Blocks the calling thread, polling every 10 ms with no timeout, until the view model
            // is assigned.
            while (Model.AppViewModel is null)
            {
                Thread.Sleep(10);
            }

            return new GTSolidWorksCustomizationUi(Model.AppViewModel);
        }

        private async Task LogFileAsync()
        {
            await Task.Run(() => GTProjectLogger.GetInstance().LogProjectToFile(Prj.ProjectId, GTProjectType.SolidWorks, Prj.ProjectName));
        }

        private GTSolidWorksInformation WaitForModel()
        {
            while (Model.AppViewModel is null) // Waiting for Model to init
            {
                Thread.Sleep(10);
            }

            // Add-in names are resolved before the information view is built, and that view is
            // kept in ProjectInfoUi.
            Model.AppViewModel.ResolveAddInNames();
            ProjectInfoUi = new GTSolidWorksInformation(Model.AppViewModel);

            return ProjectInfoUi;
        }
    }
}
