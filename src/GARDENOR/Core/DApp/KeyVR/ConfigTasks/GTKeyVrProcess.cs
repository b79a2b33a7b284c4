/*
 * Joins a KeyShot VR app to its project. The base process is built with the fixed pair "key_vr"
 * and "KeyShot", and Configure copies the project's integer id and license context onto this
 * process.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.KeyVR.UI;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.KeyVR.ConfigTasks
{
    public class GTKeyVrProcess : GTGenericAutoProjectProcess<GTKeyVrApp, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTAutoProjectLicenseContext>
    {
        public GTKeyVrProcess() : base("key_vr", "KeyShot")
        {
        }

        protected override void Configure(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj, GTKeyVrApp app)
        {
            Id = prj.Prj.IntProjectId;
            LicenseContext = prj.LicenseContext;
        }
    }
}
