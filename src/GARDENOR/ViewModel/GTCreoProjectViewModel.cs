/*
 * A view model for one Creo project that exposes its settings for binding and validation. Most
 * properties are a backing field plus a change notification. Comment and DisplayName call
 * UpdateProjectInRegistry, and IsHidden, IsLocked and ProjectImage pass _tblProject to
 * GTCreoProjectBuilder.CreateOne; these writes happen only when the value changes and IsInit is
 * true. The string indexer returns a translated error for a column, or null when it is valid.
 * Setting InstallCreo to Yes first shows a confirmation dialog, and the value it finally holds
 * comes from that dialog's result.
 */
#region Using Directives

using PostSharp.Patterns.Model;

using System.Collections.Generic;
using System.Text.Json.Serialization;
using GARDENOR.Core.DApp.Creo.Builder;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Database.Model.Templates.System;
using System.ComponentModel;
using System.IO;
using System.Text.Json;
using Api.Enums.SUT;
using CreoApp.Database;
using CreoApp.Install.Enum;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Util;
using Shared.ViewModel;
using GARDENOR.Context;
using GARDENOR.Shared;
using Shared.DApp.Generic;

#endregion

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTCreoProjectViewModel : GTAbstractProjectViewModel<GTCreoProjectToolTipViewModel>, IGTIsSortable
    {
        #region Fields

        /// <summary>
        /// Starts as an empty list, so CreoVersions returns an empty list, not null, until a setter
        /// replaces it.
        /// </summary>
        private List<string> _creoVersions = new();
        private string _comment;
        private bool _commentFocus;
        private string _displayName;
        private bool _isHidden;
        private bool _isLocked;
        private string _projectImage;
        private bool _projectNameFocus;
        /// <summary>
        /// The DTO passed to GTCreoProjectBuilder.CreateOne when IsHidden, IsLocked or ProjectImage
        /// change; nothing in this file assigns it.
        /// </summary>
        private GTCreoProjectDto _tblProject;
        private GTYesNo _installCreo;
        private string applProjectDirValue;
        private GTCreoAppId appTypeValue;
        private string dataDirValue;
        private int? borrowDurationCache;
        private string description;
        private string comment;
        private string additionalFilesValue;
        private string installDirectory;
        private GTCreoInstallType installType;
        private GTCreoInstallMethod installMethod;
        private GTYesNo filterCreoLangValue;
        private GTCreoLicServerDto globalLicServerValue;
        private IGTCreoSystemEnvs globalValuesCache;
        private int priority;
        private long fileSize;
        private GTCreoLangId langValue;
        private GTCreoLicServerDto licServerValue;
        private int? buildNumber;
        private string configFile;
        private string minVersionValue;
        private string proeDirValue;
        private string executablePath;
        private string owner;
        private string notes;
        private string label;
        private string quaternaryTextValue;
        private GTProePathId pathIdentifier;
        private int displayOrderCache;
        private GTYesNo autoStart;
        private GTYesNo projectOverrideValue;
        private int pendingChangeCount;
        private bool isActive;

        #endregion

        #region Properties

        public string ApplProjectDir { get => applProjectDirValue; set { applProjectDirValue = value; OnPropertyChanged(); } }

        public GTCreoAppId AppType { get => appTypeValue; set { appTypeValue = value; OnPropertyChanged(); } }

        public string Comment
        {
            get => _comment;
            set
            {
                // The registry update runs only when SetProperty reports a change and IsInit is
                // true, so values assigned before initialisation are not written back.
                if (SetProperty(ref _comment, value) && IsInit)
                {
                    this.UpdateProjectInRegistry();
                    OnPropertyChanged();
                }
            }
        }

        public bool CommentFocus
        {
            get => _commentFocus;
            set
            {
                // While ProjectNameFocus is true this setter does nothing, so comment focus cannot
                // be switched on or off while the project name field has focus.
                if (!ProjectNameFocus)
                {
                    SetProperty(ref _commentFocus, value);
                    OnPropertyChanged();
                }
            }
        }

        public List<string> CreoVersions
        {
            get => _creoVersions;
            set
            {
                SetProperty(ref _creoVersions, value);
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Name des Datendir 
        /// </summary>
        public string DataDir { get => dataDirValue; set { dataDirValue = value; OnPropertyChanged(); } }

        public int? DefaultBorrowDuration { get => borrowDurationCache; set { borrowDurationCache = value; OnPropertyChanged(); } }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                // Same rule as Comment: no registry write for an unchanged value or before IsInit
                // is set.
                if (SetProperty(ref _displayName, value) && IsInit)
                {
                    this.UpdateProjectInRegistry();
                    OnPropertyChanged();
                }
            }
        }

        public string ExternStartCmd { get => description; set { description = value; OnPropertyChanged(); } }

        public string ExternStartCmdArgs { get => comment; set { comment = value; OnPropertyChanged(); } }

        public GTYesNo InstallCreo
        {
            get => _installCreo;
            set
            {
                // Yes is not stored at once; the field changes only inside the dialog callback.
                // After the setter returns, the old value can still be in place until the dialog
                // is answered.
                if (value == GTYesNo.Yes)
                {
                    GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning",
                        "Global_Lic_Warning_CreoInstall", ret =>
                        {
                            // An affirmative answer stores Yes; any other result stores Inherit,
                            // not the value held before.
                            if (ret == MessageDialogResult.Affirmative)
                                _installCreo = value;
                            else
                                _installCreo = GTYesNo.Inherit;
                            OnPropertyChanged();
                        });
                }
                else
                {
                    // No and Inherit need no confirmation and are stored and announced straight
                    // away.
                    _installCreo = value;
                    OnPropertyChanged();
                }
            }
        }

        public string AdditionalFiles { get => additionalFilesValue; set { additionalFilesValue = value; OnPropertyChanged(); } }

        public string PathToInstall { get => installDirectory; set { installDirectory = value; OnPropertyChanged(); } }

        public GTCreoInstallType InstallType { get => installType; set { installType = value; OnPropertyChanged(); } }

        public GTCreoInstallMethod InstallMethod { get => installMethod; set { installMethod = value; OnPropertyChanged(); } }

        public GTYesNo FilterCreoLang { get => filterCreoLangValue; set { filterCreoLangValue = value; OnPropertyChanged(); } }

        /// <summary>
        /// Unlike the plain properties above, these rely on SetProperty alone and raise no extra
        /// OnPropertyChanged.
        /// </summary>
        public GTCreoLicServerDto GlobalLicServer { get => globalLicServerValue; set => SetProperty(ref globalLicServerValue, value); }

        public IGTCreoSystemEnvs GlobalValues { get => globalValuesCache; set => SetProperty(ref globalValuesCache, value); }

        /// <summary>
        /// The project's Id is passed with the name to CheckProjectName during ProjectName
        /// validation.
        /// </summary>
        public long Id { get => fileSize; set => SetProperty(ref fileSize, value); }

        public int GroupPos { get => priority; set => SetProperty(ref priority, value); }

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                // The change is announced before CreateOne runs, and nothing is built when the
                // flag is set to the value it already has.
                if (SetProperty(ref _isHidden, value) && IsInit)
                {
                    OnPropertyChanged();
                    new GTCreoProjectBuilder().CreateOne(_tblProject);
                }
            }
        }

        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                // Same order as IsHidden: notify first, then build from _tblProject, and only
                // after initialisation.
                if (SetProperty(ref _isLocked, value) && IsInit)
                {
                    OnPropertyChanged();
                    new GTCreoProjectBuilder().CreateOne(_tblProject);
                }
            }
        }

        /// <summary>
        /// Returns a translated message for an invalid column and null otherwise; any column name
        /// not listed below always counts as valid.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(ProjectName):
                        {
                            // An empty name gives the required message without a database call.
                            // Otherwise CheckProjectName decides, and false gives the
                            // already-exists message.
                            if (ProjectName.IsEmpty())
                                return "Validation_Required".GetTranslation();
                            else
                            {
                                bool check = new GTCreoDatabase().CheckProjectName(ProjectName, false, Id);
                                if (!check)
                                    return "Validation_Prj_Already_Exists".GetTranslation();
                            }

                            break;
                        }
                    case nameof(ApplProjectDir):
                        {
                            // Path fields are optional: an empty ApplProjectDir returns null, and
                            // a non-empty value that fails IsValidPath gives the invalid-path
                            // message.
                            if (!ApplProjectDir.IsEmpty() && !ApplProjectDir.IsValidPath())
                                return "Validation_No_Valid_Path".GetTranslation();
                            break;
                        }
                    case nameof(DisplayName):
                        {
                            // DisplayName, unlike the path fields, must not be empty, but its
                            // content is not checked further.
                            if (DisplayName.IsEmpty())
                                return "Validation_Required".GetTranslation();
                            break;
                        }
                    case nameof(DataDir):
                        {
                            // DataDir follows the ApplProjectDir rule: empty passes, and a
                            // non-empty value must be a valid path.
                            if (!DataDir.IsEmpty() && !DataDir.IsValidPath())
                                return "Validation_No_Valid_Path".GetTranslation();
                            break;
                        }
                    case nameof(ProeStdKey):
                        {
                            // ProeStdKey follows the same path rule, even though its getter reads
                            // the executablePath field.
                            if (!ProeStdKey.IsEmpty() && !ProeStdKey.IsValidPath())
                                return "Validation_No_Valid_Path".GetTranslation();
                            break;
                        }
                }

                return null;
            }
        }

        public GTCreoLangId Lang { get => langValue; set { langValue = value; OnPropertyChanged(); } }

        public GTCreoLicServerDto LicServer { get => licServerValue; set { licServerValue = value; OnPropertyChanged(); } }

        public int? MaxBorrowDuration { get => buildNumber; set { buildNumber = value; OnPropertyChanged(); } }

        public string MaxVersion { get => configFile; set { configFile = value; OnPropertyChanged(); } }

        public string MinVersion { get => minVersionValue; set { minVersionValue = value; OnPropertyChanged(); } }

        public string ProeDir { get => proeDirValue; set { proeDirValue = value; OnPropertyChanged(); } }

        public string ProeStdKey { get => executablePath; set { executablePath = value; OnPropertyChanged(); } }

        public string ProeUserDir { get => owner; set { owner = value; OnPropertyChanged(); } }

        public string ProjectImage
        {
            get => _projectImage;
            set
            {
                if (SetProperty(ref _projectImage, value) && IsInit)
                {
                    OnPropertyChanged();
                    // An empty image name skips the file check and goes straight to CreateOne.
                    if (!_projectImage.IsEmpty())
                    {
                        // The local project image folder is the default; the sync server with id 1
                        // can replace it below.
                        var syncServer = SutDbContext.Db.GetSyncServer(1L);
                        var path = GTAppUtil.GetProjectsImageFolder();
                        if (syncServer?.TxtPath != null)
                        {
                            // The server folder is used only when the server has a TxtPath, is
                            // Active = Yes, and the app status does not hold both Local and
                            // Network. For example, Active = Yes with only Local in the status
                            // switches to the server path.
                            if (syncServer.Active == GTYesNo.Yes && (!(AppContext.AppStatus.Contains(GTAppStates.Local) &&
                                AppContext.AppStatus.Contains(GTAppStates.Network))))
                            {
                                path = GTAppUtil.GetProjectsImageFolder(syncServer.TxtPath, true);
                            }
                        }
                        // The image name is resolved against the absolute folder path, so a
                        // relative sync path is made absolute first.
                        var projectsImageFolder = Path.GetFullPath(path);
                        string imageFileName = GTFileUtil.PathCombine(projectsImageFolder, _projectImage);

                        // If the combined path is invalid or no file exists there, the setter
                        // returns before CreateOne. The property then holds the new name, but
                        // nothing is built from it.
                        if (!imageFileName.IsValidPath() || !File.Exists(imageFileName))
                            return;
                    }

                    // This is reached when the image is empty or the image file exists.
                    new GTCreoProjectBuilder().CreateOne(_tblProject);
                }
            }
        }

        #endregion
    }
}
