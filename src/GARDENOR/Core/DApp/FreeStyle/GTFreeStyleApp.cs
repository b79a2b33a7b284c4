/*
 * Wraps a free-style app definition as a runnable app. Each lifecycle hook (validate, before
 * start, start and after start) forwards to the matching method on its GTFreeStyleProcess and
 * passes itself as the app. The execution file and directory come from the definition.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.FreeStyle.ConfigTasks;
using GARDENOR.Shared.DApp.FreeStyle.UI;
using GARDENOR.Shared.DApp.Generic.App;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Extensions;

namespace GARDENOR.Core.DApp.FreeStyle
{
	public class GTFreeStyleApp : GTAbstractDApp<GTFreeStyleApp, GTFreeStyleAppDefinition, GTFreeStyleProcess, GTFreeStyleProjectDto, IGTFreestyleSystemEnvs,
			GTFreeStyleViewModelHandler, AutoProjectApp.DApp.GTFreeStyleLicenseContext>
	{
		public GTFreeStyleApp(GTFreeStyleAppDefinition appDefinition) : base(appDefinition)
		{
			ViewModelHandler = new GTFreeStyleViewModelHandler();
		}

		public override string GetExecutionDir()
		{
			var tmp = AppDefinition.GetExecutionDir();
			// An empty definition directory makes the app run from this process's current
			// directory, so the process's OnBeforeDo and OnDo get that directory instead.
			if (tmp.IsEmpty())
				return System.Environment.CurrentDirectory;

			return tmp;
		}

		public override string GetExecutionFile()
		{
			return AppDefinition.GetExecFile();
		}

		public override void OnAfterStart(
				IGTProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler,
						GTFreeStyleLicenseContext> prj)
		{
			// The process receives this app, so it reads the execution file and directory through
			// the overrides above.
			Process.OnAfterDo(prj, this);
		}

		public override void OnBeforeStart(
				IGTProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler,
						GTFreeStyleLicenseContext> prj)
		{
			Process.OnBeforeDo(prj, this);
		}

		public override void OnStart(
				IGTProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler,
						GTFreeStyleLicenseContext> prj)
		{
			Process.OnDo(prj, this);
		}

		public override void OnValidate(
				IGTProject<GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler,
						GTFreeStyleLicenseContext> prj)
		{
			Process.OnValidate(prj, this);
		}
	}
}
