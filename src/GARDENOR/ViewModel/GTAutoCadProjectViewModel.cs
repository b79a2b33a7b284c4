/*
 * Holds one AutoCAD project record for editing and keeps its changes persisted. FetchData loads
 * the record by id with IsInit cleared, so the setters copy values without side effects, then sets
 * IsInit once the tooltips are set up. After that, editing Comment or DisplayName pushes both
 * values into the shared GTProjectRegistry and sends a sort-changed message, while IsHidden,
 * IsLocked and ProjectImage write the whole project through a GTAutoCadProjectBuilder.
 * ChangeSetting saves through SutDbContext only when Validate passes, and a use-groups message for
 * this AutoCAD project reloads it.
 */
using App_AutoCad.DApp.AutoCad.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Core;
using GARDENOR.Core.DApp.AutoCad.Builder;
using GARDENOR.Models;
using GARDENOR.Shared.DApp.AutoCad.UI.ToolTips;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Newtonsoft.Json;
using PostSharp.Patterns.Model;
using PostSharp.Serialization;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows;
using System.Windows.Input;
using GARDENOR.Messages;
using Shared.ViewModel;
using Shared.DB.DTO;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTAutoCadProjectViewModel : GTAbstractProjectViewModel<GTAutoCadProjectToolTipViewModel>, IGTIsSortable, IGTAcadProject, IGTProjectConfiguration, ICloneable
    {
        /// <summary>
        /// The registration takes every GTPrjUseGroupsChangedMessage, and ReFetchPrj then drops
        /// those meant for other projects or project types.
        /// </summary>
        public GTAutoCadProjectViewModel() => GTMessenger.Register<GTPrjUseGroupsChangedMessage>(this, ReFetchPrj);

        #region Fields

        private string _comment;
        private string _displayName;
        private GTYesNo _isHidden;
        private GTYesNo _isLocked;
        private string _projectImage;
        private bool _projectNameFocus;
        private int _groupPos;
        private long _projectId;
        private int _sortPos;
        private GTYesNo _useGroups;

        #endregion Fields

        #region Properties

        public GTAutoCadAppId AppId { get; set; }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [DisplayName("Shared_Comment")]
        [GTPropertyOrder(9)]
        [GTPropertyButton(TooltipResId = "UiTooltip_Project_EditComment", IconKey = "M_Message")]
        public string Comment
        {
            get { return _comment; }
            set
            {
                // SetProperty is true only when the value actually changed, and IsInit is false
                // during FetchData, so loading a record never writes it back into the registry.
                if (SetProperty(ref _comment, value) && IsInit)
                {
                    // Wir können das projekt updaten 
                    UpdateProjectInRegistry();
                    OnPropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// While this is true, ProjectNameFocus ignores every assignment.
        /// </summary>
        public bool CommentFocus { get; set; }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [GTTextBoxTooltip(TooltipResId = "UiTooltip_Project_DataFolder")]
        [GTPropertyButton(TooltipResId = "UiTooltip_Project_EditFolder", IconKey = "M_Edit", CommandParameter = "DataDir")]
        [DisplayName("Shared_DataFolder")]
        [GTPropertyOrder(6)]
        public string DataDir { get; set; }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [DisplayName("Shared_DisplayName")]
        [GTPropertyOrder(8)]
        [GTTextBoxTooltip(TooltipResId = "UiTooltip_Project_DisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (SetProperty(ref _displayName, value) && IsInit)
                {
                    // Wir können das projekt updaten
                    UpdateProjectInRegistry();
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        [DisplayName("Propertyname_ExternStartCmd")]
        [GTPropertyOrder(18)]
        [GTTextBoxHelpContextId(Id = "45")]
        public string ExternStartCmd { get; set; }

        [DisplayName("Propertyname_ExternStartCmdArgs")]
        [GTPropertyOrder(19)]
        [GTTextBoxHelpContextId(Id = "45")]
        public string ExternStartCmdArgs { get; set; }

        [GTPropertyOrder(3)]
        [DisplayName("GlobalDataFolder")]
        [GTTextBoxHelpContextId(Id = "8")]
        public string GlobalDataDir { get; set; }

        [DisplayName("Shared_InstallFolder")]
        [GTPropertyOrder(5)]
        [GTTextBoxHelpContextId(Id = "8")]
        public string GlobalInstallDir { get; set; }

        [GTPropertyOrder(3)]
        [DisplayName("Propertyname_GlobalStartupFolder")]
        [GTTextBoxHelpContextId(Id = "8")]
        public string GlobalStartupFolder { get; set; }

        /// <summary>
        /// Plain field access with no change notification and no persistence.
        /// </summary>
        public int GroupPos
        {
            get { return _groupPos; }

            set { _groupPos = value; }
        }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [DisplayName("Shared_InstallFolder")]
        [GTPropertyOrder(5)]
        [GTTextBoxTooltip(TooltipResId = "UiTooltip_Project_InstallFolder")]
        [GTPropertyButton(TooltipResId = "UiTooltip_Project_EditFolder", IconKey = "M_Edit", CommandParameter = "InstallDir")]
        public string InstallDir { get; set; }

        public GTYesNo IsHidden
        {
            get { return _isHidden; }
            set
            {
                // After loading, a real change hands this project's interface view to a fresh
                // builder. All current field values are passed, not just IsHidden.
                if (SetProperty(ref _isHidden, value) && IsInit)
                {
                    OnPropertyChanged("IsHidden");
                    // builder save
                    GTAutoCadProjectBuilder builder = new GTAutoCadProjectBuilder();
                    builder.CreateOne(this.AsInterface());
                }
            }
        }

        public GTYesNo IsLocked
        {
            get { return _isLocked; }

            set
            {
                // Works like IsHidden: only a real change made after loading reaches the builder.
                if (SetProperty(ref _isLocked, value) && IsInit)
                {
                    OnPropertyChanged("IsLocked");
                    // builder save
                    GTAutoCadProjectBuilder builder = new GTAutoCadProjectBuilder();
                    builder.CreateOne(this.AsInterface());
                }
            }
        }

        /// <summary>
        /// Returns a translated error text for the named column, or null when it is valid. Only
        /// ProjectName and DisplayName are checked, and every other column name yields null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "ProjectName":
                        if (ProjectName.IsEmpty())
                        {
                            return GTLangUtil.GetTranslation("Validation_Required");
                        }

                        // This also queries the database, so each lookup of the ProjectName error
                        // reads it. A false result, given the name and this ProjectId, yields the
                        // already-exists message.
                        if (!new GTAutoCadDatabase().CheckProjectName(ProjectName, false, ProjectId))
                        {
                            return GTLangUtil.GetTranslation("Validation_Prj_Already_Exists");
                        }

                        break;

                    case "DisplayName":
                        if (DisplayName.IsEmpty())
                        {
                            return GTLangUtil.GetTranslation("Validation_Required");
                        }
                        break;
                }

                return null;
            }
        }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [DisplayName("PrjDir_DisplayName")]
        [GTTextBoxTooltip(TooltipResId = "UiTooltip_Project_ProjectFolder")]
        [GTPropertyOrder(4)]
        [GTPropertyButton(TooltipResId = "UiTooltip_Project_EditFolder", IconKey = "M_Edit", CommandParameter = "ProjectDir")]
        public string ProjectDir { get; set; }

        /// <summary>
        /// This id is the record's identity: Equals, GetHashCode, the registry lookup and the
        /// ReFetchPrj filter all compare it.
        /// </summary>
        public long ProjectId
        {
            get { return _projectId; }

            set { _projectId = value; }
        }

        public string ProjectImage
        {
            get { return _projectImage; }
            set
            {
                // An empty image name skips the file check and is saved straight away. A non-empty
                // one is saved only if the file exists in the resolved image folder.
                if (SetProperty(ref _projectImage, value) && IsInit)
                {
                    OnPropertyChanged("ProjectImage");
                    if (!_projectImage.IsEmpty())
                    {
                        // Only the sync server with id 1 is consulted, and its folder is used only
                        // when it has a TxtPath and is active.
                        GTSyncServerDto syncServer = SutDbContext.Db.GetSyncServer(1L);
                        string projImageFolder = GTAppUtil.GetProjectsImageFolder();
                        if (syncServer?.TxtPath != null && syncServer.Active == GTYesNo.Yes)
                        {
                            // This is true unless both Local and Network are in AppStatus. For
                            // example, with only Local present, the sync server's image folder
                            // replaces the default one.
                            if (!AppContext.AppStatus.Contains(GTAppStates.Local) || !AppContext.AppStatus.Contains(GTAppStates.Network))
                            {
                                projImageFolder = GTAppUtil.GetProjectsImageFolder(syncServer.TxtPath, true);
                            }
                        }

                        string projImageFolderFull = Path.GetFullPath(projImageFolder);
                        string imageFile = GTFileUtil.PathCombine(projImageFolderFull, _projectImage);
                        // On this early return the new name stays in the field and the change
                        // notification has already gone out, but nothing is persisted.
                        if (!imageFile.IsValidPath() || !File.Exists(imageFile))
                        {
                            return;
                        }
                    }

                    GTAutoCadProjectBuilder builder = new GTAutoCadProjectBuilder();
                    builder.CreateOne(this.AsInterface());
                }
            }
        }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [DisplayName("Shared_ProjectName")]
        [GTTextBoxHelpContextId(Id = "31")]
        [GTPropertyOrder(2)]
        public string ProjectName { get; set; }

        public bool ProjectNameFocus
        {
            get { return _projectNameFocus; }
            set
            {
                // Focus requests are dropped while the comment has focus, so the two fields never
                // both claim it through this setter.
                if (!CommentFocus)
                {
                    SetProperty(ref _projectNameFocus, value);
                }
            }
        }

        public int SortPos
        {
            get { return _sortPos; }
            // This notifies on every assignment, even when the value is unchanged, because it
            // bypasses SetProperty.
            set { _sortPos = value; OnPropertyChanged(); }
        }

        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [DisplayName("Propertyname_StartupFolder")]
        [GTPropertyOrder(17)]
        [GTTextBoxHelpContextId(Id = "42")]
        [GTTextBoxTooltip(TooltipResId = "UiTooltip_Project_ExternStartingFolder")]
        [GTPropertyButton(TooltipResId = "UiTooltip_Project_EditFolder", IconKey = "M_Edit", CommandParameter = "StartupFolder")]
        public string StartupFolder { get; set; }

        [GTPropertyOrder(14)]
        [GTComboBoxTooltip(TooltipResId = "UiTooltip_Project_SyncBeforeProjectStart")]
        [DisplayName("Propertyname_SyncBeforeProjectStart")]
        [GTCheckBoxHelpContextId(Id = "38")]
        public GTYesNo SyncBeforeProjectStart { get; set; }

        // Events nicht im Layout Manager anzeigen
        [GTIgnoreForContainer]
        [InlineProperty]
        public ICommand TextBoxButtonCmdWithParameter
        {
            get
            {
                // The command is built on first access and cached, so later reads return the same
                // instance. A parameter that is not one of the listed strings, or is not a string,
                // does nothing.
                return TxTBoxButtonCmdWithParameter ??= new GTSimpleCommand
                {
                    CanExecuteDelegate = x => true,
                    ExecuteDelegate = x =>
                    {
                        switch (x as string)
                        {
                            case "Image":
                                ChangeImage();
                                break;

                            case "InstallDir":
                                ChangeInstallDir();
                                break;

                            case "ProjectDir":
                                ChangeProjectFolder();
                                break;

                            case "DataDir":
                                ChangeDataFolder();
                                break;

                            case "StartupFolder":
                                ChangeStartFolder();
                                break;
                        }
                    }
                };
            }
        }

        [GTPropertyOrder(15)]
        [GTComboBoxTooltip(TooltipResId = "UiTooltip_Project_UseExternStart")]
        [DisplayName("Propertyname_UseExternStart")]
        [GTCheckBoxHelpContextId(Id = "44")]
        public int? UseExternStart { get; set; }

        [GTPropertyOrder(13)]
        [DisplayName("UseGroups")]
        [GTCheckBoxTooltip(TooltipResId = "UiTip_ProjectSettings_UseGroups")]
        public GTYesNo UseGroups
        {
            get { return _useGroups; }
            // This notifies but does not save itself. Reloading after a use-groups change goes
            // through ReFetchPrj.
            set { _useGroups = value; OnPropertyChanged(); }
        }

        [GTResetable]
        [Required(ErrorMessageResourceName = "Validation_Required", ErrorMessageResourceType = typeof(GTLangRes))]
        [Browsable(true)]
        [GTComboBoxHelpContextId(Id = "32")]
        [DisplayName("Shared_ProjectAppVersoin")]
        [GTPropertyOrder(11)]
        public GTAutoCadVersion Version { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// This is a shallow copy: reference members and the cached command are shared with the
        /// source. No constructor runs, so the copy is not registered for reload messages.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// IsInit is cleared first so that each setter below only copies its value. If no record
        /// matches the id, IsInit stays false and persistence through the setters and ChangeSetting
        /// stays off.
        /// </summary>
        public void FetchData(long id)
        {
            IsInit = false;
            // Projekt Record holen
            GTAutoCadDatabase db = new GTAutoCadDatabase();
            IGTAcadProject project = db.GetProjectById(id);

            if (project != null)
            {
                // The tooltips get this project before the fields are filled. InitToolTips runs
                // after them, just before IsInit is set again.
                ToolTips.SetProject(this.AsInterface());

                ProjectId = project.ProjectId;
                ProjectName = project.ProjectName;
                DataDir = project.DataDir;
                AppId = project.AppId;
                ProjectDir = project.ProjectDir;
                ProjectImage = project.ProjectImage;
                Comment = project.Comment;
                DisplayName = project.DisplayName;
                InstallDir = project.InstallDir;
                IsHidden = project.IsHidden;
                IsLocked = project.IsLocked;
                Version = project.Version;
                SyncBeforeProjectStart = project.SyncBeforeProjectStart;
                UseExternStart = project.UseExternStart;
                ExternStartCmd = project.ExternStartCmd;
                ExternStartCmdArgs = project.ExternStartCmdArgs;
                StartupFolder = project.StartupFolder;
                UseGroups = project.UseGroups;
                InitToolTips(false);
                IsInit = true;
            }
        }

        protected override void ChangeSetting(string propertyName)
        {
            // The IsValid name is excluded because Validate itself assigns IsValid. Saving needs a
            // loaded record and all Validate checks to pass.
            if (IsInit && propertyName != "IsValid" && Validate())
            {
                SutDbContext.Db.Save<IGTAcadProject>(this.AsInterface());
            }
        }

        /// <summary>
        /// Left empty: persistence here runs through ChangeSetting and the individual setters.
        /// </summary>
        protected override void Save(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Any IGTAcadProject with the same ProjectId counts as equal, whatever its other fields
        /// hold. For example, two instances both loaded with id 7 compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            IGTAcadProject theOther = obj as IGTAcadProject;
            if (theOther == null)
            {
                return false;
            }
            return this.ProjectId == theOther.ProjectId;
        }

        /// <summary>
        /// Hashes only the ProjectId, so it matches Equals.
        /// </summary>
        public override int GetHashCode()
        {
            long code = this.ProjectId;
            return code.GetHashCode();
        }

        /// <summary>
        /// Starts in the default AutoCAD data folder. A cancelled dialog returns null and leaves
        /// DataDir unchanged.
        /// </summary>
        private void ChangeDataFolder()
        {
            string dir = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("auto_cad"), false);
            if (dir == null)
            {
                return;
            }

            // A folder picked under the default data folder is stored by its last name only, and
            // any other folder keeps its full path. For example, picking D:\data\auto_cad\site1
            // when the default is D:\data\auto_cad stores "site1".
            DataDir = dir.StartsWith(GTAppUtil.GetDataFolder("auto_cad")) ? Path.GetFileName(dir) : dir;
        }

        private void ChangeImage()
        {
            string filename = OpenFileDialogForImg();
            // A cancelled or empty pick reassigns the current value. SetProperty then sees no
            // change, so nothing is saved.
            ProjectImage = filename.IsEmpty() ? ProjectImage : filename;
        }

        private void ChangeInstallDir()
        {
            // Starts at the current InstallDir, and a null result keeps it.
            string dir = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir, false);
            if (dir == null)
            {
                return;
            }

            InstallDir = dir;
        }

        private void ChangeProjectFolder()
        {
            // Opens in the default AutoCAD projects folder. Unlike the other folder dialogs, it
            // passes true as the second argument.
            string dir = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetProjectsFolder("auto_cad"), true);
            if (dir == null)
            {
                return;
            }

            ProjectDir = dir;
        }

        private void ChangeStartFolder()
        {
            // Starts in the user's profile folder.
            string dir = GTGenericProjectAdminViewModel.OpenFolderDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (dir == null)
            {
                return;
            }

            StartupFolder = dir;
        }

        private void ReFetchPrj(object recipient, GTPrjUseGroupsChangedMessage message)
        {
            // A reload happens only for a non-null message that names this ProjectId and the
            // AutoCAD project type. FetchData then reads the whole record again.
            if (message != null &&
                this.ProjectId == message.PrjId &&
                message.PrjType == GTProjectType.AutoCad)
            {
                FetchData(message.PrjId);
            }
        }

        /// <summary>
        /// Copies DisplayName and Comment, as Description, into the registry entry of this project
        /// so other views see the edit.
        /// </summary>
        private void UpdateProjectInRegistry()
        {
            GTProjectRegistry projectRegistry =
                Ioc.Default.GetService<GTProjectRegistry>();

            // With no registry registered, the copy is skipped, but the sort-changed message below
            // is still sent.
            if (projectRegistry != null)
            {
                IGTGenericProject project =
                    projectRegistry.GetById(ProjectId, GTProjectType.AutoCad);

                project.DisplayName = DisplayName;
                project.Description = Comment;
            }

            // Sent after every Comment or DisplayName change, because the display name can change
            // the order in sorted lists.
            GTMessenger.Send<GTSortChangedMessage>();
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, and any failure leaves
        /// IsValid false. Empty ProjectDir and InstallDir are allowed, but non-empty ones must be
        /// valid paths.
        /// </summary>
        private bool Validate()
        {
            IsValid = true;

            if (ProjectName.IsEmpty())
            {
                IsValid = false;
            }

            // This runs even when ProjectName is empty, so it costs a database query on every
            // validation.
            if (!new GTAutoCadDatabase().CheckProjectName(ProjectName, false, ProjectId))
            {
                IsValid = false;
            }

            if (!ProjectDir.IsEmpty())
            {
                if (!ProjectDir.IsValidPath())
                {
                    IsValid = false;
                }
            }

            if (!InstallDir.IsEmpty())
            {
                if (!InstallDir.IsValidPath())
                {
                    IsValid = false;
                }
            }

            // DisplayName is required here just as in the indexer. An empty one blocks saving
            // through ChangeSetting.
            if (DisplayName.IsEmpty())
            {
                IsValid = false;
            }

            return IsValid;
        }

        #endregion Methods
    }
}
