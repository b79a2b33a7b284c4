/*
 * Creates new modeling projects and copies existing ones, saves them through the CED database, and
 * turns each saved record into a generic project through the builder. A new project gets the first
 * free name of the form "New Project" or "New Project (n)". A copy gets "Copy of X" or "Copy (n)
 * of X" and takes over the template's environment settings. If the template uses project groups,
 * the copy is first saved without groups. The user is then asked, and the group settings are
 * copied only if they agree.
 */
using MahApps.Metro.Controls.Dialogs;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using App_CED.Database;

namespace GARDENOR.Core.DApp.CoCreate
{
    public class GTModelingProjectCreator : GTAbstractProjectCreator<GTModelingProjectBuilder, GTTblCedProjectDTO>
    {

        public GTModelingProjectCreator() : base(new GTModelingProjectBuilder())
        { }

        /// <summary>
        /// If tpl is not a GTTblCedProjectDTO, the copy is built from a default DTO instead of
        /// failing.
        /// </summary>
        public override IGTGenericProject Copy(object tpl)
        {
            var template = tpl as GTTblCedProjectDTO ?? new GTTblCedProjectDTO();
            var newProject = CopyProject(template);
            if (template.UseGroups == GTYesNo.Yes)
            {
                GTMessenger.Send(new GTAskUserMessage("Copy_Project_WithProjectgroups_Title",
                    "Copy_Project_WithProjectgroups_Text",
                    MessageDialogStyle.AffirmativeAndNegative,
                    ret => {
                        // Any answer other than Affirmative leaves the saved copy without groups.
                        if (ret != MessageDialogResult.Affirmative) return;
                        CopyWithProjectgroup(template, newProject);
                        // Group settings are copied in the database before the in-memory flag is
                        // set. The message then carries the new Id so listeners can react.
                        newProject.UseGroups = true;
                        GTMessenger.Send(new GTPrjUseGroupsChangedMessage(newProject.Id, GTProjectType.Modeling));
                    }, GTAskUserMessage.YesNoDialogSettings));
            }
            return newProject;
        }

        /// <summary>
        /// The prefix is joined to Name and DisplayName with one space, so prefix "Copy (2) of" and
        /// Name "Base" give "Copy (2) of Base". UseGroups is forced to No because groups are
        /// handled separately in Copy.
        /// </summary>
        public static GTTblCedProjectDTO CopyProject(GTTblCedProjectDTO template, string prefix)
        {
            return new GTTblCedProjectDTO
            {
                Name = prefix + " " + template.Name,
                Locked = template.Locked,
                UseGroups = GTYesNo.No,
                Hidden = template.Hidden,
                Version = template.Version,
                Type = template.Type,
                WorkDir = template.WorkDir,
                ProjectImage = template.ProjectImage,
                DisplayName = prefix + " " + template.DisplayName,
                Comment = template.Comment,
                SortPos = template.SortPos,
                SyncBeforeProjectStart = template.SyncBeforeProjectStart,
                InstallDir = template.InstallDir,
                ProjectDir = template.ProjectDir,
                UserDir = template.UserDir,
                Lang = template.Lang,
                CorpDir = template.CorpDir,
                SiteDir = template.SiteDir,
                LicServer = template.LicServer,
                TimeoutLicServer = template.TimeoutLicServer,
                ShowLics = template.ShowLics,
                GetUsedBy = template.GetUsedBy,
                UseTsPro = template.UseTsPro,
                TsProDir = template.TsProDir,
                SolidPowerParts = template.SolidPowerParts,
                UsePdm = template.UsePdm,
                WmdtProfile = template.WmdtProfile,
                WmdtDir = template.WmdtDir,
                WmdtDirCustom = template.WmdtDirCustom,
                WgmHome = template.WgmHome,
                JavaHome = template.JavaHome
            };
        }

        public override void CreateNew(GTProjectGroup group)
        {
            var name = "New Project";
            var i = 1;
            var db = new GTCedDatabase();
            // CheckProjectName returning true ends the search. For example, if "New Project" and
            // "New Project (1)" are both taken, the name becomes "New Project (2)".
            while (!db.CheckProjectName(name, App_CED.DApp.CoCreate.Enum.GTCedType.Modeling, true))
            {
                name = $"New Project ({i})";
                i++;
            }
            var project = GenerateNewProject(name);
            // The DTO returned by SaveProject, not the unsaved one, is passed to the builder. The
            // built project is discarded here.
            Builder.CreateOne(new GTCedDatabase().SaveProject(project));
            // The change notification is sent through the UI dispatcher helper rather than
            // directly from this thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(GTMessenger.Send<GTProjectChangedMessage>);
        }


        private IGTGenericProject CopyProject(GTTblCedProjectDTO template)
        {
            var prefix = "Copy of";
            var name = prefix + " " + template.Name;
            var i = 1;
            var db = new GTCedDatabase();
            // The counter changes only the prefix, and the chosen prefix is reused for
            // DisplayName. For example, if "Copy of Base" is taken, the next candidate is "Copy
            // (1) of Base".
            while (!db.CheckProjectName(name, App_CED.DApp.CoCreate.Enum.GTCedType.Modeling, true))
            {
                prefix = $"Copy ({i}) of";
                name = prefix + " " + template.Name;
                i++;
            }

            var newProject = CopyProject(template, prefix);
            var createdProject = new GTCedDatabase().SaveProject(newProject);
            // This needs the Id of the saved copy, so it can only run after SaveProject.
            new GTCedDatabase().CopyProjectEnvSettings(template.Id, createdProject.Id);
            return Builder.CreateOne(createdProject); 
        }

        private void CopyWithProjectgroup(GTTblCedProjectDTO template, IGTGenericProject newProject)
        {
            SutDbContext.Db.CopyProjectGroupSettings(template.Id, newProject.Id, GTProjectType.Modeling);  
        }

        /// <summary>
        /// A new project defaults to version DM204 and type Modeling, with text settings left
        /// empty. Its flags are No for lock, groups and hidden, and Inherit for the rest.
        /// </summary>
        private static GTTblCedProjectDTO GenerateNewProject(string newName)
        {
            return new GTTblCedProjectDTO
            {
                Name = newName,
                Locked = GTYesNo.No,
                UseGroups = GTYesNo.No,
                Hidden = GTYesNo.No,
                Version = App_CED.DApp.CoCreate.Enum.GTCedVersion.DM204,
                Type = App_CED.DApp.CoCreate.Enum.GTCedType.Modeling,
                WorkDir = string.Empty,
                DisplayName = newName,
                Comment = string.Empty,
                InstallDir = string.Empty,
                ProjectDir = string.Empty,
                UserDir = string.Empty,
                Lang = string.Empty,
                CorpDir = string.Empty,
                SiteDir = string.Empty,
                LicServer = string.Empty,
                ShowLics = GTYesNo.Inherit,
                GetUsedBy = GTYesNo.Inherit,
                UseTsPro = GTYesNo.Inherit,
                TsProDir = string.Empty,
                SolidPowerParts = string.Empty,
                UsePdm = App_CED.DApp.CoCreate.Enum.GTCedPdm.Inherit,
                WmdtProfile = string.Empty,
                WmdtDir = string.Empty,
                WmdtDirCustom = string.Empty,
                WgmHome = string.Empty,
                JavaHome = string.Empty
            };
        }
    }
}
