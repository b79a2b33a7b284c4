/*
 * Builds at most one Creo View auto project, from the highest registered definition for Creo View.
 * When one is found, it shows a progress dialog, creates a system environment with standard
 * values, and wraps a new app and project data in a GTCreoViewProject. Any exception is logged and
 * the list is returned as it stands. DoCreateOne returns null for every input.
 */
using Database.Model.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;
using NLog;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Messages.Impl;
using System;
using System.Collections.Generic;
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.CreoView;
using Shared;
using Shared.DApp.Generic.Interfaces;

namespace GARDENOR.Core.DApp.CreoView.Builder
{
	[GTProjectBuilder]
	internal class GTCreoViewProjectBuilder : GTAutoProjectBuilder<GTAutoProjectLicenseContext, GTCreoProjectDto>
	{
		private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

		public GTCreoViewProjectBuilder()
			: base(new GTAutoProjectLicenseContext())
		{
		}

		protected override List<IGTGenericProject> DoCreateAutoProject()
		{
			var list = new List<IGTGenericProject>();

			try
			{
				// as yields null when the result is not a GTCreoViewAppDefinition, and in that
				// case no project is added.
				var regDef = GTAppDefinitionRegistry.GetRegistry().GetHighestByNameAndRelease(typeof(GTCreoViewAppDefinition), "Creo View") as GTCreoViewAppDefinition;

				if (regDef != null)
				{
					GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, "Creo View"));

					IGTAutoProjectSystemEnvs sysEnv = new GTAutoProjectSysEnv();

					sysEnv.StandardSystemEnvs = new GTTblSystemEnv().AsInterface();

					var creoProject = new GTCreoViewProject(new GTCreoViewApp(regDef), NewAutoProjectDto(regDef), sysEnv, new GTAutoProjectLicenseContext());

					list.Add(creoProject);
				}
			}
			catch (Exception e)
			{
				// Only the message goes to the error log. The full exception goes to the debug
				// log.
				Logger.Error(e.Message);
				Logger.Debug(e);
			}

			return list;
		}

		public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
		{
			return null;
		}
	}
}
