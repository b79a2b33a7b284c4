/*
 * Backs one SolidWorks project row in an admin grid. FetchData loads the record from
 * GTSolidWorksDatabase while IsInit is false, so the property setters skip their side effects, and
 * then sets IsInit so later edits take effect. After that, DisplayName and Comment edits update
 * the project registry and send a sort-change message, while IsLocked, IsHidden and ProjectImage
 * edits rebuild the project through GTSolidWorksProjectBuilder. ChangeSetting saves the project
 * through SutDbContext once Validate passes, and the indexer supplies per-column error text to the
 * grid.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using App_SolidWorks.DApp.SolidWorks.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using Database.Model.System;
using GARDENOR.Core;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.SolidWorks.UI.ToolTips;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed class GTSolidWorksProjectViewModel : GTAbstractProjectViewModel<GTSolidWorksProjectToolTipViewModel>, IGTIsSortable, IGTSwxProject, IGTProjectConfiguration, ICloneable
{
    /// <summary>
    /// Each instance subscribes itself to use-groups messages at construction; ReFetchPrj then
    /// reloads only when the message names this project.
    /// </summary>
    public GTSolidWorksProjectViewModel() => GTMessenger.Register<GTPrjUseGroupsChangedMessage>(this, ReFetchPrj);

    #region Fields

    /// <summary>
    /// These backing fields belong to the properties whose setters have side effects or focus
    /// rules; the other properties are plain auto-properties.
    /// </summary>
    private string _comment;
    private bool _commentFocus;
    private string _displayName;
    private GTYesNo _isHidden;
    private GTYesNo _isLocked;
    private string _projectImage;
    private bool _projectNameFocus;
    #endregion

    #region PublicProperties

    public string Comment
    {
        get => _comment;
        set
        {
            // SetProperty returns true only for a real change, and IsInit is false while FetchData
            // loads, so loading never writes into the registry.
            if (SetProperty(ref _comment, value) && IsInit)
            {
                UpdateProjectInRegistry();
                OnPropertyChanged();
            }
        }
    }

    //
    // Summary:
    //     Is bind to gird field and used to focus field if validation fails.
    //     Fix for freezing UI when navigating to blank field and using Shift + Tab keys.
    //
    public bool CommentFocus
    {
        get => _commentFocus;
        set
        {
            // Together with the ProjectNameFocus setter, this keeps both flags from being true at
            // once: while one is true, the other cannot be changed at all, not even to false.
            if (!ProjectNameFocus) SetProperty(ref _commentFocus, value);
        }
    }

    public string DataDir { get; set; }

    public string DisplayName
    {
        get => _displayName;
        set
        {
            if (SetProperty(ref _displayName, value) && IsInit)
            {
                UpdateProjectInRegistry();
                OnPropertyChanged();
            }
        }
    }

    public string ExternStartCmd { get; set; }

    public string ExternStartCmdArgs { get; set; }

    public short? FilterLang { get; set; }

    public IGTSwxSystemEnvs GlobalValues { get; set; }

    public int GroupPos { get; set; }

    public string InstallDir { get; set; }

    public GTYesNo IsHidden
    {
        get => _isHidden;
        set
        {
            if (SetProperty(ref _isHidden, value) && IsInit)
            {
                OnPropertyChanged();
                // Any change after loading rebuilds the project from this instance's interface
                // view.
                new GTSolidWorksProjectBuilder().CreateOne(this.AsInterface());
            }
        }
    }

    public GTYesNo IsLocked
    {
        get => _isLocked;
        set
        {
            if (SetProperty(ref _isLocked, value) && IsInit)
            {
                OnPropertyChanged();
                new GTSolidWorksProjectBuilder().CreateOne(this.AsInterface());
            }
        }
    }

    /// <summary>
    /// Returns translated error text for an invalid column and null when it is valid. ProjectName
    /// must be non-empty and pass CheckProjectName, which receives this ProjectId. DisplayName must
    /// be non-empty. ProjectDir and DataDir may be empty but otherwise must be valid paths. Any
    /// other column name returns null.
    /// </summary>
    public override string this[string columnName] => columnName switch
    {
        "ProjectName" => ProjectName.IsEmpty() ? GTLangUtil.GetTranslation("Validation_Required") : (!new GTSolidWorksDatabase().CheckProjectName(ProjectName, false, ProjectId)) ? GTLangUtil.GetTranslation("Validation_Prj_Already_Exists") : null,
        "DisplayName" => DisplayName.IsEmpty() ? GTLangUtil.GetTranslation("Validation_Required") : null,
        "ProjectDir" => (!ProjectDir.IsEmpty() && !ProjectDir.IsValidPath()) ? GTLangUtil.GetTranslation("Validation_No_Valid_Path") : null,
        "DataDir" => (DataDir.IsEmpty() || DataDir.IsValidPath()) ? null : GTLangUtil.GetTranslation("Validation_No_Valid_Path"),
        _ => null,
    };

    public GTSolidWorksLang Lang { get; set; }

    public GTYesNo Pdm { get; set; }

    public string ProjectDir { get; set; }

    public long ProjectId { get; set; }

    public string ProjectImage
    {
        get => _projectImage;
        set
        {
            if (SetProperty(ref _projectImage, value) && IsInit)
            {
                OnPropertyChanged();
                // An empty image skips the file check and goes straight to the rebuild.
                if (!_projectImage.IsEmpty())
                {
                    // Sync server 1 is used only if it exists, has a TxtPath and is active. The
                    // status test is true unless the app status holds both Local and Network, and
                    // only then is the sync server's image folder used.
                    GTSyncServerDto syncServer = SutDbContext.Db.GetSyncServer(1L);
                    string projectsImageFolder = GTAppUtil.GetProjectsImageFolder();
                    if (syncServer?.TxtPath != null && syncServer.Active == GTYesNo.Yes && (!AppContext.AppStatus.Contains(GTAppStates.Local) || !AppContext.AppStatus.Contains(GTAppStates.Network)))
                    {
                        projectsImageFolder = GTAppUtil.GetProjectsImageFolder(syncServer.TxtPath, true);
                    }
                    string imagePath = GTFileUtil.PathCombine(Path.GetFullPath(projectsImageFolder), _projectImage);
                    // If the image file cannot be found, the setter returns without rebuilding,
                    // yet the new value stays in the property.
                    if (!imagePath.IsValidPath() || !File.Exists(imagePath))
                    {
                        return;
                    }
                }
                new GTSolidWorksProjectBuilder().CreateOne(this.AsInterface());
            }
        }
    }

    public string ProjectName { get; set; }

    //
    // Summary:
    //     Is bind to gird field and used to focus field if validation fails.
    //     Fix for freezing UI when navigating to blank field and using Shift + Tab keys.
    //
    public bool ProjectNameFocus
    {
        get => _projectNameFocus;
        set
        {
            if (!CommentFocus) SetProperty(ref _projectNameFocus, value);
        }
    }

    public int SortPos { get; set; }

    public string StartupFolder { get; set; }

    public short? SyncBeforeProjectStart { get; set; }

    /// <summary>
    /// The command is created on first access and cached in TxTBoxButtonCmdWithParameter. Its
    /// string parameter picks which picker opens; "ProeUserDir" sets StartupFolder. A non-string or
    /// unknown parameter does nothing.
    /// </summary>
    public ICommand TextBoxButtonCmdWithParameter => TxTBoxButtonCmdWithParameter ?? (TxTBoxButtonCmdWithParameter = new GTSimpleCommand
    {
        ExecuteDelegate = delegate (object x)
        {
            if (x is string text)
            {
                switch (text)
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
                    case "ProeUserDir":
                        ChangeStartFolder();
                        break;
                }
            }
        },
        CanExecuteDelegate = (object _) => true
    });

    public int? UseExternStart { get; set; }

    public GTYesNo UseGroups { get; set; }

    public GTSolidWorksVersion Version { get; set; }

    #endregion PublicProperties

    #region PublicMethods

    public void FetchData(long id)
    {
        // Clearing IsInit first keeps the setters below from updating the registry or calling the
        // builder while the values load. If no project is found, IsInit stays false, so later
        // edits have no side effects.
        IsInit = false;
        var project = new GTSolidWorksDatabase().GetProjectById(id);
        if (project != null)
        {
            ToolTips.SetProject(project);
            ProjectId = project.ProjectId;
            ProjectName = project.ProjectName;
            DisplayName = project.DisplayName;
            Comment = project.Comment;
            SortPos = project.SortPos;
            ProjectImage = project.ProjectImage;
            ProjectDir = project.ProjectDir;
            Version = project.Version;
            UseGroups = project.UseGroups;
            IsLocked = project.IsLocked;
            IsHidden = project.IsHidden;
            InstallDir = project.InstallDir;
            DataDir = project.DataDir;
            ExternStartCmd = project.ExternStartCmd;
            ExternStartCmdArgs = project.ExternStartCmdArgs;
            FilterLang = project.FilterLang;
            SyncBeforeProjectStart = project.SyncBeforeProjectStart;
            UseExternStart = project.UseExternStart;
            Lang = project.Lang;
            StartupFolder = project.StartupFolder;
            // Global values always come from system env row 1, not from the project record.
            GlobalValues = new GTSolidWorksDatabase().GetSystemEnv(1L);
            InitToolTips(false);
            // Set last, so that only edits made after the load trigger saves and rebuilds.
            IsInit = true;
        }
    }

    public object Clone()
    {
        // The copy is shallow, so GlobalValues and ToolTips are shared with the source. The
        // constructor does not run, so the clone is not registered with the messenger.
        return MemberwiseClone();
    }

    #endregion PublicMethods

    #region Methods

    protected override void ChangeSetting(string propertyName)
    {
        // Persists only after loading and only when Validate passes. Changes to IsValid itself are
        // ignored, since Validate assigns that property.
        if (IsInit && !(propertyName == "IsValid") && Validate())
        {
            SutDbContext.Db.Save(this.AsInterface());
        }
    }

    /// <summary>
    /// Left empty; this type persists through ChangeSetting instead.
    /// </summary>
    protected override void Save(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Identity is the ProjectId alone. A view model with ProjectId 5 equals any IGTSwxProject with
    /// ProjectId 5, whatever its other values, and GetHashCode matches this rule.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is IGTSwxProject iGthSwxProject)
        {
            return ProjectId == iGthSwxProject.ProjectId;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return ProjectId.GetHashCode();
    }

    #endregion

    private void ChangeDataFolder()
    {
        // A null result means the dialog was cancelled, and DataDir keeps its value.
        string text = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("solid_works"), false);
        if (text != null)
        {
            // A folder under the SolidWorks data folder is stored as its last name only; any other
            // folder is stored as a full path. For example, choosing the folder P1 inside the data
            // folder stores "P1".
            DataDir = (text.StartsWith(GTAppUtil.GetDataFolder("solid_works")) ? Path.GetFileName(text) : text);
        }
    }

    private void ChangeImage()
    {
        string text = OpenFileDialogForImg();
        // A cancelled or empty choice reassigns the current value, so SetProperty reports no
        // change and no rebuild runs.
        ProjectImage = (text.IsEmpty() ? ProjectImage : text);
    }

    private void ChangeInstallDir()
    {
        string text = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir, false);
        if (text != null)
        {
            InstallDir = text;
        }
    }

    private void ChangeProjectFolder()
    {
        string text = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetProjectsFolder("solid_works"), true);
        if (text != null)
        {
            ProjectDir = text;
        }
    }

    private void ChangeStartFolder()
    {
        string text = GTGenericProjectAdminViewModel.OpenFolderDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
        if (text != null)
        {
            StartupFolder = text;
        }
    }

    private void ReFetchPrj(object recipient, GTPrjUseGroupsChangedMessage message)
    {
        // Reloads only for messages with this ProjectId and the SolidWorks project type; a null
        // message is ignored.
        if (message != null && ProjectId == message.PrjId && message.PrjType == GTProjectType.SolidWorks)
        {
            FetchData(message.PrjId);
        }
    }

    private void UpdateProjectInRegistry()
    {
        // The registry comes from the IoC container and may be absent. In that case only the
        // sort-change message is sent.
        GTProjectRegistry gTProjectRegistry = Ioc.Default.GetService<GTProjectRegistry>();
        if (gTProjectRegistry != null)
        {
            IGTGenericProject gTGenericProject = gTProjectRegistry.GetById(ProjectId, GTProjectType.SolidWorks);
            // The registry entry keeps DisplayName and Comment, the latter as its Description, in
            // step with this view model.
            gTGenericProject.DisplayName = DisplayName;
            gTGenericProject.Description = Comment;
        }
        GTMessenger.Send<GTSortChangedMessage>();
    }

    private bool Validate()
    {
        // Starts as valid, and each failing rule clears the flag. These rules mirror the indexer,
        // but here InstallDir is checked and DataDir is not.
        IsValid = true;
        if (ProjectName.IsEmpty() || !new GTSolidWorksDatabase().CheckProjectName(ProjectName, false, ProjectId))
        {
            IsValid = false;
        }
        if (!ProjectDir.IsEmpty() && !ProjectDir.IsValidPath())
        {
            IsValid = false;
        }
        if (!InstallDir.IsEmpty() && !InstallDir.IsValidPath())
        {
            IsValid = false;
        }
        if (DisplayName.IsEmpty())
        {
            IsValid = false;
        }
        return IsValid;
    }
}
