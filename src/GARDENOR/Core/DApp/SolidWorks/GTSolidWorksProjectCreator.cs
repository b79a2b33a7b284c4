/*
 * Creates SolidWorks project records, either as copies of a template or from fixed defaults, and
 * hands each saved record to the builder. Copying picks a free name with a numbered "Copy of"
 * prefix and clones the template's fields. It then saves the row, copies the template's
 * environment settings to the new project id and builds the project. When the template uses
 * groups, the user is then asked whether group settings should be copied too. Creating a new
 * project first passes the advanced-extension license check; only an affirmative answer makes it
 * pick a free "New Project" name, save the defaults, build and announce the change on the UI
 * thread.
 */
#region

using System;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.SolidWorks;
using MahApps.Metro.Controls.Dialogs;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

#endregion

namespace GARDENOR.Core.DApp.SolidWorks {
    public class GTSolidWorksProjectCreator : GTAbstractProjectCreator<GTSolidWorksProjectBuilder, IGTSwxProject> {
        public GTSolidWorksProjectCreator() : base(new GTSolidWorksProjectBuilder()) {}

        #region Interface IGTProjectCreator

        public override IGTGenericProject Copy(object tpl) {
            // Anything that is not an IGTSwxProject, null included, is replaced by a blank table
            // row, so the copy then carries that row's empty values.
            var template = tpl as IGTSwxProject ?? new GTTblSolidWorksProject().AsInterface();
            var newProject = CopyProject(template);
            // The copy is already saved and built at this point; any answer but Affirmative keeps
            // it without group settings, with UseGroups left at No as CopyProject set it.
            if (template.UseGroups == GTYesNo.Yes) {

                GTMessenger.Send(new GTAskUserMessage("Copy_Project_WithProjectgroups_Title", "Copy_Project_WithProjectgroups_Text",
                                                      MessageDialogStyle.AffirmativeAndNegative,
                                                      ret => {
                                                          if (ret != MessageDialogResult.Affirmative)
                                                              return;

                                                          CopyWithProjectgroup(template, newProject);
                                                          newProject.UseGroups = true;
                                                          // Listeners learn, by id and project type, that the
                                                          // copy now uses groups.
                                                          GTMessenger.Send(new GTPrjUseGroupsChangedMessage(newProject.Id, GTProjectType.SolidWorks));
                                                      },
                                                      GTAskUserMessage.YesNoDialogSettings));
            }

            return newProject;
        }

        /// <summary>
        /// The prefix is joined with a single space to both names, so prefix "Copy (2) of" and name
        /// "Base" give "Copy (2) of Base". Group use is always reset to No, and ProjectId is not
        /// set here.
        /// </summary>
        public static IGTSwxProject CopyProject(IGTSwxProject template, string prefix) {
            var newProject = new GTTblSolidWorksProject().AsInterface();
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
            newProject.Pdm = template.Pdm;
            newProject.SyncBeforeProjectStart = template.SyncBeforeProjectStart;
            newProject.UseExternStart = template.UseExternStart;

            return newProject;
        }

        public override void CreateNew(GTProjectGroup group) {
            GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning", "Global_Lic_Warning_Sld",
                                                                                           ret => {
                                                                                               if (ret !=
                                                                                                   MessageDialogResult.Affirmative)
                                                                                                   return;

                                                                                               // Candidate names run "New Project", "New Project
                                                                                               // (1)", "New Project (2)" and so on, until
                                                                                               // CheckProjectName returns true for one.
                                                                                               var newName = "New Project";
                                                                                               var i = 1;
                                                                                               while (!new GTSolidWorksDatabase().CheckProjectName(newName, true)) {
                                                                                                   newName = $"New Project ({i})";
                                                                                                   i++;
                                                                                               }

                                                                                               var newProject = GenerateNewProject(newName);
                                                                                               // The record returned by Save, not the unsaved one,
                                                                                               // is what the builder receives.
                                                                                               Builder.CreateOne(SutDbContext.Db.Save(newProject));
                                                                                               GTDispatcherHelper.CheckBeginInvokeOnUI(GTMessenger.Send<GTProjectChangedMessage>);
                                                                                           });
        }

        #endregion

        private IGTGenericProject CopyProject(IGTSwxProject template) {
            // If "Copy of Base" is taken, the loop tries "Copy (1) of Base", then "Copy (2) of
            // Base"; the prefix that passed is reused so DisplayName gets the same one.
            var prefix = "Copy of";
            var newName = prefix + " " + template.ProjectName;
            var i = 1;
            while (!new GTSolidWorksDatabase().CheckProjectName(newName, true)) {
                prefix = $"Copy ({i}) of";
                newName = prefix + " " + template.ProjectName;
                i++;
            }

            var newProject = CopyProject(template, prefix);
            var createdProject = SutDbContext.Db.Save(newProject);

            // Uses the ProjectId returned by Save, so this step must come after the save.
            new GTSolidWorksDatabase().CopyProjectEnvSettings(template.ProjectId, createdProject.ProjectId);
            return Builder.CreateOne(createdProject);
        }

        /// <summary>
        /// Group settings are copied from the template's ProjectId to the built project's Id.
        /// </summary>
        private void CopyWithProjectgroup(IGTSwxProject template, IGTGenericProject newProject) =>
                SutDbContext.Db.CopyProjectGroupSettings(template.ProjectId, newProject.Id, GTProjectType.SolidWorks);

        /// <summary>
        /// New projects default to SolidWorks 2022, unlocked, visible and without groups, with
        /// empty text fields; all other fields keep the blank row's values.
        /// </summary>
        private static IGTSwxProject GenerateNewProject(string newName) {
            var newProject = new GTTblSolidWorksProject().AsInterface();
            newProject.ProjectName = newName;
            newProject.IsLocked = GTYesNo.No;
            newProject.IsHidden = GTYesNo.No;
            newProject.Version = GTSolidWorksVersion.Sldworks2022;
            newProject.DisplayName = newName;
            newProject.Comment = String.Empty;
            newProject.ProjectDir = String.Empty;
            newProject.InstallDir = String.Empty;
            newProject.UseGroups = GTYesNo.No;

            return newProject;
        }
    }
}
