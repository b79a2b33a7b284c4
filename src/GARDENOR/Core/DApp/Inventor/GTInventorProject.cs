/*
 * Wraps an Inventor project record together with its app, system environment and license context,
 * and exposes it as a selectable project with a view model, admin UI, customization UI and
 * validation state. The constructor records the original language, picks an image and attaches the
 * app's view model handler. Outside admin mode it then applies the language customization,
 * validates and logs the project to a file on a background task. Several UI getters block the
 * calling thread, polling until Model.AppViewModel exists. Validation results are kept in IsValid
 * and ErrorObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using App_Inventor.DApp.Inventor.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Configurator.UI;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.UI.Admin;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DApp.Inventor.UI;
using Shared.Extensions;
using GARDENOR.Shared.Logging;
using PostSharp.Patterns.Model;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using Shared.Enums.SUT;
using GARDENOR.Shared.Util;
using GARDENOR.ViewModel;
using Shared.DB.Model;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Extensions;
using Shared.DB.DTO;
using Shared.Util;
using Shared.DApp;
using Shared.AppStatus;

namespace GARDENOR.Core.DApp.Inventor;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed class GTInventorProject : GTAbstractProject<GTInventorApp, IGTInvProject, IGTInvSystemEnvs, GTInventorViewModelHandler, GTInventorLicenseContext>
{
    public GTInventorProject(GTInventorApp app, IGTInvProject prj, IGTInvSystemEnvs sysEnv, GTInventorLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
    {
        // Captured before DoCustomizations can overwrite Prj.Lang, so the view model receives the
        // language the record had when loaded.
        _origLang = prj.Lang.GetStringAttribute();
        DecideImage(prj);
        // Runs before the admin check, so Model is set up even in admin mode.
        CreateViewModel(app);
        // In admin mode, customization, validation and file logging are all skipped.
        if (AppContext.AppStatus.Contains(GTAppStates.Admin)) return;
        DoCustomizations();
        DoStarterValidations(app, prj);
        DoValidate(app);
        // The task is discarded, so the constructor does not wait for logging and does not observe
        // its exceptions.
        _ = LogFileAsync();
    }

    private readonly string _origLang;

    private UIElement _cui;
    private string _displayName;

    private string _borrowEndDate;
    private GTInventorInformation _projectInfoUi;
    private string _release;

    public override string BorrowEndDate
    {
        get => _borrowEndDate;
        set => _borrowEndDate = value;
    }

    /// <summary>
    /// Each read builds a new admin control.
    /// </summary>
    public override UIElement ConfigArea => CreateNewAdminUi();

    public override UIElement CustomizationUi
    {
        // Created lazily on first read; in admin mode InitCustomView returns null, so every later
        // read tries again.
        get => _cui ??= InitCustomView();
        set => _cui = value;
    }

    public override string DisplayName
    {
        // Falls back to the record's display name until a value is assigned.
        get => _displayName ?? Prj.DisplayName;
        set => _displayName = value;
    }


    public string InvAppOptionsDestination
    {
        get => App.InvAppOptionsDest;
        // Each target is updated only when non-null, while the getter reads App without a check.
        set
        {
            if (App != null)
                App.InvAppOptionsDest = value;
            if (Model.AppViewModel != null)
                Model.AppViewModel.InvAppOptions = value;
        }
    }

    public string InvCustomDestination
    {
        get => App.InvCustomDest;
        set
        {
            if (App != null)
                App.InvCustomDest = value;
            if (Model.AppViewModel != null)
                Model.AppViewModel.InvCustomization = value;
        }
    }

    public bool IsCustomized { get; set; }

    public GTInventorInformation ProjectInfoUi
    {
        get => _projectInfoUi;
        private set => _projectInfoUi = value;
    }

    public override GTProjectType ProjectType => GTProjectType.Inventor;

    public override string Release
    {
        get => _release;
        set => _release = value;
    }

    public override void CreateViewModel(GTInventorApp app)
    {
        // Both assignments use ??=, so existing handlers and view models are kept and repeated
        // calls from DoStarterValidations or ReValidateSelectables create nothing new.
        Model ??= app.ViewModelHandler;
        Model.AppViewModel ??= new GTInventorInfoViewModel(this, _origLang);
    }

    public void DoStarterValidations(GTInventorApp app, IGTInvProject prj)
    {
        CreateViewModel(app);
    }

    public void DoValidate(GTInventorApp app)
    {
        try
        {
            // Previous errors are cleared before the app validates; a GTValidationException marks
            // the project invalid and keeps its error object, while other exceptions propagate. In
            // admin mode only IsValid is set to true.
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                ErrorObject = null;
                HasErrors = false;
                app.SetError(null);
                app.OnValidate(this);
                Model.AppViewModel.Calc();
            }
            
            IsValid = true;
        }
        catch (GTValidationException e)
        {
            IsValid = false;
            ErrorObject = e.ErrorObject;
        }
    }

    public override GTProjectGrouping GetDefaultGrouping()
    {
        return GTProjectGrouping.Inventor;
    }

    public override string GetDescription()
    {
        return Prj.ProjectName;
    }

    public override bool GetHidden()
    {
        return Prj.IsHidden == GTYesNo.Yes;
    }

    public override UIElement GetInformationUi()
    {
        return WaitForModel();
    }

    public override long GetKey()
    {
        return Prj.ProjectId;
    }

    public List<GTInventorLang> GetLangToShow()
    {
        // A null FilterLang or a value of 2 defers to the system environment setting; any other
        // value is cast directly, for example 1 becomes (GTYesNo)1.
        var List = App.GetLangsToShow(Prj.FilterLang == null || Prj.FilterLang.Value == 2 ? SysEnv.FilterLang : (GTYesNo)Prj.FilterLang.Value);
        return List;
    }

    public override bool GetLocked()
    {
        return Prj.IsLocked == GTYesNo.Yes;
    }

    public override string GetName()
    {
        return Prj.DisplayName;
    }

    public override IGTIsSortable GetNewSortableViewModel()
    {
        return new GTInventorProjectViewModel();
    }


    public override void RefreshCustomGroups()
    {
        // The position map is rebuilt from the database on every call, and then GroupPos listeners
        // are notified.
        GroupPosHolder.Clear();
        var ga = SutDbContext.Db.GetAllGroupsForGrouping(Id, ProjectType);
        foreach (var gAssoc in ga) GroupPosHolder.Add(gAssoc.CpgId, gAssoc.Pos);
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
        // The base refresh runs first, then the view model is ensured before Calc is called on it.
        base.ReValidateSelectables();
        CreateViewModel(App);
        Model.AppViewModel.Calc();
    }

    public override void SaveCustomPrj(string name, long id)
    {
        // Ids of 900000 and above are renamed in place and stored through the registry when one is
        // registered; lower ids are cloned into a new project instead.
        if (Id >= 900000)
        {
            Prj.ProjectName = name;
            Prj.DisplayName = name;
            Name = name;
            DisplayName = name;
            PrjName = name;
            var registry = Ioc.Default.GetService<GTProjectRegistry>();
            registry?.StoreProject(this);
        }
        else
        {
            if (Prj.Clone() is not IGTInvProject prj)
                return;
            prj.ProjectName = name;
            prj.DisplayName = name;
            prj.ProjectId = id;
            // The sort position is offset from the new id, for example id 1000005 gives SortPos 5.
            prj.SortPos = (int)(id - 1000000);
            // Nothing is created when the auto group's creator is not a GTInventorProjectCreator.
            var newPrj = (App.GetAutoGroup().Creator as GTInventorProjectCreator)?.Builder.DoCreateOne(prj);
            if (newPrj is null)
                return;
            newPrj.BasePrjName = Prj.DisplayName;
        }
    }

    private GTGenericAdminControl CreateNewAdminUi()
    {
        var aco = new GTGenericAdminControl();
        var ui = new GTInventorProjectAdminUi(Id);
        aco.AddToContent(ui);
        ui.SetEnvPresenter(new GTPrjEnvSettingsControl(Prj.ProjectId, GetType()));
        return aco;
    }

    private void DecideImage(IGTInvProject p)
    {
        // The stored image is used only when its name is non-empty and the file exists in the
        // projects image folder; otherwise the built-in Inventor logo resource is used.
        Img = p.ProjectImage.IsEmpty() == false &&
              File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.ProjectImage))
            ? GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.ProjectImage)
            : "/GARDENOR;component/Logos/Inventor.svg";
    }

    private void DoCustomizations()
    {

            // Applies only outside admin mode, when customizations exist and display language
            // selection is enabled.
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin) &&
                Customizations.Count != 0 &&
                SysEnv.StandardSystemEnvs.DisplayLangSel == GTYesNo.Yes)
                try
                {
                    // First throws when no "invLang" entry exists or no enum value's string
                    // attribute matches it; the empty catch then leaves Prj.Lang and IsCustomized
                    // unchanged.
                    var customContent = Customizations.First(x => x.Key == "invLang");

                    var langs = ((GTInventorLang[])Enum.GetValues(typeof(GTInventorLang))).Cast<GTInventorLang>();
                    //using reflection so that we have to specify this in customizations only
                    Prj.Lang = langs.First(x => string.Equals(x.GetStringAttribute(), customContent.Value));
                    IsCustomized = true;
                }
                catch
                {
                }
        }

    private GTInventorCustomizationUi InitCustomView()
    {
        // Outside admin mode, this blocks the calling thread, polling every 10 ms until the view
        // model exists.
        if (!AppContext.AppStatus.Contains(GTAppStates.Admin))
        {
            while (Model.AppViewModel == null) Thread.Sleep(10);
            return new GTInventorCustomizationUi(Model.AppViewModel);
        }

        return null;
    }

    private async Task LogFileAsync()
    {
        // The logger runs on a thread-pool thread.
        await Task.Run(()=>GTProjectLogger.GetInstance().LogProjectToFile(Prj.ProjectId, GTProjectType.Inventor,  Prj.ProjectName));
    }

    private GTInventorInformation WaitForModel()
    {
        while (Model.AppViewModel == null) Thread.Sleep(10);
        // Add-ins are resolved before the information UI is built; each call creates a new UI and
        // replaces ProjectInfoUi.
        Model.AppViewModel.ResolveAddIns();
        ProjectInfoUi = new GTInventorInformation(Model.AppViewModel);
        return ProjectInfoUi;
    }

   
}
