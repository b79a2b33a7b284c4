/*
 * Drafting application object that forwards each lifecycle hook to its GTDraftingProcess and each
 * path query to its definition. Every hook passes the project together with this app, so the
 * process can ask the app for the execution directory and executable while it configures and
 * starts the program.
 */
using GARDENOR.Shared.DApp.CedDrafting.UI;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DB.DTO;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.Util;
using Database.Model.Templates.System;
using AutoProjectApp.DApp;

namespace GARDENOR.Core.DApp.CedDrafting
{
	public class GTDraftingApp : GTAbstractDApp<GTDraftingApp, GTAbstractDraftingAppDefinition, GTDraftingProcess, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTAutoProjectLicenseContext>
	{
		public string WorkingDir { get; internal set; }

		public GTDraftingApp(GTAbstractDraftingAppDefinition appDefinition) : base(appDefinition)
		{
			ViewModelHandler = new GTDraftingViewModelHandler();
		}

		/// <summary>
		/// Comes from the definition's strategy, which returns the Path value read from the
		/// registry.
		/// </summary>
		public override string GetExecutionDir()
		{
			return AppDefinition.GetExecutionDir();
		}

		/// <summary>
		/// The Path folder joined with me10.exe, the same file whose existence decided whether the
		/// definition was kept.
		/// </summary>
		public override string GetExecutionFile()
		{
			return AppDefinition.GetExecFile();
		}

		public override void OnAfterStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTAutoProjectLicenseContext> prj)
		{
			Process.OnAfterDo(prj, this);
		}

		public override void OnBeforeStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTAutoProjectLicenseContext> prj)
		{
			Process.OnBeforeDo(prj, this);
		}

		public override void OnStart(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTAutoProjectLicenseContext> prj)
		{
			Process.OnDo(prj, this);
		}

		public override void OnValidate(IGTProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTAutoProjectLicenseContext> prj)
		{
			Process.OnValidate(prj, this);
		}
	}
}
