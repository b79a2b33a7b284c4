using AutoProjectApp.DApp;
using GARDENOR.Core.DApp.KeyShot.ConfigTasks;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.KeyShot.UI;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Setup;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Bracket.SectionFilter;
using Shared.DApp.Generic.Generic.Interface;
using Shared.DApp.Generic.License;
using Shared.DApp.Generic.Project;
using Shared.DApp.Generic.Project.Interface;
using Shared.DApp.Generic.SchemaControl.Bracket;
using Shared.DApp.Generic.SchemaControl.Schema;
using Shared.DApp.Generic.ViewModel;
using Shared.Util;
using GARDENOR.Shared.DB.Settings.User;
using GARDENOR.Shared.KeyShot;
using Shared.KeyShotInterop;

namespace GARDENOR.Core.DApp.KeyShot.ConfigTasks
{
    public class GTKeyShotProcess : GTGenericAutoProjectProcess<GTKeyShotApp, GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
    {
        /// <summary>
        /// The two strings are passed unchanged to the base process.
        /// </summary>
        public GTKeyShotProcess() : base("keyshot", "KeyShot")
        {
        }

        /// <summary>
        /// Copies the project id and its license context onto the process before it runs.
        /// </summary>
        protected override void Configure(IGTBasicProject<Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj, GTKeyShotApp app)
        {
            Id             = prj.Prj.IntProjectId;
            LicenseContext = prj.LicenseContext;
        }
    }
}
