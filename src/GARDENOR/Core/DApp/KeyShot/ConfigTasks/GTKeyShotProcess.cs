/*
 * Configures the KeyShot process for a project by copying the project's integer id and license
 * context onto it. The base process class is built with the identifiers "keyshot" and "KeyShot".
 */
using AutoProjectApp.DApp;
using GARDENOR.Core.DApp.KeyShot.ConfigTasks;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.KeyShot.UI;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.KeyShot.ConfigTasks
{
    public class GTKeyShotProcess : GTGenericAutoProjectProcess<GTKeyShotApp, GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
    {
        public GTKeyShotProcess() : base("keyshot", "KeyShot")
        {
        }

        /// <summary>
        /// Overwrites Id and LicenseContext on every call, so the values from the project passed
        /// last are the ones kept.
        /// </summary>
        protected override void Configure(IGTBasicProject<Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj, GTKeyShotApp app)
        {
            Id             = prj.Prj.IntProjectId;
            LicenseContext = prj.LicenseContext;
        }
    }
}
