/*
 * Wraps one AutoCAD-family installation as a launchable app. Each lifecycle hook forwards the
 * project and this app to the process task, which does the work, and the execution paths come from
 * the app definition.
 */
using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;
using GARDENOR.Core.DApp.AutoCad.ConfigTasks;
using GARDENOR.Shared.DApp.AutoCad.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.Logging;
using Database.Model.Templates.System;
using AutoProjectApp.DApp;

using Shared.DApp;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.AutoCad
{
    [UsedImplicitly]
    public class GTAutoCadApp : GTAbstractDApp<GTAutoCadApp, GTGenericAutoCadAppDefinition, GTAutoCadProcess, IGTAcadProject, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoProjectLicenseContext>
    {
        /// <summary>
        /// The process task sets this during validation and reads it again when it writes the start
        /// batch file.
        /// </summary>
        public string WorkingDir { get; internal set; }

        public GTAutoCadApp(GTGenericAutoCadAppDefinition appDefinition)
            : base(appDefinition)
        {
            this.ViewModelHandler = new GTAutoCadViewModelHandler();
        }

        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }

        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }

		public override void OnAfterStart(IGTProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoProjectLicenseContext> prj)
		{
			Process.OnAfterDo(prj, this);
		}

		public override void OnBeforeStart(IGTProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnBeforeDo(prj, this);
        }

		public override void OnStart(IGTProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoProjectLicenseContext> prj)
        {
            Process.OnDo(prj, this);
        }

		/// <summary>
		/// A validation error is not rethrown. Its error object is stored on both the app and the
		/// project, and an ERROR line is added to the project log, so callers must check
		/// ErrorObject rather than catch.
		/// </summary>
		public override void OnValidate(IGTProject<IGTAcadProject, IGTAcadSystemEnvs, GTAutoCadViewModelHandler, GTAutoProjectLicenseContext> prj)
		{
			try
			{
				Process.OnValidate(prj, this);
			}
            catch (GTValidationException ve)
            {
                ErrorObject = ve.ErrorObject;
                prj.ErrorObject = ve.ErrorObject;
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.AutoCad, $"ERROR: {ve.ErrorObject.Error}");
            }
        }
    }
}
