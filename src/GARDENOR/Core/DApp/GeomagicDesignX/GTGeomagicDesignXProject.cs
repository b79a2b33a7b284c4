/*
 * Project type for one Geomagic Design X installation: the generic base pairs the app, a Creo
 * project DTO, system envs and a license context, and the project groups under DesignX by default.
 */
using PostSharp.Patterns.Model;
using GARDENOR.Shared.DApp.GeomagicDesignX.UI;
using GARDENOR.Shared.DApp.Project;
using Shared.DApp.Generic.Interfaces;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo.UI;

namespace GARDENOR.Core.DApp.GeomagicDesignX
{
    /// <summary>
    /// ### GARDENOR Geomagic Design X Project --------------------------------------------------------------------------------- GARDENOR 
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTGeomagicDesignXProject : GTGenericProject<
        GARDENOR.Shared.DB.DTO.GTCreoProjectDto,
        GTGeomagicDesignXApp,
        IGTAutoProjectSystemEnvs,
        GTGeomagicDesignXViewModelHandler,
        GTGeomagicDesignXUiCreator,
        AutoProjectApp.DApp.GTAutoProjectLicenseContext>
    {
        public GTGeomagicDesignXProject(GTGeomagicDesignXApp app, GARDENOR.Shared.DB.DTO.GTCreoProjectDto prj, IGTAutoProjectSystemEnvs sysEnv, AutoProjectApp.DApp.GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        /// <summary>
        /// Takes the app's view-model handler when the project has none yet, and builds the view
        /// model only if the handler lacks one, so repeated calls keep the first view model built.
        /// </summary>
        public override void CreateViewModel(GTGeomagicDesignXApp app)
        {
            Model ??= app.ViewModelHandler;
            if (Model.AppViewModel == null)
            {
                Model.AppViewModel = new GTGeomagicDesignXViewModel(this, app);
            }
        }

        public override global::Shared.Enums.GTProjectGrouping GetDefaultGrouping()
        {
            return global::Shared.Enums.GTProjectGrouping.DesignX;
        }

        public override void ReValidateModel(bool fullValidation)
        {
        }

    }
}
