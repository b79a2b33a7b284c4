/*
 * Holds the editable settings of one modeling project for binding, and reports per-field
 * validation messages through a string indexer. Setters for Comment and DisplayName call
 * UpdateProjectInRegistry, while IsHidden, IsLocked and ProjectImage hand the held _tblProject
 * record to a new GTModelingProjectBuilder's CreateOne. All five skip that follow-up while IsInit
 * is false, so values assigned during setup cause no side effects. CommentFocus and
 * ProjectNameFocus block each other, and a single cached command routes text-box button clicks to
 * change methods by a string parameter.
 */
using Database.Model.Templates.System;
using App_CED.Database;
using App_CED.DApp.CoCreate.Enum;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.DB.Model;
using Shared.DB.DTO;
using Shared.i18n;
using Shared.Util;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
    {
        /// <summary>
        /// Translation keys passed to GTLangUtil.GetTranslation to build the validation messages
        /// returned by the indexer.
        /// </summary>
        private const string NoValidPath = "Validation_No_Valid_Path";
        private const string ValidationRequired = "Validation_Required";
        private string _comment;
        private bool _commentFocus;
        private string _displayName;
        private GTYesNo _isHidden;
        private GTYesNo _isLocked;
        private string _projectImage;
        private bool _projectNameFocus;
        private GTTblCedProjectDTO _tblProject;

        public string Comment
        {
            get => _comment;
            set
            {
                // Stops when SetProperty reports no change or while IsInit is false; only a real
                // change after initialization reaches UpdateProjectInRegistry.
                if (!SetProperty(ref _comment, value) || !IsInit)
                    return;

                UpdateProjectInRegistry();
                OnPropertyChanged();
            }
        }

        public bool CommentFocus
        {
            get => _commentFocus;
            set
            {
                // While ProjectNameFocus is true, every assignment here is ignored, including
                // clearing it. For example, with ProjectNameFocus true, setting CommentFocus to
                // true leaves it false until ProjectNameFocus is set back to false.
                if (!ProjectNameFocus)
                    SetProperty(ref _commentFocus, value);
            }
        }

        public string CorpDir { get; set; }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                if (!SetProperty(ref _displayName, value) || !IsInit)
                    return;

                UpdateProjectInRegistry();
                OnPropertyChanged();
            }
        }

        public IGTCedSystemEnvs GlobalValues { get; set; }

        public int GroupPos { get; set; }

        public long Id { get; set; }

        public string InstallDir { get; set; }

        public GTYesNo IsHidden
        {
            get => _isHidden;
            set
            {
                // Same guard as Comment, but the follow-up passes _tblProject to the builder
                // instead of updating the registry.
                if (!SetProperty(ref _isHidden, value) || !IsInit)
                    return;

                OnPropertyChanged();

                new GTModelingProjectBuilder().CreateOne(_tblProject);
            }
        }

        public GTYesNo IsLocked
        {
            get => _isLocked;
            set
            {
                if (!SetProperty(ref _isLocked, value) || !IsInit)
                    return;

                OnPropertyChanged();

                new GTModelingProjectBuilder().CreateOne(_tblProject);
            }
        }

        /// <summary>
        /// Returns a translated message for an invalid column, or null when the value is accepted.
        /// ProjectName and DisplayName must be non-empty. Path columns are only checked when
        /// filled, so an empty path counts as valid.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(ProjectName):
                        // An empty name yields the required message. Otherwise a false result from
                        // CheckProjectName, queried for the Modeling type with this Id, yields the
                        // already-exists message.
                        return ProjectName.IsEmpty() ? GTLangUtil.GetTranslation(ValidationRequired) : !new GTCedDatabase().CheckProjectName(ProjectName, GTCedType.Modeling, false, Id) ? GTLangUtil.GetTranslation("Validation_Prj_Already_Exists") : null;
                    case nameof(ProjectDir):
                        return !ProjectDir.IsEmpty() && !ProjectDir.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(CorpDir):
                        return !CorpDir.IsEmpty() && !CorpDir.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(SiteDir):
                        return !SiteDir.IsEmpty() && !SiteDir.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(DisplayName):
                        return DisplayName.IsEmpty() ? GTLangUtil.GetTranslation(ValidationRequired) : null;
                    case nameof(TsProDir):
                        return !TsProDir.IsEmpty() && !TsProDir.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(SolidPowerParts):
                        return !SolidPowerParts.IsEmpty() && !SolidPowerParts.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(WmdtDir):
                        return !WmdtDir.IsEmpty() && !WmdtDir.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(WmdtDirCustom):
                        return !WmdtDirCustom.IsEmpty() && !WmdtDirCustom.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    case nameof(WgmHome):
                        return !WgmHome.IsEmpty() && !WgmHome.IsValidPath() ? GTLangUtil.GetTranslation(NoValidPath) : null;
                    // Columns without a case here, such as InstallDir or Lang, are never reported
                    // as invalid.
                    default:
                        return null;
                }
            }
        }

        public string Lang { get; set; }

        public string LicenseServer { get; set; }

        public GTYesNo LicensesGetUsedBy { get; set; }

        public string ProjectDir { get; set; }

        public string ProjectImage
        {
            get => _projectImage;
            set
            {
                if (SetProperty(ref _projectImage, value) && IsInit)
                {
                    OnPropertyChanged();

                    // An empty image name skips the file check and goes straight to CreateOne. A
                    // non-empty name must point to an existing file in the projects image folder.
                    if (!_projectImage.IsEmpty())
                    {
                        var tblSync = SutDbContext.Db.GetSyncServer(1L);
                        var path = GTAppUtil.GetProjectsImageFolder(null, false);
                        // The sync-server folder replaces the default only when sync server 1 has
                        // a TxtPath, is active, and the status does not hold both Local and
                        // Network. For example, a status holding only Local uses the sync path,
                        // while one holding both keeps the default folder.
                        if (tblSync?.TxtPath != null && tblSync.Active == GTYesNo.Yes)
                            if (!AppContext.AppStatus.Contains(GTAppStates.Local) || !AppContext.AppStatus.Contains(GTAppStates.Network))
                                path = GTAppUtil.GetProjectsImageFolder(tblSync.TxtPath, true);

                        // GetFullPath turns a relative folder into an absolute one before the
                        // image name is appended.
                        var fullPath = System.IO.Path.GetFullPath(path);
                        var sourcePath = GTFileUtil.PathCombine(fullPath, _projectImage);

                        // If the file is missing, the setter returns before CreateOne. The new
                        // name stays in the view model, but CreateOne is not called.
                        if (!sourcePath.IsValidPath() || !File.Exists(sourcePath))
                            return;
                    }

                    new GTModelingProjectBuilder().CreateOne(_tblProject);
                }
            }
        }

        public string ProjectName { get; set; }

        public bool ProjectNameFocus
        {
            get => _projectNameFocus;
            set
            {
                // Mirror of the CommentFocus guard: while CommentFocus is true, ProjectNameFocus
                // cannot change.
                if (!CommentFocus)
                    SetProperty(ref _projectNameFocus, value);
            }
        }

        public GTCedVersion Release { get; set; }

        public ObservableCollection<string> SelectableLangs { get; set; }

        public GTYesNo ShowLics { get; set; }

        public string SiteDir { get; set; }

        public string SolidPowerParts { get; set; }

        public int SortPos { get; set; }

        public GTYesNo SyncBeforeProjectStart { get; set; }

        public ICommand TextBoxButtonCmdWithParameter
        {
            get
            {
                // Builds the command on first access and keeps it in TxTBoxButtonCmdWithParameter,
                // so later reads return the same instance. CanExecuteDelegate always returns true.
                return TxTBoxButtonCmdWithParameter ?? (TxTBoxButtonCmdWithParameter = new GTSimpleCommand
                {
                    CanExecuteDelegate = x => true,
                    ExecuteDelegate = x =>
                    {
                        // Non-string parameters are ignored. Strings are compared exactly and
                        // case-sensitively, and a string that matches no branch does nothing.
                        if (!(x is string str))
                            return;
                        if (str == "Image") ChangeImage();
                        if (str == "ProjectDir") ChangeProjectFolder();
                        if (str == "InstallDir") ChangeInstallDir();
                        if (str == "CorpDir") ChangeCorpFolder();
                        if (str == "SiteDir") ChangeSiteFolder();
                        if (str == "UserDir") ChangeUserFolder();
                        if (str == "WorkDir") ChangeWorkDir();
                        if (str == "TsProDir") ChangeTsProDir();
                        if (str == "SolidPowerParts") ChangeSolidPowerParts();
                        if (str == "WmdtDir") ChangeWmdtDir();
                        if (str == "WmdtDirCustom") ChangeWmdtDirCustom();
                        if (str == "WgmHome") ChangeWgmHome();
                    }
                });
            }
        }

        public string TimeoutLicenseServer { get; set; }

        public string TsProDir { get; set; }

        public GTCedPdm UsePdm { get; set; }
    }
}
