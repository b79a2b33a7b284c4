/*
 * Wraps a Geomagic Design X definition as a runnable app. Location queries are answered by the
 * definition, and each lifecycle hook passes the project and this app to the matching step of
 * Process. The before-start, start, after-start and validation logic therefore lives in
 * GTGeomagicDesignXProcess, not here.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.GeomagicDesignX.ConfigTasks;
using Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.GeomagicDesignX.UI;

namespace GARDENOR.Core.DApp.GeomagicDesignX
{
    public class GTGeomagicDesignXApp : GTAbstractDApp
        <GTGeomagicDesignXApp, GTGeomagicDesignXAppDefinition,

            GTGeomagicDesignXProcess,
            GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTGeomagicDesignXViewModelHandler, GTAutoProjectLicenseContext>
    {
        /// <summary>
        /// Can only be set from within this assembly; nothing shown here assigns it.
        /// </summary>
        public string WorkingDir { get; internal set; }

        public GTGeomagicDesignXApp(GTGeomagicDesignXAppDefinition appDefinition) : base(appDefinition)
        {
            // Each app gets its own handler at construction, so the handler exists before any
            // lifecycle hook runs.
            ViewModelHandler = new GTGeomagicDesignXViewModelHandler();
        }

        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }

        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }

        /// <summary>
        /// Hooks map by name: OnBeforeStart goes to OnBeforeDo, OnStart to OnDo, OnAfterStart to
        /// OnAfterDo and OnValidate to OnValidate.
        /// </summary>
        public override void OnAfterStart(
            IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTGeomagicDesignXViewModelHandler,
                GTAutoProjectLicenseContext> prj)
        {
            Process.OnAfterDo(prj, this);
        }

        public override void OnBeforeStart(
            IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTGeomagicDesignXViewModelHandler,
                GTAutoProjectLicenseContext> prj)
        {
            Process.OnBeforeDo(prj, this);
        }

        public override void OnStart(
            IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTGeomagicDesignXViewModelHandler,
                GTAutoProjectLicenseContext> prj)
        {
            Process.OnDo(prj, this);
        }

        public override void OnValidate(
            IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTGeomagicDesignXViewModelHandler,
                GTAutoProjectLicenseContext> prj)
        {
            Process.OnValidate(prj, this);
        }
    }
}
