/*
 * Runs the schematics application for a Creo project. It takes its execution directory and
 * executable path from its definition. It builds its own view model handler when constructed. Each
 * of the four lifecycle hooks (before start, start, after start and validate) hands the project
 * and this app to the matching method on Process. The order in which those hooks are called is
 * left to the base class.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.Schematics.UI;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Schematics
{

	public class GTSchematicsApp : GTAbstractDApp<GTSchematicsApp, GTSchematicsAppDefinition, ConfigTasks.GTSchematicsProcess, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
	{

		/// <summary>
		/// Only code in the same assembly can set this, because the setter is internal.
		/// </summary>
		public string WorkingDir
		{
			get;
			internal set;
		}

		public GTSchematicsApp(GTSchematicsAppDefinition appDefinition) : base(appDefinition)
		{
			// Each app instance gets its own handler, so view state is not shared between
			// instances.
			ViewModelHandler = new GTSchematicsViewModelHandler();
		}

		public override string GetExecutionDir()
		{
			return AppDefinition.GetExecutionDir();
		}

		public override string GetExecutionFile()
		{
			// The path comes from the definition's InstallPath plus "bin" and "schematics.exe".
			return AppDefinition.GetExecFile();
		}

        /// <summary>
        /// The after-start hook maps to OnAfterDo and the before-start hook to OnBeforeDo, so the
        /// process names do not mirror the hook names.
        /// </summary>
        public override void OnAfterStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnAfterDo(prj, this);
        }

        public override void OnBeforeStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnBeforeDo(prj, this);
        }

        public override void OnStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
	        Process.OnDo(prj, this);
        }

        public override void OnValidate(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
	        Process.OnValidate(prj, this);
        }
    }
}
