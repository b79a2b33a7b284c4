/*
 * Holds a KeyShot project that pairs a GTKeyShotApp with its DTO, system environments and license
 * context, and groups it under KeyShot. The view model is built lazily: the project adopts the
 * app's view-model handler and gives that handler a GTKeyShotModel for this project once.
 * GTKeyShotUiCreator passes the model to the generic UI creator typed for the customization and
 * information controls.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.KeyShot.UI;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using Shared.Enums;

namespace GARDENOR.Core.DApp.KeyShot
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTKeyShotProject : GTGenericProject<GTCreoProjectDto, GTKeyShotApp, IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, GTKeyShotUiCreator, GTAutoProjectLicenseContext>
    {
        public GTKeyShotProject(GTKeyShotApp app, GTCreoProjectDto prj, IGTAutoProjectSystemEnvs sysEnv, GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        public override void CreateViewModel(GTKeyShotApp app)
        {
            // Both ??= assignments keep any existing handler and model, so repeated calls do not
            // replace them.
            Model ??= app.ViewModelHandler;
            GTKeyShotViewModelHandler handler = Model;
            handler.AppViewModel ??= new GTKeyShotModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping()
        {
            return GTProjectGrouping.KeyShot;
        }

        /// <summary>
        /// Does nothing, whatever the value of fullValidation.
        /// </summary>
        public override void ReValidateModel(bool fullValidation)
        {
        }
    }
}

namespace GARDENOR.Shared.DApp.KeyShot.UI
{
    public class GTKeyShotUiCreator : GTGenericAppUiCreator<GTKeyShotCustomizationUI, GTKeyShotInformation, GTKeyShotModel>
    {
        public GTKeyShotUiCreator(GTKeyShotModel model) : base(model)
        {
        }
    }
}
