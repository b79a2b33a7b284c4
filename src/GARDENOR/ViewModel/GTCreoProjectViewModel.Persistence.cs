/*
 * Loads one Creo project record from the database into view-model properties, copies edited values
 * back into that record once they pass validation, and writes the whole record to the database in
 * Save. The IsInit flag links the steps: FetchData clears it while filling properties and sets it
 * at the end, and both ChangeSetting and Save do nothing until it is set. One command takes a
 * string key and opens the matching folder or image picker, whose result lands in a property. A
 * message subscription reloads the record when group use changes for this project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Api.Enums.SUT;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.Database;
using CreoApp.Install.Enum;
using Database.Model.Templates.System;
using GARDENOR.Core;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.ViewModel;
using Microsoft.Win32;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

public partial class GTCreoProjectViewModel : GTAbstractProjectViewModel<GTCreoProjectToolTipViewModel>, IGTIsSortable
{
    /// <summary>
    /// The handler reloads only when the message names this project's id and the Creo project type.
    /// </summary>
    public GTCreoProjectViewModel() => GTMessenger.Register<GTPrjUseGroupsChangedMessage>(this, ReFetchPrj);

    public string ProjectName { get; set; }

    public bool ProjectNameFocus
    {
        get => _projectNameFocus;
        set
        {
            // While CommentFocus is true, any attempt to change ProjectNameFocus is dropped and no
            // change is raised.
            if (CommentFocus)
                return;
            OnPropertyChanged();
            SetProperty(ref _projectNameFocus, value);
        }
    }

    public string PtcWfCache { get; set; }
    public string PtcWfRoot { get; set; }
    public GTProePathId Release { get; set; }
    public int SortPos { get; set; }

    /// <summary>
    /// The command is built once and cached; CanExecute is always true, and a parameter that is not
    /// one of the listed strings, or not a string at all, matches no case and does nothing.
    /// </summary>
    public ICommand TextBoxButtonCmdWithParameter => TxTBoxButtonCmdWithParameter ??= new GTSimpleCommand
    {
        CanExecuteDelegate = _ => true,
        ExecuteDelegate = x =>
        {
            switch (x as string)
            {
                case "Image":
                    ChangeImage();
                    break;
                case "ApplProjectDir":
                    ChangeProjectFolder();
                    break;
                case "DataDir":
                    ChangeDataFolder();
                    break;
                case "ProeUserDir":
                    ChangeProeUserDir();
                    break;
                case "FixedPath":
                    ChangeFixedCreoPath();
                    break;
                case "WfRoot":
                    ChangeWfRoot();
                    break;
                case "WfCache":
                    ChangeWfCache();
                    break;
                case "AdditionalFiles":
                    ChangeAdditionalFiles();
                    break;
                case "PathToInstall":
                    ChangePathToInstall();
                    break;
            }
        }
    };
    
    private void ChangePathToInstall()
    {
        // A null result means the dialog was cancelled, so PathToInstall keeps its value.
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetUserHome());

        if (folder is null)
            return;

        PathToInstall = folder;
    }

    private void ChangeAdditionalFiles()
    {
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetInstallFolder("parametric"));

        if (folder is null)
            return;

        AdditionalFiles = folder;
    }

    public GTYesNo SyncBeforeProjectStart { get; set; }

    public GTYesNo SyncKey { get; set; }

    public int UseExternalStart { get; set; }

    public bool UseProjectGroups { get; set; }

    public void FetchData(long id)
    {
        // Clearing IsInit first makes ChangeSetting and Save return early while the properties
        // below are assigned one by one.
        IsInit = false;
        _tblProject = new GTCreoDatabase().GetProjectById(id);
        // If no record has this id, nothing is loaded and IsInit stays false, so later edits are
        // neither copied nor saved.
        if (_tblProject is not null)
        {
            ToolTips.SetProject(_tblProject);
            Id = _tblProject.IntProjectId;
            ProjectName = _tblProject.TxtProjectName;
            ApplProjectDir = _tblProject.TxtApplprojectdir;
            DisplayName = _tblProject.TxtApplProiName;
            DataDir = _tblProject.TxtSutData;
            Comment = _tblProject.TxtComment;
            Release = _tblProject.GetCreoRelease();
            AppType = _tblProject.GetCreoType();
            ProeStdKey = _tblProject.TxtProeKey;
            SyncKey = _tblProject.SutSyncProekeys;
            ProeUserDir = _tblProject.TxtProeUserDir;
            ProeDir = _tblProject.TxtProeDir;
            Lang = _tblProject.GetCreoLang();
            FilterCreoLang = _tblProject.FilterCreoLang;
            UseProjectGroups = _tblProject.BlnUseGroups;
            IsLocked = _tblProject.BlnLocked;
            IsHidden = _tblProject.BlnHidden;
            SortPos = _tblProject.SortPos;
            ExternStartCmd = _tblProject.ExternStartCmd;
            ExternStartCmdArgs = _tblProject.ExternStartCmdArgs;
            // A missing external-start value becomes 0.
            UseExternalStart = _tblProject.UseExternStart ?? 0;
            // Both "-1" and an empty ship code are shown as an empty string; for example, a stored
            // "-1" gives MaxVersion "".
            MaxVersion = _tblProject.HighestShipCode.IsEmpty() || _tblProject.HighestShipCode == "-1" ? "" : _tblProject.HighestShipCode;
            MinVersion = _tblProject.LowestShipCode.IsEmpty() || _tblProject.LowestShipCode == "-1" ? "" : _tblProject.LowestShipCode;
            ProjectImage = _tblProject.TxtProjectImage;
            // The loaded bounds are added to the version list if absent, so the current values,
            // including "", are always selectable without creating duplicates.
            if (!_creoVersions.Contains(MaxVersion))
                _creoVersions.Add(MaxVersion);
            if (!_creoVersions.Contains(MinVersion))
                _creoVersions.Add(MinVersion);
            PtcWfCache = _tblProject.PtcWfCache;
            PtcWfRoot = _tblProject.PtcWfRoot;
            MaxBorrowDuration = _tblProject.MaxLicBorrowDuration;
            DefaultBorrowDuration = _tblProject.DefaultLicBorrowDuration;
            SyncBeforeProjectStart = _tblProject.SyncBeforeProjectStart;
            InstallCreo = _tblProject.InstallCreo;
            AdditionalFiles = _tblProject.AdditionalFiles;
            PathToInstall = _tblProject.PathToInstall;
            InstallType = _tblProject.InstallType;
            InstallMethod = _tblProject.InstallMethod;
            // The project's own default license server, the global settings record and the global
            // default license server are each looked up with a fresh database object.
            LicServer = new GTCreoDatabase().GetPtcLicServerById(_tblProject.PtcDefaultLicServer);
            GlobalValues = new GTCreoDatabase().GetSystemEnv(1);
            GlobalLicServer = new GTCreoDatabase().GetPtcLicServerById(GlobalValues.PTCDefaultLicServer);
            InitToolTips(isGlobal: false);
            IsInit = true;
            // This runs after IsInit is set, so a DataDir under the local parametric data folder
            // is reduced to its last folder name and that short form can then flow through
            // ChangeSetting; for example, "<data folder>/proj1" becomes "proj1".
            if (!DataDir.IsEmpty() && DataDir.StartsWith(GTAppUtil.GetDataFolder("parametric")))
                DataDir = Path.GetFileName(DataDir);
        }
    }

    protected override void ChangeSetting(string propertyName)
    {
        // Nothing is copied before loading finishes, when the change is to IsValid (which Validate
        // itself sets), or when validation fails, so the record keeps its last valid values.
        if (!IsInit || propertyName == "IsValid" || !Validate())
            return;
        // Every editable property is copied into the record in memory; only Save writes it to the
        // database.
        _tblProject.TxtProjectName = ProjectName;
        _tblProject.TxtApplprojectdir = ApplProjectDir;
        _tblProject.TxtApplProiName = DisplayName;
        _tblProject.TxtSutData = DataDir;
        _tblProject.TxtComment = Comment;
        _tblProject.SetCreoRelease(Release);
        _tblProject.SetCreoType(AppType);
        _tblProject.TxtProeKey = ProeStdKey;
        _tblProject.SutSyncProekeys = SyncKey;
        _tblProject.TxtProeUserDir = ProeUserDir;
        _tblProject.SetCreoLang(Lang);
        _tblProject.FilterCreoLang = FilterCreoLang;
        _tblProject.BlnUseGroups = UseProjectGroups;
        _tblProject.BlnLocked = IsLocked;
        _tblProject.BlnHidden = IsHidden;
        _tblProject.HighestShipCode = MaxVersion;
        _tblProject.LowestShipCode = MinVersion;
        _tblProject.TxtProjectImage = ProjectImage;
        _tblProject.TxtProeDir = ProeDir;
        _tblProject.PtcWfCache = PtcWfCache;
        _tblProject.PtcWfRoot = PtcWfRoot;
        _tblProject.SortPos = SortPos;
        _tblProject.MaxLicBorrowDuration = MaxBorrowDuration;
        _tblProject.DefaultLicBorrowDuration = DefaultBorrowDuration;
        _tblProject.SyncBeforeProjectStart = SyncBeforeProjectStart;
        // LicServer must be non-null here because its IntId is read.
        _tblProject.PtcDefaultLicServer = LicServer.IntId;
        _tblProject.UseExternStart = UseExternalStart;
        _tblProject.ExternStartCmd = ExternStartCmd;
        _tblProject.ExternStartCmdArgs = ExternStartCmdArgs;
        _tblProject.InstallCreo = InstallCreo;
        _tblProject.AdditionalFiles = AdditionalFiles;
        _tblProject.PathToInstall = PathToInstall;
        _tblProject.InstallType = InstallType;
        _tblProject.InstallMethod = InstallMethod;
    }

    protected override void Save(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Save writes whatever the record currently holds and does no validation of its own.
        if (IsInit)
            new GTCreoDatabase().SaveProject(_tblProject);
    }

    private void ChangeDataFolder()
    {
        // The picker starts in the local parametric data folder, and the chosen path is shortened
        // before being stored.
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("parametric"));
        if (folder == null)
            return;
        DataDir = ShortenDataFolder(folder);
    }

    private void ChangeFixedCreoPath()
    {
        // The picker starts at the current ProeDir, or at the user profile when ProeDir is null;
        // an empty string is not replaced.
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(ProeDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        if (folder == null)
            return;
        ProeDir = folder;
    }

    private void ChangeImage()
    {
        var image = OpenFileDialogForImg();
        // An empty result, such as a cancelled dialog, keeps the current image.
        ProjectImage = image.IsEmpty() ? ProjectImage : image;
    }

    private void ChangeProeUserDir()
    {
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        if (folder == null)
            return;
        ProeUserDir = folder;
    }

    private void ChangeProjectFolder()
    {
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetProjectsFolder("parametric"), true);
        if (folder == null)
            return;
        ApplProjectDir = folder;
    }

    private void ChangeWfCache()
    {
        // As with ProeDir, only a null cache path falls back to the user profile as the start
        // folder.
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(PtcWfCache ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        if (folder == null)
            return;
        PtcWfCache = folder;
    }

    private void ChangeWfRoot()
    {
        var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(PtcWfRoot ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        if (folder == null)
            return;
        PtcWfRoot = folder;
    }

    private void ReFetchPrj(object recipient, GTPrjUseGroupsChangedMessage message)
    {
        // A null message, another project's id, or a non-Creo type is ignored.
        if (message != null && Id == message.PrjId && message.PrjType == GTProjectType.Creo)
            FetchData(message.PrjId);
    }

    private string ShortenDataFolder(string selectedFolder)
    {
        try
        {
            // The main sync server's data path is built from its path, the app system name and
            // "data"; First throws when no server is marked main.
            var mainPath = GTFileUtil.PathCombine(SyncContext.GetSyncServer.First(x => x.IsMain).TxtPath, GTAppUtil.GetAppSystem(), "data");
            // A folder under the main server's data path is stored by its last name only, for
            // example "<main>/data/projA" becomes "projA".
            if (selectedFolder.StartsWith(mainPath))
                return Path.GetFileName(selectedFolder);
        }
        catch
        {
            // ignored
        }

        // A folder under the local parametric data folder is likewise reduced to its last name;
        // any other folder is kept as the full path.
        return selectedFolder.StartsWith(GTAppUtil.GetDataFolder("parametric")) ? Path.GetFileName(selectedFolder) : selectedFolder;
    }

    private void UpdateProjectInRegistry()
    {
        // The registry entry's display name and description are updated in memory only if the
        // registry service exists, but the sort-changed message is sent either way.
        var reg = Ioc.Default.GetService<GTProjectRegistry>();
        if (reg != null)
        {
            var prj = reg.GetById(Id, GTProjectType.Creo);
            prj.DisplayName = DisplayName;
            prj.Description = Comment;
        }
        GTMessenger.Send<GTSortChangedMessage>();
    }

    private bool Validate()
    {
        // IsValid starts true and each failed check sets it false; every check runs, so the
        // database name check is made even when the name is empty.
        IsValid = true;

        if (ProjectName.IsEmpty())
            IsValid = false;

        if (!new GTCreoDatabase().CheckProjectName(ProjectName, false, Id))
            IsValid = false;

        // The project directory, data directory and standard key may be empty, but when set each
        // must pass the path check, while the display name is always required.
        if (!ApplProjectDir.IsEmpty() && !ApplProjectDir.IsValidPath())
            IsValid = false;
        
        if (DisplayName.IsEmpty())
            IsValid = false;

        if (!DataDir.IsEmpty() && !DataDir.IsValidPath())
            IsValid = false;

        if (!ProeStdKey.IsEmpty() && !ProeStdKey.IsValidPath())
            IsValid = false;

        return IsValid;
    }
}
