/*
 * Creates and duplicates free-style project records, each time by finding a free name, saving a
 * DTO through GTFreestyleDatabase and turning the saved DTO into a project with the builder passed
 * to the base class. Copy returns the new project at once. When the template used project groups,
 * Copy also asks the user, and only on a yes copies the group settings and marks the copy as using
 * groups. CreateNew does all its work inside the callback of the advanced-extensions check, so
 * nothing is created unless that check answers Affirmative.
 */
using System;
using GARDENOR.Context;
using Shared.DB.Model;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using GARDENOR.Core.DApp.FreeStyle.Builder;
using GARDENOR.Shared.DApp.Generic;
using Shared.Messages;
using Shared.Messages.Impl;
using MahApps.Metro.Controls.Dialogs;
using Shared.Threading;
using Database.Model.Templates.System;
using GARDENOR.Messages;

namespace GARDENOR.Shared.DApp.FreeStyle
{
    internal class GTFreeStyleProjectCreator : GARDENOR.Shared.DApp.Generic.GTAbstractProjectCreator<GTFreeStyleProjectBuilder, GTFreeStyleProjectDto>
    {
        /// <summary>
        /// The builder created here is the Builder that Copy and CreateNew use to turn saved DTOs
        /// into projects.
        /// </summary>
        public GTFreeStyleProjectCreator() : base( new GTFreeStyleProjectBuilder() )
        {

        }

        /// <summary>
        /// Accepts any object, but anything that is not a GTFreeStyleProjectDto, including null, is
        /// treated as an empty template; its null ProjectName then gives the name "Copy of ".
        /// </summary>
        public override IGTGenericProject Copy( object tpl )
        {
            GTFreeStyleProjectDto template = tpl as GTFreeStyleProjectDto ?? new GTFreeStyleProjectDto();

            var projectName = "Copy of" + " " + template.ProjectName;
            // Name probing: the first try has no number, then cnt counts from 1. With "Copy of A"
            // taken, the next tries are "Copy (1) of A", "Copy (2) of A" and so on, until
            // CheckProjectName accepts one.
            int cnt = 1;
            while( !new GTFreestyleDatabase().CheckProjectName( projectName, true ) )
            {
                projectName = $"Copy ({cnt}) of" + " " + template.ProjectName;
                cnt++;
            }

            // Every field is taken from the template except the name and UseProjectGroup, which
            // starts at No; group use is only switched on by the dialog callback below, after the
            // settings have been copied.
            var newNode = new GTFreeStyleProjectDto
            {
                Comment = template.Comment,
                DataDir = template.DataDir,
                DisplayName = template.DisplayName,
                Executable = template.Executable,
                Hidden = template.Hidden,
                Locked = template.Locked,
                ProjectDir = template.ProjectDir,
                ProjectName = projectName,
                UseProjectGroup = GTYesNo.No,
                WorkingDir = template.WorkingDir,
                SortPos = template.SortPos,
            };

            // The builder gets the DTO returned by SaveProject, not newNode, so the project is
            // built from what the save hands back.
            GTFreeStyleProjectDto dto = new GTFreestyleDatabase().SaveProject( newNode );

            IGTGenericProject p = Builder.CreateOne( dto );

            if ( template.UseProjectGroup != GTYesNo.Yes )
            {
                return p;
            }

            // The answer arrives through a callback, so p is returned below and its UseGroups may
            // still be false when the caller first sees it.
            GTMessenger.Send( new GTAskUserMessage( "Copy_Project_WithProjectgroups_Title",
                                                    "Copy_Project_WithProjectgroups_Text",
                                                    MessageDialogStyle.AffirmativeAndNegative,
                                                    ret =>
                                                    {
                                                        if( ret != MessageDialogResult.Affirmative )
                                                        {
                                                            return;
                                                        }
                                                        // Group settings are copied from the template's
                                                        // IntId to the new project's Id. Only then is
                                                        // UseGroups set and the change message for this
                                                        // project id sent.
                                                        CopyWithProjectgroup( template, p );
                                                        p.UseGroups = true;
                                                        GTMessenger.Send( new GTPrjUseGroupsChangedMessage( p.Id, GTProjectType.FreeStyle ) );
                                                    },
                                                    GTAskUserMessage.YesNoDialogSettings ) );
            return p;
        }

        public override void CreateNew(GTProjectGroup group)
        {
            GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning", "Global_Lic_Warning_App", ret =>
            {
                if (ret != MessageDialogResult.Affirmative)
                {
                    return;
                }

                // Same probing as in Copy: "New Project", then "New Project (1)", "New Project
                // (2)" and so on.
                string name = "New Project";
                int cnt = 1;
                while (!new GTFreestyleDatabase().CheckProjectName(name, true))
                {
                    name = $"New Project ({cnt})";
                    cnt++;
                }

                var newProject = new GTFreeStyleProjectDto
                {
                    ProjectName = name,
                    DisplayName = name,
                    Comment = "New Project",
                    DataDir = string.Empty,
                    Executable = string.Empty,
                    Hidden = GTYesNo.No,
                    Locked = GTYesNo.No,
                    ProjectDir = string.Empty,
                    UseProjectGroup = GTYesNo.No,
                    WorkingDir = string.Empty,
                    SortPos = -1,
                };

                GTFreeStyleProjectDto dto = new GTFreestyleDatabase().SaveProject( newProject );

                Builder.CreateOne( dto );

                // Listeners learn of the new project through a GTProjectChangedMessage sent via
                // the UI-thread helper.
                GTDispatcherHelper.CheckBeginInvokeOnUI(GTMessenger.Send<GTProjectChangedMessage>);
            });
        }

        private void CopyWithProjectgroup(GTFreeStyleProjectDto template, IGTGenericProject newProject)
        {
            SutDbContext.Db.CopyProjectGroupSettings(template.IntId , newProject.Id , GTProjectType.FreeStyle);
        }
    }
}
