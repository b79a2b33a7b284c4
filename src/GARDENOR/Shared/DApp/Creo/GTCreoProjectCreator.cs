/*
 * Creates and copies Creo project records for the generic project tree. Copy and CreateNew both
 * search the Creo database for a free name, save a DTO through GTCreoDatabase, and pass the saved
 * record to the GTCreoProjectBuilder given to the base class to get an IGTGenericProject. A copy
 * starts with BlnUseGroups false and receives the template's environment and PSF settings. Project
 * group settings and the UseGroups flag are added only if the user confirms the dialog, which is
 * sent when the template uses groups.
 */
using System.Linq;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.Creo.Builder;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using MahApps.Metro.Controls.Dialogs;
using Shared.DApp.Generic;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Shared.DApp.Creo
{
    public class GTCreoProjectCreator : GTAbstractProjectCreator<GTCreoProjectBuilder, GTCreoProjectDto>
    {
        public GTCreoProjectCreator() : base(new GTCreoProjectBuilder())
        {
        }

        public override IGTGenericProject Copy(object tpl)
        {
            // A null or non-Creo template falls back to an empty DTO, so the copy is built from
            // default values.
            var template = tpl as GTCreoProjectDto ?? new GTCreoProjectDto();

            // The copy is saved and built before the user is asked about groups, so the returned
            // project exists whatever the answer.
            var newProject = CopyProject(template);
            if (template.BlnUseGroups)
            {
                GTMessenger.Send(new GTAskUserMessage(
                    title: "Copy_Project_WithProjectgroups_Title",
                    message: "Copy_Project_WithProjectgroups_Text",
                    buttonStyle: MessageDialogStyle.AffirmativeAndNegative,
                    callback: ret =>
                    {
                        // Any answer other than Affirmative leaves the copy without group settings
                        // and with UseGroups false, as the static CopyProject set it.
                        if (ret != MessageDialogResult.Affirmative) return;
                        CopyWithProjectgroup(template, newProject);
                        newProject.UseGroups = true;
                        // Listeners are told the flag changed because it is set here, after the
                        // copy was already built.
                        GTMessenger.Send(new GTPrjUseGroupsChangedMessage(newProject.Id, GTProjectType.Creo));
                    },
                    dialogSettings: GTAskUserMessage.YesNoDialogSettings));
            }

            return newProject;
        }

        /// <summary>
        /// Builds an unsaved DTO with the template's settings and puts the prefix and a space
        /// before both the project name and TxtApplProiName. For example, prefix "Copy (1) of" and
        /// name "Pump" give "Copy (1) of Pump". IntProjectId is not set, and BlnUseGroups is forced
        /// to false.
        /// </summary>
        public static GTCreoProjectDto CopyProject(GTCreoProjectDto template, string prefix)
        {
            return new GTCreoProjectDto
            {
                TxtProjectName = prefix + " " + template.TxtProjectName,
                BlnHidden = template.BlnHidden,
                BlnLocked = template.BlnLocked,
                BlnUseGroups = false,
                DefaultLicBorrowDuration = template.DefaultLicBorrowDuration,
                ExternStartCmd = template.ExternStartCmd,
                ExternStartCmdArgs = template.ExternStartCmdArgs,
                HighestShipCode = template.HighestShipCode,
                LowestShipCode = template.LowestShipCode,
                MaxLicBorrowDuration = template.MaxLicBorrowDuration,
                PtcWfCache = template.PtcWfCache,
                PtcWfRoot = template.PtcWfRoot,
                SortPos = template.SortPos,
                SutAutoReg = template.SutAutoReg,
                PtcDefaultLicServer = template.PtcDefaultLicServer,
                SutAutoRen = template.SutAutoRen,
                SutSyncProekeys = template.SutSyncProekeys,
                SutWcContext = template.SutWcContext,
                SutWcContextType = template.SutWcContextType,
                SutWcSetOnline = template.SutWcSetOnline,
                SutWcSrvName = template.SutWcSrvName,
                SutWcSrvUrl = template.SutWcSrvUrl,
                SutWcWs = template.SutWcWs,
                SyncBeforeProjectStart = template.SyncBeforeProjectStart,
                TbxAdmin = template.TbxAdmin,
                TbxSearchMode = template.TbxSearchMode,
                TxtApplProiName = prefix + " " + template.TxtApplProiName,
                TxtApplprojectdir = template.TxtApplprojectdir,
                TxtComment = template.TxtComment,
                TxtCreoappid = template.TxtCreoappid,
                TxtLangId = template.TxtLangId,
                TxtProeDir = template.TxtProeDir,
                TxtProeKey = template.TxtProeKey,
                TxtProePathId = template.TxtProePathId,
                TxtProeUserDir = template.TxtProeUserDir,
                TxtProjectImage = template.TxtProjectImage,
                TxtSutData = template.TxtSutData,
                AdditionalFiles = template.AdditionalFiles,
                InstallCreo = template.InstallCreo,
                InstallMethod = template.InstallMethod,
                InstallType = template.InstallType,
                FilterCreoLang = template.FilterCreoLang,
                UseExternStart = template.UseExternStart,
                PathToInstall = template.PathToInstall
            };
        }

        /// <summary>
        /// Takes the first name that CheckProjectName accepts from "New Project", "New Project
        /// (1)", "New Project (2)" and so on. It then saves a default DTO under that name, builds
        /// the project and sends a GTProjectChangedMessage on the UI thread.
        /// </summary>
        public override void CreateNew(GTProjectGroup group)
        {
            var name = "New Project";
            int i = 1;
            // A new GTCreoDatabase is created for every check. The loop has no upper bound and
            // ends only when a name is accepted.
            while (!new CreoApp.Database.GTCreoDatabase().CheckProjectName(name, true))
            {
                name = $"New Project ({i})";
                i++;
            }

            var dto = GenerateNewProject(group, name);
            Builder.CreateOne(new CreoApp.Database.GTCreoDatabase().SaveProject(dto));
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => { GTMessenger.Send<GTProjectChangedMessage>(); });
        }

        /// <summary>
        /// Returns an unsaved DTO with defaults: parametric.psf as the start key, most SUT and
        /// Windchill options set to Inherit or null, and TxtCreoappid taken from the group's Pos.
        /// </summary>
        public static GTCreoProjectDto GenerateNewProject(GTProjectGroup group, string newName)
        {
            return new GTCreoProjectDto
            {
                TxtProjectName = newName, //The name of the Project
                TxtApplprojectdir = string.Empty,
                TxtApplProiName = newName,
                TxtSutData = "",
                TxtComment = "",
                TxtCreoappid = group.Pos.ToString(),
                TxtProeDir = null,
                TxtProeKey = "parametric.psf",
                TxtProeUserDir = null,
                TxtLangId = null,
                BlnLocked = false,
                TxtProePathId = 12.ToString(),
                SutSyncProekeys = global::Shared.Enums.SUT.GTYesNo.Inherit,
                BlnHidden = false,
                BlnUseGroups = false,
                TbxSearchMode = Api.Enums.SUT.GTTbxSearchMode.Inherit,
                SutWcSrvName = null,
                SutWcSrvUrl = null,
                SutWcContext = null,
                SutWcContextType = Api.Enums.SUT.GTSutWcContextType.Inherit,
                SutWcWs = null,
                PtcWfRoot = null,
                PtcWfCache = null,
                SutAutoReg = global::Shared.Enums.SUT.GTYesNo.Inherit,
                SutAutoRen = global::Shared.Enums.SUT.GTYesNo.Inherit,
                SutWcSetOnline = global::Shared.Enums.SUT.GTYesNo.Inherit,
                TbxAdmin = global::Shared.Enums.SUT.GTYesNo.Inherit
            };
        }

        /// <summary>
        /// Uses the same naming scheme as CreateNew, but the counter sits in the prefix: "Copy of
        /// Name", then "Copy (1) of Name", "Copy (2) of Name". The accepted prefix is passed to the
        /// static CopyProject so the project and application names match.
        /// </summary>
        private IGTGenericProject CopyProject(GTCreoProjectDto template)
        {
            // get all projects from db
            var projects = new CreoApp.Database.GTCreoDatabase().GetProjects();

            // set copy prefix
            string coppyPrefix = "Copy of";
            var newName = coppyPrefix + " " + template.TxtProjectName;

            int i = 1;
            while (!new CreoApp.Database.GTCreoDatabase().CheckProjectName(newName, true))
            {
                coppyPrefix = $"Copy ({i}) of";
                newName = coppyPrefix + " " + template.TxtProjectName;
                i++;
            }

            var copyDto = CopyProject(template, coppyPrefix);
            var newPrj = new CreoApp.Database.GTCreoDatabase().SaveProject(copyDto);
            // The env and PSF settings are copied from the template's id to the id returned by the
            // save, so these calls must run after SaveProject.
            new CreoApp.Database.GTCreoDatabase().CopyProjectEnvSettings(template.IntProjectId, newPrj.IntProjectId);
            new CreoApp.Database.GTCreoDatabase().CopyProjectPsfSettings(template.IntProjectId, newPrj.IntProjectId, global::Shared.DB.Enums.GTAccessGroupType.Project);
            return Builder.CreateOne(newPrj);
        }

        private void CopyWithProjectgroup(GTCreoProjectDto template, IGTGenericProject newProject)
        {
            // Copies group settings by id, using the id of the built project as the target.
            SutDbContext.Db.CopyProjectGroupSettings(template.IntProjectId, newProject.Id, GTProjectType.Creo);
        }
    }
}
