/*
 * Creates and copies Inventor projects. Copy duplicates a template under a free "Copy of" name,
 * saves it, copies its environment settings and library entries, and asks the user whether group
 * settings should be copied too if the template uses groups. CreateNew continues only when the
 * advanced-extension license prompt is affirmed. It then picks a free "New Project" name, saves a
 * default project, builds it and sends a change message through the UI dispatcher helper.
 */
using System;
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Logging;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using MahApps.Metro.Controls.Dialogs;
using Shared.Util;

namespace GARDENOR.Core.DApp.Inventor
{
	public class GTInventorProjectCreator : GTAbstractProjectCreator<GTInventorProjectBuilder, IGTInvProject>
	{
		public GTInventorProjectCreator()
			: base(new GTInventorProjectBuilder())
		{
		}

		public override IGTGenericProject Copy(object tpl)
		{
			// A template that is null or not an Inventor project is replaced by a fresh, unfilled
			// table row.
			var template = tpl as IGTInvProject ?? new global::Shared.DB.Model.GTTblInventorProject().AsInterface();
			var newProject = CopyProject(template);

			// The group settings are copied only in the dialog callback after an affirmative
			// answer; until then the copy keeps UseGroups No from CopyProject.
			if (template.UseGroups == GTYesNo.Yes)
				GTMessenger.Send(new GTAskUserMessage(
						"Copy_Project_WithProjectgroups_Title",
						"Copy_Project_WithProjectgroups_Text",
						MessageDialogStyle.AffirmativeAndNegative,
						ret =>
						{
							if (ret != MessageDialogResult.Affirmative) return;

							CopyWithProjectgroup(template, newProject);
							newProject.UseGroups = true;

							GTMessenger.Send(new GTPrjUseGroupsChangedMessage(newProject.Id, GTProjectType.Inventor));
						},
						GTAskUserMessage.YesNoDialogSettings));

			return newProject;
		}

		/// <summary>
		/// Copies the listed fields and prefixes the project and display names with the prefix and
		/// a space; UseGroups is always No and fields not listed, such as the ids, are not copied.
		/// </summary>
		public static IGTInvProject CopyProject(IGTInvProject template, string prefix)
		{
			var newProject = new global::Shared.DB.Model.GTTblInventorProject().AsInterface();

			newProject.ProjectName = prefix + " " + template.ProjectName;
			newProject.IsHidden = template.IsHidden;
			newProject.IsLocked = template.IsLocked;
			newProject.Version = template.Version;
			newProject.ProjectImage = template.ProjectImage;
			newProject.DisplayName = prefix + " " + template.DisplayName;
			newProject.Comment = template.Comment;
			newProject.SortPos = template.SortPos;
			newProject.ProjectDir = template.ProjectDir;
			newProject.InstallDir = template.InstallDir;
			newProject.UseGroups = GTYesNo.No;
			newProject.DataDir = template.DataDir;
			newProject.ExternStartCmd = template.ExternStartCmd;
			newProject.ExternStartCmdArgs = template.ExternStartCmdArgs;
			newProject.FilterLang = template.FilterLang;
			newProject.Lang = template.Lang;
			newProject.SyncBeforeProjectStart = template.SyncBeforeProjectStart;
			newProject.UseExternStart = template.UseExternStart;
			newProject.UseReadOnlyMode = template.UseReadOnlyMode;
			return newProject;
		}

		public override void CreateNew(GTProjectGroup group)
		{
			GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions(
			"Global_Lic_Warning", "Global_Lic_Warning_Inv", ret =>
			{
				if (ret != MessageDialogResult.Affirmative)
					return;

				var newProjectName = "New Project";
				var count = 1;

				// The loop runs while the check returns false, so if "New Project" and "New
				// Project (1)" are taken, the name becomes "New Project (2)".
				while (!new GTInventorDatabase().CheckProjectName(newProjectName, true))
					newProjectName = $"New Project ({count++})";

				var project = GenerateNewProject(newProjectName);

				Builder.CreateOne(SutDbContext.Db.Save(project));

				GTDispatcherHelper.CheckBeginInvokeOnUI(GTMessenger.Send<GTProjectChangedMessage>);
			});
		}

		private IGTGenericProject CopyProject(IGTInvProject template)
		{
			var count = 1;
			var projectCopyPrefix = "Copy of";
			var tmpName = projectCopyPrefix + " " + template.ProjectName;

			// If "Copy of X" is taken, the next tries are "Copy (1) of X", then "Copy (2) of X",
			// and so on.
			while (!new GTInventorDatabase().CheckProjectName(tmpName, true))
			{
				projectCopyPrefix = $"Copy ({count++}) of";
				tmpName = projectCopyPrefix + " " + template.ProjectName;
			}

			var newTplProject = CopyProject(template, projectCopyPrefix);
			var newProject = SutDbContext.Db.Save(newTplProject);

			var db = new GTInventorDatabase();

			// Runs after Save because it needs the saved project's ProjectId. The argument orders
			// differ: env settings take the template id first, library entries take the new id
			// first.
			db.CopyProjectEnvSettings(template.ProjectId, newProject.ProjectId);

			db.CopyPrjLibEntries(newProject.ProjectId, template.ProjectId);

			return Builder.CreateOne(newProject);
		}

		private void CopyWithProjectgroup(IGTInvProject template, IGTGenericProject newProject)
		{
			SutDbContext.Db.CopyProjectGroupSettings(template.ProjectId, newProject.Id, GTProjectType.Inventor);
		}
		private static IGTInvProject GenerateNewProject(string newName)
		{
			var project = new global::Shared.DB.Model.GTTblInventorProject().AsInterface();

			project.ProjectName = newName;
			project.IsLocked = GTYesNo.No;
			project.IsHidden = GTYesNo.No;
			// New projects default to Inventor 2023, no language, empty directories, unlocked and
			// visible.
			project.Version = GTInventorVersion.Inv2023;
			project.DisplayName = newName;
			project.Comment = string.Empty;
			project.ProjectDir = string.Empty;
			project.InstallDir = string.Empty;
			project.UseGroups = GTYesNo.No;
			project.DataDir = string.Empty;
			project.Lang = GTInventorLang.None;

			return project;
		}
	}
}
