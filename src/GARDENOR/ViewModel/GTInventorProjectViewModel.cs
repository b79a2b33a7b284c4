/*
 * Loads one Inventor project's database row into bindable properties and writes user edits back.
 * FetchData clears IsInit, copies the row through the property setters, then sets IsInit again, so
 * the IsInit-guarded side effects (registry updates, project rebuilds, saving in ChangeSetting)
 * run only for edits made after loading. Per-field error messages come from the string indexer,
 * and Validate decides whether ChangeSetting saves. A messenger subscription made in the
 * constructor reloads the project when a use-groups change for the same Inventor project arrives.
 * All folder and image pickers go through one command that is keyed by a string parameter.
 */
using Shared.ViewModel;
namespace GARDENOR.ViewModel;

using App_Inventor.DApp.Inventor.Enums;
using Core;
using Core.DApp.Inventor;
using Database.Model.System;
using Database.Model.Templates.System;
using global::Shared.AppStatus;
using global::Shared.DApp;
using global::Shared.DApp.Generic;
using global::Shared.Enums.SUT;
using global::Shared.Extensions;
using global::Shared.i18n;
using global::Shared.Messages;
using global::Shared.Messages.Impl;
using global::Shared.Util;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Inventor.UI.ToolTips;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Messages;
using PostSharp.Patterns.Model;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Input;

/// <summary>
/// <para>Projekt: Gardenor-System</para>
/// <para>Pfad: Gardenor.UI/ViewModel/Inventor/GTInventorProjectViewModel.cs</para>
/// <para>Funktion : View Model für das edtieren der Inventor Projekt - Datenbankwerte.</para>
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed class GTInventorProjectViewModel : GTAbstractProjectViewModel<GTInventorProjectToolTipViewModel>, IGTIsSortable, IGTInvProject, IGTProjectConfiguration, ICloneable
{
    /// <summary>
    /// The subscription is made here, so every instance created through this constructor listens.
    /// ReFetchPrj then drops messages for other projects or other project types.
    /// </summary>
    public GTInventorProjectViewModel() => GTMessenger.Register<GTPrjUseGroupsChangedMessage>(this, ReFetchPrj);

    private string comment;
    /// <summary>
    /// This flag and projectNameFocus lock each other out through their setters, so at most one of
    /// them can become true.
    /// </summary>
    private bool commentFocus;

    private string displayName;

    private short? filterLang;

    private int groupPos;

    private GTInventorLang lang;

    private string projectImage;

    private GTYesNo pdm;

    private bool projectNameFocus;

    private long projectId;

    private int sortPos;

    private short? syncBeforeProjectStart;


    private GTYesNo useGroups;

    private GTYesNo useReadOnlyMode;

    private int? useExternStart;

    private GTInventorVersion version;

    public string Comment
    {
        get => comment;

        set
        {
            // SetProperty returns true only when the value actually changed. The registry update
            // and the extra notification also need IsInit, so the assignment made inside FetchData
            // leaves the registry alone.
            if (SetProperty(ref comment, value) && IsInit)
            {
                UpdateProjectInRegistry();
                OnPropertyChanged(nameof(Comment));
            }
        }
    }

    public bool CommentFocus
    {
        get => commentFocus;

        set
        {
            // While ProjectNameFocus is true, any assignment to CommentFocus is dropped, including
            // resetting it to false.
            if (!ProjectNameFocus)
                SetProperty(ref commentFocus, value);
        }
    }

    public string ContentCenterDir { get; set; }

    public string DataDir { get; set; }

    public string DisplayName
    {
        get => displayName;

        set
        {
            if (SetProperty(ref displayName, value) && IsInit)
            {
                UpdateProjectInRegistry();
                OnPropertyChanged(nameof(DisplayName));
            }
        }
    }

    public string ExternStartCmd { get; set; }

    public string ExternStartCmdArgs { get; set; }

    public short? FilterLang
    {
        get => filterLang;

        // Unlike Comment and DisplayName, this setter notifies on every assignment, even when the
        // value is unchanged and even while FetchData is loading.
        set { filterLang = value; OnPropertyChanged(); }
    }

    public IGTInvSystemEnvs GlobalValues { get; set; }

    public int GroupPos
    {
        get => groupPos;

        // GroupPos raises no change notification, so bound views do not see updates to it.
        set => groupPos = value;
    }

    public string InstallDir { get; set; }


    public GTYesNo IsHidden
    {
        get => this._isHidden;

        set
        {
            // After loading, a real change rebuilds the project through GTInventorProjectBuilder,
            // using the interface view of this instance.
            if (SetProperty(ref this._isHidden, value) && IsInit)
            {
                OnPropertyChanged(nameof(IsHidden));
                new GTInventorProjectBuilder().CreateOne(this.AsInterface());
            }
        }
    }

    public GTYesNo IsLocked
    {
        get => this._isLocked;

        set
        {
            if (SetProperty(ref this._isLocked, value) && IsInit)
            {
                OnPropertyChanged(nameof(IsLocked));
                new GTInventorProjectBuilder().CreateOne(this.AsInterface());
            }
        }
    }

    /// <summary>
    /// Returns a translated message for the four columns handled here. It returns null for valid
    /// values and for any other column name. Each ProjectName lookup queries the database again.
    /// </summary>
    public override string this[string columnName]
    {
        get
        {
            switch (columnName)
            {
                case "ProjectName":
                    if (ProjectName.IsEmpty())
                        return GTLangUtil.GetTranslation("Validation_Required");

                    // The project's own ProjectId is passed along with the name. A false result is
                    // shown as "already exists".
                    if (!new GTInventorDatabase().CheckProjectName(ProjectName, false, ProjectId))
                        return GTLangUtil.GetTranslation("Validation_Prj_Already_Exists");

                    break;

                case "DisplayName":
                    if (DisplayName.IsEmpty())
                        return GTLangUtil.GetTranslation("Validation_Required");

                    break;

                case "ProjectDir":
                    // An empty path is accepted. Only a non-empty path that fails IsValidPath
                    // produces an error. DataDir follows the same rule.
                    if (!ProjectDir.IsEmpty() && !ProjectDir.IsValidPath())
                        return GTLangUtil.GetTranslation("Validation_No_Valid_Path");

                    break;

                case "DataDir":
                    if (!DataDir.IsEmpty() && !DataDir.IsValidPath())
                        return GTLangUtil.GetTranslation("Validation_No_Valid_Path");

                    break;
            }

            return null;
        }
    }

    public GTInventorLang Lang
    {
        get => lang;

        set { lang = value; OnPropertyChanged(); }
    }

    public GTYesNo Pdm
    {
        get => pdm;

        set { pdm = value; OnPropertyChanged(); }
    }

    public string ProjectDir { get; set; }

    public long ProjectId
    {
        get => projectId;

        set => projectId = value;
    }

    public string ProjectImage
    {
        get => this.projectImage;

        set
        {
            if (SetProperty(ref this.projectImage, value) && IsInit)
            {
                OnPropertyChanged(nameof(ProjectImage));

                // An empty image skips the file check and goes straight to the rebuild. A
                // non-empty image name is resolved against the local project image folder, or
                // against the sync server's folder when the condition below holds.
                if (!this.projectImage.IsEmpty())
                {
                    var syncServer = SutDbContext.Db.GetSyncServer(1);
                    var imgDir = GTAppUtil.GetProjectsImageFolder();
                    // The server folder is used when the sync server has a TxtPath, is active, and
                    // the app status is missing Local or Network. For example, a status holding
                    // only Local switches to the server folder, while a status holding both keeps
                    // the local folder.
                    if (syncServer?.TxtPath != null && syncServer.Active == GTYesNo.Yes)
                        if (!AppContext.AppStatus.Contains(GTAppStates.Local) || !AppContext.AppStatus.Contains(GTAppStates.Network))
                            imgDir = GTAppUtil.GetProjectsImageFolder(syncServer.TxtPath, true);
                    var winlocalIngDir = Path.GetFullPath(imgDir);
                    var imgFile = GTFileUtil.PathCombine(winlocalIngDir, this.projectImage);
                    // If the image file is missing, the method returns before the rebuild. The new
                    // value has still been stored and announced at this point.
                    if (!imgFile.IsValidPath() || !File.Exists(imgFile))
                        return;
                }

                new GTInventorProjectBuilder().CreateOne(this.AsInterface());
            }
        }
    }

    public string ProjectName { get; set; }

    public bool ProjectNameFocus
    {
        get => projectNameFocus;

        set
        {
            if (!CommentFocus)
                SetProperty(ref projectNameFocus, value);
        }
    }

    public int SortPos
    {
        get => sortPos;

        set { sortPos = value; OnPropertyChanged(); }
    }

    public string StartupFolder { get; set; }

    public short? SyncBeforeProjectStart
    {
        get => syncBeforeProjectStart;

        set { syncBeforeProjectStart = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// The command is created on first access and cached in TxTBoxButtonCmdWithParameter. It can
    /// always execute. A parameter that is not one of these strings, or not a string at all, does
    /// nothing. "ProeUserDir" edits StartupFolder.
    /// </summary>
    public ICommand TextBoxButtonCmdWithParameter => TxTBoxButtonCmdWithParameter ??= new GTSimpleCommand
    {
        CanExecuteDelegate = _ => true,
        ExecuteDelegate = x =>
    {
        switch (x as string)
        {
            case "Image":
                this.ChangeImage();
                break;

            case "InstallDir":
                this.ChangeInstallDir();
                break;

            case "ProjectDir":
                this.ChangeProjectFolder();
                break;

            case "DataDir":
                this.ChangeDataFolder();
                break;

            case "ProeUserDir":
                this.ChangeStartFolder();
                break;

            case "ContentCenterDir":
                this.ChangeContentCenterFolder();
                break;
        }
    },
    };

    public int? UseExternStart
    {
        get => useExternStart;

        set { useExternStart = value; OnPropertyChanged(); }
    }

    public GTYesNo UseGroups
    {
        get => useGroups;

        set { useGroups = value; OnPropertyChanged(); }
    }

    public GTYesNo UseReadOnlyMode
    {
        get => useReadOnlyMode;

        set { useReadOnlyMode = value; OnPropertyChanged(); }
    }

    public GTInventorVersion Version
    {
        get => version;

        set { version = value; OnPropertyChanged(); }
    }

    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
    public object Clone()
    {
        // MemberwiseClone makes a shallow copy and does not run the constructor. The copy
        // therefore makes no messenger subscription of its own and shares reference-type fields
        // such as GlobalValues.
        return MemberwiseClone();
    }

    public void FetchData(long id)
    {
        // Clearing IsInit first suppresses the setter side effects while the row is copied in.
        IsInit = false;

        var response = new GTInventorDatabase().GetProjectById(id);
        // When no row is found, IsInit stays false, so later edits to this instance neither save
        // nor rebuild.
        if (response == null)
            return;

        ToolTips.SetProject(response);

        ProjectId = response.ProjectId;
        ProjectName = response.ProjectName;
        DisplayName = response.DisplayName;
        Comment = response.Comment;
        SortPos = response.SortPos;
        ProjectImage = response.ProjectImage;
        ProjectDir = response.ProjectDir;
        Version = response.Version;
        UseGroups = response.UseGroups;
        IsLocked = response.IsLocked;
        IsHidden = response.IsHidden;
        InstallDir = response.InstallDir;
        DataDir = response.DataDir;
        ExternStartCmd = response.ExternStartCmd;
        ExternStartCmdArgs = response.ExternStartCmdArgs;
        FilterLang = response.FilterLang;
        SyncBeforeProjectStart = response.SyncBeforeProjectStart;
        UseExternStart = response.UseExternStart;
        Lang = response.Lang;
        StartupFolder = response.StartupFolder;
        UseReadOnlyMode = response.UseReadOnlyMode;
        ContentCenterDir = response.ContentCenterDir;

        GlobalValues = new GTInventorDatabase().GetSystemEnv(1);

        InitToolTips(false);

        IsInit = true;
    }

    protected override void ChangeSetting(string propertyName)
    {
        // Nothing is saved before loading has finished. The name "IsValid" is skipped because
        // Validate writes that same property. Invalid data is silently not saved.
        if (IsInit && propertyName != "IsValid")
            if (Validate())
                SutDbContext.Db.Save(this.AsInterface());
    }

    protected override void Save(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Identity rests on ProjectId alone, and any IGTInvProject with the same id counts as equal.
    /// GetHashCode below uses the same key, so hashing stays consistent with equality.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is not IGTInvProject other)
            return false;

        return ProjectId == other.ProjectId;
    }

    public override int GetHashCode()
    {
        return ProjectId.GetHashCode();
    }

    private GTYesNo _isHidden = GTYesNo.No;

    private GTYesNo _isLocked = GTYesNo.No;

    private void ChangeContentCenterFolder()
    {
        var path = GTGenericProjectAdminViewModel.OpenFolderDialog(ContentCenterDir);
        if (path == null)
            return;

        ContentCenterDir = path;
    }

    private void ChangeDataFolder()
    {
        var path = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("inventor"));
        if (path == null)
            return;

        // If the chosen path starts with the Inventor data folder (a plain string prefix test),
        // only its last segment is stored. For example, picking "D:\Data\inventor\ProjA" with data
        // folder "D:\Data\inventor" stores "ProjA". Any other path is stored in full.
        DataDir = path.StartsWith(GTAppUtil.GetDataFolder("inventor")) ? Path.GetFileName(path) : path;
    }

    private void ChangeImage()
    {
        var result = this.OpenFileDialogForImg();
        // An empty dialog result, such as a cancelled dialog, keeps the current image. Because
        // re-assigning the same value makes SetProperty return false, no rebuild follows.
        ProjectImage = result.IsEmpty() ? ProjectImage : result;
    }

    private void ChangeInstallDir()
    {
        var path = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir);
        if (path == null)
            return;

        InstallDir = path;
    }

    private void ChangeProjectFolder()
    {
        var path = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetProjectsFolder("inventor"), true);
        if (path == null)
            return;

        ProjectDir = path;
    }

    private void ChangeStartFolder()
    {
        var path = GTGenericProjectAdminViewModel.OpenFolderDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        if (path == null)
            return;

        StartupFolder = path;
    }

    private void ReFetchPrj(object recipient, GTPrjUseGroupsChangedMessage message)
    {
        // Reloads only when the message carries this instance's ProjectId and the Inventor project
        // type.
        if (message == null)
            return;

        if (ProjectId != message.PrjId)
            return;

        if (message.PrjType != GTProjectType.Inventor)
            return;

        this.FetchData(message.PrjId);
    }

    private void UpdateProjectInRegistry()
    {
        // The registry is resolved from the CommunityToolkit IoC container. When none is
        // registered, the registry step is skipped, but the sort message is still sent.
        GTProjectRegistry prjRegistry = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTProjectRegistry>();
        if (prjRegistry is not null)
        {
            var prj = prjRegistry.GetById(ProjectId, GTProjectType.Inventor);
            prj.DisplayName = this.DisplayName;
            prj.Description = this.Comment;
        }

        GTMessenger.Send<GTSortChangedMessage>();
    }

    private bool Validate()
    {
        // Every check runs with no early exit, so the database name check happens even when the
        // name is empty. Unlike the indexer, this checks InstallDir and does not check DataDir.
        IsValid = true;

        if (ProjectName.IsEmpty())
            IsValid = false;

        if (!new GTInventorDatabase().CheckProjectName(ProjectName, false, ProjectId))
            IsValid = false;

        if (!ProjectDir.IsEmpty() && !ProjectDir.IsValidPath())
            IsValid = false;

        if (!InstallDir.IsEmpty() && !InstallDir.IsValidPath())
            IsValid = false;

        if (DisplayName.IsEmpty())
            IsValid = false;

        return IsValid;
    }
}
