/*
 * Represents one AutoCAD-family project in the generic project framework, tied to its app, system
 * environment and license context. The constructor picks the project image once. ConfigArea builds
 * a new admin UI on every read. CreateViewModel takes the view model from the app's handler and
 * recalculates it on each call, and the default grouping follows the app definition's app id.
 */
using System.IO;
using System.Windows;
using App_AutoCad.DApp.AutoCad.Enums;
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Configurator.UI;
using GARDENOR.Shared.DApp.AutoCad.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.UI.Admin;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.AutoCad;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTAutoCadProject :
    GTGenericProject<IGTAcadProject, GTAutoCadApp, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoCadUiCreator,
        GTAutoProjectLicenseContext>
{
    public GTAutoCadProject(GTAutoCadApp app, IGTAcadProject prj, IGTAcadSystemEnvs sysEnv, GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
    {
        DecideImage(app, prj);
    }

    public override UIElement ConfigArea => CreateNewAdminUi();

    public override GTProjectType ProjectType => GTProjectType.AutoCad;

    public override void CreateViewModel(GTAutoCadApp app)
    {
        // Both assignments keep an existing handler and model, so repeated calls only rerun Calc.
        Model ??= app.ViewModelHandler;
        Model.AppViewModel ??= new GTAutoCadModel(this);
        Model.AppViewModel.Calc();
    }

    public override GTProjectGrouping GetDefaultGrouping()
    {
        // An app id outside the four listed values throws ArgumentOutOfRangeException, with the
        // id's name passed as the parameter name.
        return App.AppDefinition.AppId switch
        {
            GTAutoCadAppId.AutoCad => GTProjectGrouping.AutoCad,
            GTAutoCadAppId.Architecture => GTProjectGrouping.AutoCadArchitecture,
            GTAutoCadAppId.Mechanical => GTProjectGrouping.AutoCadMechanical,
            GTAutoCadAppId.AutoCadLt => GTProjectGrouping.AutoCadLt,
            var _ => throw new ArgumentOutOfRangeException(App.AppDefinition.AppId.ToString())
        };
    }

    public override IGTIsSortable GetNewSortableViewModel()
    {
        return new GTAutoCadProjectViewModel();
    }

    public override void ReValidateModel(bool fullValidation)
    {
        // Do nothing
    }

    /// <summary>
    /// The project-specific admin control sits inside the generic frame. Its environment presenter
    /// is keyed by the project id and this runtime type.
    /// </summary>
    private GTGenericAdminControl CreateNewAdminUi()
    {
        var control = new GTGenericAdminControl();
        var cadCtrl = new GTAutoCadProjectAdminUi(Id);
        control.AddToContent(cadCtrl);
        cadCtrl.SetEnvPresenter(new GTPrjEnvSettingsControl(Prj.ProjectId, GetType()));
        return control;
    }

    private void DecideImage(GTAutoCadApp app, IGTAcadProject p)
    {
        // A non-empty ProjectImage is used only if that file exists in the projects image folder.
        // Otherwise the image is a pack URI to a bundled logo named after the app id's application
        // type attribute.
        Img = !p.ProjectImage.IsEmpty() &&
              File.Exists(
                  GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.ProjectImage))
            ? GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.ProjectImage)!
            : $"/GARDENOR;component/Logos/AutoCad_{GTEnumHelperUtil.GetApplicationTypeAttribute(app.AppDefinition.AppId)}.svg";
    }
}
