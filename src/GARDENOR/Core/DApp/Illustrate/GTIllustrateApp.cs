/*
 * Represents one runnable Illustrate application built from its definition, with its own new
 * view-model handler. The executable location comes from the definition: the directory is the
 * install path, and the file is the bin subfolder joined with the executable name. Each lifecycle
 * hook (validate, before start, start, after start) forwards the project and this app to the
 * matching method of Process from the generic base, so the step logic lives in the process rather
 * than here.
 */
using AutoProjectApp.DApp;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.Illustrate.ConfigTasks;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.Illustrate.UI;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Illustrate
{
    public class GTIllustrateApp: GTAbstractDApp<GTIllustrateApp, GTIllustrateAppDefinition, GTIllustrateProcess, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTAutoProjectLicenseContext>
    {
        
        public GTIllustrateApp(GTIllustrateAppDefinition appDefinition) : base(appDefinition)
        {
            ViewModelHandler = new GTIllustrateViewModelHandler();
            
        }

        /// <summary>
        /// Settable only from within this assembly; nothing in this class assigns it.
        /// </summary>
        public string WorkingDir { get; internal set; }
        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }

        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }



        public override void OnAfterStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            // The hook names differ from the process names: after-start maps to OnAfterDo, and
            // start maps to OnDo.
            Process.OnAfterDo(prj, this);
        }

        public override void OnBeforeStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnBeforeDo(prj, this);
        }

        public override void OnStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnDo(prj, this);
        }

        public override void OnValidate(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTIllustrateViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnValidate(prj, this);
        }


    }


}
