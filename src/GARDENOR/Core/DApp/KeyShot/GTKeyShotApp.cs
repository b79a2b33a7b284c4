/*
 * Wraps a KeyShot application definition as a runnable app whose lifecycle hooks hand control to
 * its GTKeyShotProcess. Execution directory and file come straight from the definition. Validate,
 * before-start, start and after-start each forward the project and this app instance to the
 * matching process method. The caller of the hooks decides the order in which those stages run.
 */
using GARDENOR.Core.DApp.KeyShot.ConfigTasks;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.KeyShot.UI;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Util;

namespace GARDENOR.Core.DApp.KeyShot
{
    public class GTKeyShotApp : GTAbstractDApp<GTKeyShotApp, GTGenericKeyShotAppDefinition, GTKeyShotProcess, GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
    {
        /// <summary>
        /// Only code in the same assembly can set this, and nothing in this class assigns it.
        /// </summary>
        public string WorkingDir { get; internal set; }

        public GTKeyShotApp(GTGenericKeyShotAppDefinition appDefinition) : base(appDefinition)
        {
            // Each app instance gets its own view-model handler.
            ViewModelHandler = new GTKeyShotViewModelHandler();
        }

        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }

        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }

        public override void OnAfterStart(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
        {
            // Passing this app lets the process read its definition and handler during the after
            // stage.
            Process.OnAfterDo(prj, this);
        }

        public override void OnBeforeStart(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
        {
            Process.OnBeforeDo(prj, this);
        }

        public override void OnStart(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
        {
            Process.OnDo(prj, this);
        }

        public override void OnValidate(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTKeyShotViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
        {
            Process.OnValidate(prj, this);
        }
    }
}
