/*
 * Ties an Illustrate app to its project: the base process is built with the identifiers
 * "illustrate" and "Illustrate", and Configure copies the project's integer id and license context
 * onto the process.
 */
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;
using Shared.Util;
using GARDENOR.Shared.DApp.Illustrate.UI;
using Database.Model.Templates.System;
using AutoProjectApp.DApp;

namespace GARDENOR.Core.DApp.Illustrate.ConfigTasks
{
    public class GTIllustrateProcess : GTGenericAutoProjectProcess<GTIllustrateApp, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTAutoProjectLicenseContext>
    {
        public GTIllustrateProcess() :base("illustrate", "Illustrate")
        {
        }
       
        /// <summary>
        /// Reads only the project wrapper; the app argument is not used, so Id and LicenseContext
        /// come wholly from prj.
        /// </summary>
        protected override void Configure(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj, GTIllustrateApp app)
        {
            Id = prj.Prj.IntProjectId;
            LicenseContext = prj.LicenseContext;
        }
    }
}
