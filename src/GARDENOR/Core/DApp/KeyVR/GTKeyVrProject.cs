/*
 * Holds a KeyVR project whose view model is created lazily from the app's handler. It is grouped
 * with KeyShot projects by default, and revalidation does nothing. Property-change notification is
 * added by the attribute, except for explicitly implemented properties.
 */
using GARDENOR.Shared.DApp.KeyVR.UI;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Aspects;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Util;

namespace GARDENOR.Core.DApp.KeyVR
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed class GTKeyVrProject : GTGenericProject<GTCreoProjectDto, GTKeyVrApp, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTKeyVrUiCreator, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
    {
        public GTKeyVrProject(GTKeyVrApp app, GTCreoProjectDto prj, Database.Model.Templates.System.IGTAutoProjectSystemEnvs sysEnv, AutoProjectApp.DApp.GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        public override void CreateViewModel(GTKeyVrApp app)
        {
            // The ??= operators keep an existing handler and model, so repeated calls do not
            // replace the state bound to the UI.
            Model ??= app.ViewModelHandler;

            Model.AppViewModel ??= new GTKeyVrModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping() => GTProjectGrouping.KeyShot;

        public override void ReValidateModel(bool fullValidation)
        {
        }
    }
}
