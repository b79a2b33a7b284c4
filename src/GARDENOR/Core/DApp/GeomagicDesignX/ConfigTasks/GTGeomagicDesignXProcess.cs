/*
 * Connects the Geomagic Design X app to the generic auto-project process by passing two
 * identifiers to the base. Configure then takes the project id and the license context from the
 * project.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;

using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.GeomagicDesignX.UI;
using NLog;
using Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.Enums;
using Shared.Util;
using IGTStorage = Database.Model.Templates.System.IGTStorage;

namespace GARDENOR.Core.DApp.GeomagicDesignX.ConfigTasks
{
    public class GTGeomagicDesignXProcess :
        GTGenericAutoProjectProcess<GTGeomagicDesignXApp, GTCreoProjectDto,

            IGTAutoProjectSystemEnvs,
            GTGeomagicDesignXViewModelHandler, GTAutoProjectLicenseContext>

    {
        public GTGeomagicDesignXProcess() : base("geomagic_design_x", "GeomagicDesignX")
        {
        }

        protected override void Configure(
            IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj,
            GTGeomagicDesignXApp app)
        {
            // Only the project supplies state here; the app argument is not read.
            Id = prj.Prj.IntProjectId;
            LicenseContext = prj.LicenseContext;
        }
    }
}
