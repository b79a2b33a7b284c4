/*
 * Creates and copies AutoCAD project rows, saves them and passes the saved rows to
 * GTAutoCadProjectBuilder to get project objects. A new project is made only after the
 * license-extension dialog is confirmed. It gets the first free "New Project" name and defaults
 * taken from its group, and a change message is sent on the UI dispatcher. A copy gets a free
 * "Copy of" name, its field values and env settings are copied, and the user is asked whether
 * group settings should be copied too.
 */
using System;
using App_AutoCad.DApp.AutoCad.Enums;
using AutoProjectApp.DApp;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using Database.Model.System;
using GARDENOR.Core.DApp.AutoCad.Builder;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using MahApps.Metro.Controls.Dialogs;
using Shared.DApp.Generic;
using Shared.Const;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Core.DApp.AutoCad
{
	public class GTAutoCadProjectCreator : GTAbstractProjectCreator<GTAutoCadProjectBuilder, IGTAcadProject>
	{
		#region Constructor 

		public GTAutoCadProjectCreator() : base(new GTAutoCadProjectBuilder())
		{ }
		#endregion

		/// <summary>
		/// A tpl that isn't an IGTAcadProject is replaced by a new empty project row as template.
		/// The copy is saved before the question is asked. The answer arrives in a callback, so the
		/// returned project may not yet have UseGroups set.
		/// </summary>
		public override IGTGenericProject Copy(object tpl)
		{
			var template =
							   tpl as IGTAcadProject ??
							   new GTTblAutoCadProject().AsInterface();

			var newProject = CopyProject(template);

			if (template.UseGroups == GTYesNo.Yes)
			{
				GTMessenger.Send(new GTAskUserMessage(
									"Copy_Project_WithProjectgroups_Title", "Copy_Project_WithProjectgroups_Text",
									MessageDialogStyle.AffirmativeAndNegative,
									ret =>
									{
										if (ret != MessageDialogResult.Affirmative)
											return;

										CopyWithProjectgroup(template, newProject);

										newProject.UseGroups = true;
										GTMessenger.Send(new GTPrjUseGroupsChangedMessage(newProject.Id, GTProjectType.AutoCad));
									}, GTAskUserMessage.YesNoDialogSettings));
			}

			return newProject;
		}

		/// <summary>
		/// UseGroups is forced to No, and ProjectId isn't copied. Names get the prefix and a space,
		/// e.g. prefix "Copy of" with name "Plant" gives "Copy of Plant".
		/// </summary>
		public static IGTAcadProject CopyProject(IGTAcadProject template, string prefix)
		{
			var project = new GTTblAutoCadProject().AsInterface();

			project.ProjectName = prefix + " " + template.ProjectName;
			project.IsHidden = template.IsHidden;
			project.IsLocked = template.IsLocked;
			project.UseGroups = GTYesNo.No;
			project.ExternStartCmd = template.ExternStartCmd;
			project.ExternStartCmdArgs = template.ExternStartCmdArgs;
			project.SortPos = template.SortPos;
			project.SyncBeforeProjectStart = template.SyncBeforeProjectStart;
			project.ProjectDir = template.ProjectDir;
			project.Comment = template.Comment;
			project.AppId = template.AppId;
			project.InstallDir = template.InstallDir;
			project.DisplayName = prefix + " " + template.DisplayName;
			project.ProjectImage = template.ProjectImage;
			project.DataDir = template.DataDir;
			project.UseExternStart = template.UseExternStart;
			project.Version = template.Version;

			return project;
		}

		public override void CreateNew(GTProjectGroup group)
		{
			// The body runs only when the license dialog returns Affirmative; any other answer
			// creates nothing.
			StarterContext.CheckAdvancedExtensions("Global_Lic_Warning", "Global_Lic_Warning_Inv",
				ret =>
				{
					if (ret != MessageDialogResult.Affirmative)
						return;

					var name = "New Project";
					var c = 1;

					// Names are tried as "New Project", "New Project (1)", "New Project (2)" and
					// so on until CheckProjectName accepts one.
					while (!new GTAutoCadDatabase().CheckProjectName(name, true))
					{
						name = $"New Project ({c})";
						c++;
					}

					IGTAcadProject prj = GenerateNewProject(group, name);
					// The row returned by Save is handed to the builder, so the project object is
					// built from the saved row.
					Builder.CreateOne(SutDbContext.Db.Save(prj));

					GTDispatcherHelper.CheckBeginInvokeOnUI(()=>{GTMessenger.Send(new GTProjectChangedMessage());});
				});
		}

		#region Private methods

		/// <summary>
		/// Copy Project 
		/// </summary>
		/// <param name="template"></param>
		/// <returns></returns>
		private IGTGenericProject CopyProject(IGTAcadProject template)
		{
			// Candidate names run "Copy of Plant", "Copy (1) of Plant", "Copy (2) of Plant" and so
			// on; the accepted prefix is passed on to CopyProject.
			var projectName = "Copy of";
			var caption = projectName + " " + template.ProjectName;
			var counter = 1;

			while (!new GTAutoCadDatabase().CheckProjectName(caption, true))
			{
				projectName = $"Copy ({counter}) of";
				caption = projectName + " " + template.ProjectName;
				counter++;
			}

			var newCopy = CopyProject(template, projectName);
			var saveProject = SutDbContext.Db.Save(newCopy);
			// Env settings need the saved copy's ProjectId as target, so this must follow Save.
			new GTAutoCadDatabase().CopyProjectEnvSettings(template.ProjectId, saveProject.ProjectId);
			return Builder.CreateOne(saveProject);
		}

		/// <summary>
		/// Copy Project with member of projectgroup 
		/// </summary>
		/// <param name="template"></param>
		/// <param name="newProject"></param>
		private void CopyWithProjectgroup(IGTAcadProject template, IGTGenericProject newProject)
		{
			SutDbContext.Db.CopyProjectGroupSettings(template.ProjectId, newProject.Id, GTProjectType.AutoCad);
		}

		private static IGTAcadProject GenerateNewProject(GTProjectGroup group, string newName)
		{
			var project = new GTTblAutoCadProject().AsInterface();

			project.ProjectName = newName;
			project.IsLocked = GTYesNo.No;
			project.IsHidden = GTYesNo.No;
			project.ProjectDir = string.Empty;
			project.DisplayName = newName;
			// The app id is the group's position minus 16, cast without a range check.
			project.AppId = (GTAutoCadAppId)(group.Pos - 16);
			project.DataDir = string.Empty;
			project.Comment = string.Empty;
			project.InstallDir = string.Empty;
			project.UseGroups = GTYesNo.No;
			// LT projects start on AcadLt2022, and all others on Acad2022.
			project.Version = project.AppId == GTAutoCadAppId.AutoCadLt ? GTAutoCadVersion.AcadLt2022 : GTAutoCadVersion.Acad2022;

			return project;
		}
		#endregion
	}
}
