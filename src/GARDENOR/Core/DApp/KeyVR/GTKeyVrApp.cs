/*
 * Runs a KeyShot VR definition as a project app. The execution directory and file come from the
 * definition's BinFolder and BinName. Each lifecycle hook hands the project and this app to the
 * matching Process method: OnBeforeStart to OnBeforeDo, OnStart to OnDo, OnAfterStart to
 * OnAfterDo, and OnValidate to OnValidate. The sequence in which the hooks run is set by the base
 * class.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.KeyVR.ConfigTasks;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.KeyVR.UI;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.KeyVR
{
    public class GTKeyVrApp : GTAbstractDApp<GTKeyVrApp, GTGenericKeyVrAppDefinition, GTKeyVrProcess, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTAutoProjectLicenseContext>
    {
        public string WorkingDir { get; internal set; }

        public GTKeyVrApp(GTGenericKeyVrAppDefinition appDefinition) : base(appDefinition)
        {
            // Each app gets its own handler here, so projects built on separate app instances do
            // not share a view model.
            ViewModelHandler = new GTKeyVrViewModelHandler();
        }

        /// <summary>
        /// The definition answers with BinFolder, which is also what it reports as its install
        /// directory.
        /// </summary>
        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }

        /// <summary>
        /// Returns the definition's BinName, taken as it is with no directory joined on.
        /// </summary>
        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }

        /// <summary>
        /// The app passes itself, so the process can read this app's state such as WorkingDir.
        /// </summary>
        public override void OnAfterStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnAfterDo(prj, this);
        }

        public override void OnBeforeStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnBeforeDo(prj, this);
        }

        public override void OnStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnDo(prj, this);
        }

        public override void OnValidate(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTKeyVrViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnValidate(prj, this);
        }
    }
}
