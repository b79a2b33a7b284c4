/*
 * Represents an Illustrate project in the generic project framework, binding its app, view model
 * handler and UI creator types. It is placed in the Illustrate grouping by default, and the
 * PostSharp attribute adds property-change notification.
 */
using PostSharp.Patterns.Model;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Illustrate.UI;
using Shared.Enums;
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic.App;

namespace GARDENOR.Core.DApp.Illustrate
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]

    public sealed class GTIllustrateProject
        : GTGenericProject<GTCreoProjectDto, GTIllustrateApp,

            IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTIllustrateUiCreator, GTAutoProjectLicenseContext>


    {
        public GTIllustrateProject(GTIllustrateApp app, GTCreoProjectDto prj, IGTAutoProjectSystemEnvs sysEnv, GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        public override void CreateViewModel(GTIllustrateApp app)
        {
            // Both assignments keep any existing instance, so repeated calls do not replace a view
            // model already bound to the UI.
            Model ??= new GTIllustrateViewModelHandler();
            Model.AppViewModel ??= new GTIllustrateViewModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping()
        {
            return GTProjectGrouping.Illustrate;
        }

        public override void ReValidateModel(bool fullValidation)
        {
        }
    }
}
