/*
 * Builds the schematics process on the generic auto-project process and passes it the two labels
 * "schematics" and "Schematics". Configure copies the project's numeric id and license context
 * from the project onto the process.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Schematics.UI;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Schematics.ConfigTasks
{
    public class GTSchematicsProcess : GTGenericAutoProjectProcess<GTSchematicsApp, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, GTAutoProjectLicenseContext>
    {
        public GTSchematicsProcess() : base("schematics", "Schematics")
        {
        }
        protected override void Configure(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTAutoProjectLicenseContext> prj, GTSchematicsApp app)
        {
            // IntProjectId reads the DTO's ProjectId, so Id equals the project's id.
            Id = prj.Prj.IntProjectId;
            LicenseContext = prj.LicenseContext;
        }
    }
}
