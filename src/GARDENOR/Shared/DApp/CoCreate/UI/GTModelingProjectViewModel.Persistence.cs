/*
 * Lets the user edit one modeling project record. FetchData loads the database row into bindable
 * properties and sets IsInit only once loading is done. ChangeSetting copies the properties back
 * onto the held row, but only when Validate passes, and Save writes that held row to the database.
 * Folder and image pickers are reached through ApplyFolderChange by a string key; each opens a
 * dialog and assigns the matching property. A messenger registration reloads the record when a
 * group-use change arrives for this same modeling project.
 */
using App_CED.Database;
using App_CED.DApp.CoCreate.Enum;
using GARDENOR.Core;
using GARDENOR.Messages;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.ViewModel;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using CommunityToolkit.Mvvm.DependencyInjection;

#pragma warning disable CS8524, SYSLIB0011, CS0213, SYSLIB0014, SYSLIB0021, SYSLIB0004, CA1416, CS8604, CS8602, CS8625, CS0219, CS0168, IDE0060

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
{
    /// <summary>
    /// Every instance registers for group-use change messages; ReFetchPrj does the filtering, so a
    /// message about another project or another project type is ignored.
    /// </summary>
    public GTModelingProjectViewModel() => GTMessenger.Register<GTPrjUseGroupsChangedMessage>(this, ReFetchPrj);

    #region [◆] Variables
    private string _wmdtProfile;
    private string _wmdtDir;
    private string _wmdtDirCustom;
    private string _wgmHome;
    private string _workDir;
    private GTYesNo _useTsPro;
    private GTYesNo _useProjectGroups;
    #endregion
    #region [◆] Properties
    public string WorkDir { get => _workDir; set { _workDir = value; OnPropertyChanged(); } }
    public GTYesNo UseProjectGroups { get => _useProjectGroups; set { _useProjectGroups = value; OnPropertyChanged(); } }
    /// <summary>
    /// Unlike the neighbouring properties, this one raises no property change notification when
    /// assigned.
    /// </summary>
    public string UserDir { get; set; }
    public GTYesNo UseTsPro { get => _useTsPro; set { _useTsPro = value; OnPropertyChanged(); } }
    public string WmdtProfile { get => _wmdtProfile; set { _wmdtProfile = value; OnPropertyChanged(); } }
    public string WmdtDir { get => _wmdtDir; set { _wmdtDir = value; OnPropertyChanged(); } }
    public string WmdtDirCustom { get => _wmdtDirCustom; set { _wmdtDirCustom = value; OnPropertyChanged(); } }
    public string WgmHome { get => _wgmHome; set { _wgmHome = value; OnPropertyChanged(); } }
    #endregion
    #region [◆] Initialize
    public void FetchData(long id)
    {
        // ChangeSetting and Save both do nothing while IsInit is false, so the many property
        // assignments below neither copy values back nor write to the database during loading.
        IsInit = false;
        _tblProject = new GTCedDatabase().GetProjectById(id);
        // When no project matches the id, no property is assigned and IsInit stays false, so later
        // edits are neither copied to the row nor saved.
        if (_tblProject != null)
        {
            ToolTips.SetProject(_tblProject);
            Id = _tblProject.Id;
            ProjectName = _tblProject.Name;
            DisplayName = _tblProject.DisplayName;
            WorkDir = _tblProject.WorkDir;
            Comment = _tblProject.Comment;
            Release = _tblProject.Version;
            InstallDir = _tblProject.InstallDir;
            UseProjectGroups = _tblProject.UseGroups;
            IsLocked = _tblProject.Locked;
            IsHidden = _tblProject.Hidden;
            SortPos = _tblProject.SortPos;
            ProjectImage = _tblProject.ProjectImage;
            SyncBeforeProjectStart = _tblProject.SyncBeforeProjectStart;
            ProjectDir = _tblProject.ProjectDir;
            UserDir = _tblProject.UserDir;
            Lang = _tblProject.Lang;
            CorpDir = _tblProject.CorpDir;
            SiteDir = _tblProject.SiteDir;
            LicenseServer = _tblProject.LicServer;
            ShowLics = _tblProject.ShowLics;
            LicensesGetUsedBy = _tblProject.GetUsedBy;
            TimeoutLicenseServer = _tblProject.TimeoutLicServer;
            UseTsPro = _tblProject.UseTsPro;
            TsProDir = _tblProject.TsProDir;
            SolidPowerParts = _tblProject.SolidPowerParts;
            UsePdm = _tblProject.UsePdm;
            WmdtProfile = _tblProject.WmdtProfile;
            WmdtDir = _tblProject.WmdtDir;
            WmdtDirCustom = _tblProject.WmdtDirCustom;
            WgmHome = _tblProject.WgmHome;
            GlobalValues = new GTCedDatabase().GetSystemEnv(1L);
            var langs = _tblProject.GetSelectableLangs();
            // A new collection replaces the previous one on every fetch instead of being refilled.
            SelectableLangs = new ObservableCollection<string>(langs);
            InitToolTips(false);
            // Set last, after every property and the tooltips are in place, so edits only take
            // effect on a fully loaded record.
            IsInit = true;
        }
    }
    #endregion
    #region [◇] Setting
    protected override void ChangeSetting(string propertyName)
    {
        if (IsInit)
        {
            // Validate itself assigns IsValid, so a change to IsValid is skipped here; reacting to
            // it would run Validate again.
            if (propertyName != "IsValid")
            {
                // When validation fails nothing is copied, and the row keeps its last valid
                // values; a following Save writes those values, not the invalid input.
                if (Validate())
                {
                    _tblProject.Name = ProjectName;
                    _tblProject.WorkDir = WorkDir;
                    _tblProject.DisplayName = DisplayName;
                    _tblProject.Comment = Comment;
                    _tblProject.Version = Release;
                    _tblProject.UseGroups = UseProjectGroups;
                    _tblProject.Locked = IsLocked;
                    _tblProject.Hidden = IsHidden;
                    _tblProject.ProjectImage = ProjectImage;
                    _tblProject.InstallDir = InstallDir;
                    _tblProject.SortPos = SortPos;
                    _tblProject.SyncBeforeProjectStart = SyncBeforeProjectStart;
                    _tblProject.ProjectDir = ProjectDir;
                    _tblProject.UserDir = UserDir;
                    _tblProject.Lang = Lang;
                    _tblProject.LicServer = LicenseServer;
                    _tblProject.ShowLics = ShowLics;
                    _tblProject.GetUsedBy = LicensesGetUsedBy;
                    _tblProject.TimeoutLicServer = TimeoutLicenseServer;
                    _tblProject.CorpDir = CorpDir;
                    _tblProject.SiteDir = SiteDir;
                    _tblProject.UseTsPro = UseTsPro;
                    _tblProject.TsProDir = TsProDir;
                    _tblProject.SolidPowerParts = SolidPowerParts;
                    _tblProject.UsePdm = UsePdm;
                    _tblProject.WmdtProfile = WmdtProfile;
                    _tblProject.WmdtDir = WmdtDir;
                    _tblProject.WmdtDirCustom = WmdtDirCustom;
                    _tblProject.WgmHome = WgmHome;
                }
            }
        }
    }
    #endregion
    #region [◇] Save
    /// <summary>
    /// The signature matches a PropertyChanged handler. It writes the whole held row, not just the
    /// changed field, using a new database object on each call.
    /// </summary>
    protected override void Save(object sender, PropertyChangedEventArgs e)
    {
        if (IsInit)
        {
            new GTCedDatabase().SaveProject(_tblProject);
        }
    }
    #endregion
    #region [◇] Change Action
    private void ChangeCorpFolder()
    {
        // A folder picked inside the apps base folder is stored by its last path segment only. For
        // example, with base C:\Apps, picking C:\Apps\Corp1 stores Corp1 and picking
        // C:\Apps\Corp1\Sub stores Sub. Any folder outside the base is stored as its full path.
        var baseFolder = GTAppUtil.GetAppsFolder("elements_direct");
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(baseFolder, false);
        if (dir != null)
        {
            CorpDir = dir.StartsWith(baseFolder) ? System.IO.Path.GetFileName(dir) : dir;
        }
    }
    private void ChangeImage()
    {
        var image = OpenFileDialogForImg();
        // An empty result from the dialog keeps the current image.
        ProjectImage = image.IsEmpty() ? ProjectImage : image;
    }
    private void ChangeInstallDir()
    {
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir, false);
        if (dir != null)
        {
            InstallDir = dir;
        }
    }
    private void ChangeProjectFolder()
    {
        var baseFolder = GTAppUtil.GetProjectsFolder("elements_direct");
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(baseFolder, true);
        if (dir != null)
        {
            ProjectDir = dir;
        }
    }
    private void ChangeSiteFolder()
    {
        // Same rule as the corp folder, but against the data base folder: inside it only the final
        // segment is kept, outside it the full path.
        var baseFolder = GTAppUtil.GetDataFolder("elements_direct");
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(baseFolder, false);
        if (dir != null)
        {
            SiteDir = dir.StartsWith(baseFolder) ? System.IO.Path.GetFileName(dir) : dir;
        }
    }
    private void ChangeSolidPowerParts()
    {
        // The data folder is only the fallback start location when the value is null. An empty
        // string is not null, so it is passed to the dialog as it is.
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(SolidPowerParts ?? GTAppUtil.GetDataFolder("elements_direct"), false);
        if (dir != null)
        {
            SolidPowerParts = dir;
        }
    }
    private void ChangeTsProDir()
    {
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(TsProDir ?? GTAppUtil.GetDataFolder("elements_direct"), false);
        if (dir != null)
        {
            TsProDir = dir;
        }
    }
    private void ChangeUserFolder()
    {
        // Starts at the user profile folder when no user directory is set yet. A cancelled dialog
        // returns null and leaves the value unchanged.
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(UserDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
        if (dir != null)
        {
            UserDir = dir;
        }
    }
    private void ChangeWgmHome()
    {
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(WgmHome ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
        if (dir != null)
        {
            WgmHome = dir;
        }
    }
    private void ChangeWmdtDir()
    {
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(WmdtDir ?? GTAppUtil.GetDataFolder("elements_direct"), false);
        if (dir != null)
        {
            WmdtDir = dir;
        }
    }
    private void ChangeWmdtDirCustom()
    {
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(WmdtDirCustom ?? GTAppUtil.GetDataFolder("elements_direct"), false);
        if (dir != null)
        {
            WmdtDirCustom = dir;
        }
    }
    private void ChangeWorkDir()
    {
        var dir = GTGenericProjectAdminViewModel.OpenFolderDialog(WorkDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
        if (dir != null)
        {
            WorkDir = dir;
        }
    }
    #endregion
    #region [◇] Events
    private void ReFetchPrj(object recipient, GTPrjUseGroupsChangedMessage message)
    {
        // Reloading goes through FetchData, which clears IsInit while it refills the properties.
        // The reload happens only for a non-null message whose id equals this project and whose
        // type is Modeling.
        if (message != null)
        {
            if (Id == message.PrjId)
            {
                if (message.PrjType == GTProjectType.Modeling)
                {
                    FetchData(message.PrjId);
                }
            }
        }
    }
    #endregion
    #region [◇] Wzw
    private void UpdateProjectInRegistry()
    {
        // The registry may not be registered with the container; in that case only the sort change
        // message is sent.
        var prjs = Ioc.Default.GetService<GTProjectRegistry>();
        if (prjs != null)
        {
            // Copies the current display name and comment onto the registry entry for this
            // modeling project.
            var curr = prjs.GetById(Id, GTProjectType.Modeling);
            curr.DisplayName = DisplayName;
            curr.Description = Comment;
        }
        // Sent whether or not the registry was found.
        GTMessenger.Send<GTSortChangedMessage>();
    }
    private bool Validate()
    {
        // Starts valid, and every failing check clears the flag. There is no early exit, so all
        // checks run, including the database name check. For example, an empty DisplayName with
        // everything else correct still returns false.
        IsValid = true;
        if (ProjectName.IsEmpty()) { IsValid = false; }
        // The name must pass the database check for the modeling type. The current Id and false
        // are passed along with it.
        if (new GTCedDatabase().CheckProjectName(ProjectName, GTCedType.Modeling, false, Id) == false) { IsValid = false; }
        // The directory fields are checked only when non-empty, so a blank directory is accepted
        // and only a filled-in invalid path fails.
        if (ProjectDir.IsEmpty() == false && ProjectDir.IsValidPath() == false) { IsValid = false; }
        if (TsProDir.IsEmpty() == false && TsProDir.IsValidPath() == false) { IsValid = false; }
        if (SolidPowerParts.IsEmpty() == false && SolidPowerParts.IsValidPath() == false) { IsValid = false; }
        if (WmdtDir.IsEmpty() == false && WmdtDir.IsValidPath() == false) { IsValid = false; }
        if (WmdtDirCustom.IsEmpty() == false && WmdtDirCustom.IsValidPath() == false) { IsValid = false; }
        if (WgmHome.IsEmpty() == false && WgmHome.IsValidPath() == false) { IsValid = false; }
        if (UserDir.IsEmpty() == false && UserDir.IsValidPath() == false) { IsValid = false; }
        if (InstallDir.IsEmpty() == false && InstallDir.IsValidPath() == false) { IsValid = false; }
        if (WorkDir.IsEmpty() == false && WorkDir.IsValidPath() == false) { IsValid = false; }
        if (CorpDir.IsEmpty() == false && CorpDir.IsValidPath() == false) { IsValid = false; }
        if (SiteDir.IsEmpty() == false && SiteDir.IsValidPath() == false) { IsValid = false; }
        if (DisplayName.IsEmpty()) { IsValid = false; }
        return IsValid;
    }
    #endregion
    #region [◇] Commands
    /// <summary>
    /// Receives the command parameter. A non-string parameter or an unknown key does nothing; each
    /// known key runs the handler that opens the matching picker.
    /// </summary>
    private void ApplyFolderChange(object x)
    {
        if (x is string)
        {
            switch (x)
            {
                case "Image": ChangeImage(); break;
                case "ProjectDir": ChangeProjectFolder(); break;
                case "InstallDir": ChangeInstallDir(); break;
                case "CorpDir": ChangeCorpFolder(); break;
                case "SiteDir": ChangeSiteFolder(); break;
                case "UserDir": ChangeUserFolder(); break;
                case "WorkDir": ChangeWorkDir(); break;
                case "TsProDir": ChangeTsProDir(); break;
                case "SolidPowerParts": ChangeSolidPowerParts(); break;
                case "WmdtDir": ChangeWmdtDir(); break;
                case "WmdtDirCustom": ChangeWmdtDirCustom(); break;
                case "WgmHome": ChangeWgmHome(); break;
                default: break;
            }
        }
    }
    #endregion
}
