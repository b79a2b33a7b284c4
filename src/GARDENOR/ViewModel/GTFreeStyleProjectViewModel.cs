/*
 * Backs the editor for one free-style project record. FetchData loads a DTO by id and copies its
 * fields into the properties while _isInit is false. It then sets _isInit, so later edits are
 * written back by ChangeSetting and can rebuild the project through GTFreeStyleProjectBuilder.
 * Name, display name and comment edits also refresh the shared project registry and broadcast a
 * sort-changed message. The indexer supplies validation messages, and a messenger subscription
 * reloads the record when its group setting changes.
 */
using Database.Model.Templates.System;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Core;
using GARDENOR.Core.DApp.FreeStyle.Builder;
using GARDENOR.Shared;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared.ViewModel;
using NLog;
using PostSharp.Patterns.Model;
using Shared;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Input;
using GARDENOR.Messages;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
  [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
  public class GTFreeStyleProjectViewModel : GTGenericProjectAdminViewModel, IGTIsSortable
  {
    /// <summary>
    /// Subscribes ReFetchPrj so this view model reloads when a GTPrjUseGroupsChangedMessage for its
    /// own project arrives.
    /// </summary>
    public GTFreeStyleProjectViewModel() => GTMessenger.Register<GTPrjUseGroupsChangedMessage>(this, ReFetchPrj);

    private string _comment;
    private bool _commentFocus;
    private string _displayName;
    private bool _hidden;
    /// <summary>
    /// Holds the id given to FetchData and is used for registry lookups. IntId comes from the DTO
    /// and is used for message matching and name validation.
    /// </summary>
    private long _id;
    /// <summary>
    /// Stays false while FetchData copies values in. This keeps Hidden, Locked, ProjectImage and
    /// ChangeSetting from rebuilding or saving during loading.
    /// </summary>
    private bool _isInit;
    private bool _locked;
    private string _projectImage;
    private string _projectName;
    private bool _projectNameFocus;
    private GTFreeStyleProjectDto _tblFreeStyleDto;

    #region Setter and Getter

    public string CommandArgs { get; set; }

    public string Comment
    {
      get => _comment;
      set
      {
        // The SetProperty result is ignored, so the registry update and the extra notification run
        // on every assignment, including those made by FetchData.
        SetProperty(ref _comment, value, nameof(Comment));
        UpdateProjectInRegistry();
        OnPropertyChanged(nameof(Comment));
      }
    }

    public bool CommentFocus
    {
      get => _commentFocus;
      set
      {
        // CommentFocus can only change while ProjectNameFocus is false, and the reverse holds in
        // ProjectNameFocus.
        if (!ProjectNameFocus)
          SetProperty(ref _commentFocus, value, nameof(CommentFocus));
      }
    }

    public string DataDir { get; set; }

    public string DisplayName
    {
      get => _displayName;
      set
      {
        SetProperty(ref _displayName, value, nameof(DisplayName));
        UpdateProjectInRegistry();
        OnPropertyChanged(nameof(DisplayName));
      }
    }

    public override string Error => string.Empty;

    public string Executable { get; set; }

    public string ExtractedImage { get; set; }

    public int GroupPos { get; set; }

    public bool Hidden
    {
      get => _hidden;
      set
      {
        // The builder runs only when SetProperty reports a change after loading has finished, so
        // reassigning the same value does nothing more.
        if (!SetProperty(ref _hidden, value, nameof(Hidden)) || !_isInit)
          return;
        OnPropertyChanged(nameof(Hidden));
        new GTFreeStyleProjectBuilder().CreateOne(_tblFreeStyleDto);
      }
    }

    public long IntId { get; set; }

    /// <summary>
    /// Returns a translated error text for an invalid column, or null when the column is valid or
    /// unknown. ProjectDir and DataDir may be empty but must otherwise be valid paths.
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

            // Passes the record's own IntId to CheckProjectName. A false result is reported as an
            // already existing project name.
            if (!new GTFreestyleDatabase().CheckProjectName(ProjectName, false, IntId))
              return GTLangUtil.GetTranslation("Validation_Prj_Already_Exists");

            break;

          case "ProjectDir":
            if (ProjectDir.IsEmpty() ||
                ProjectDir.IsValidPath())
              break;

            return GTLangUtil.GetTranslation("Validation_No_Valid_Path");

          case "DisplayName":
            if (!DisplayName.IsEmpty())
              break;

            return GTLangUtil.GetTranslation("Validation_Required");

          case "DataDir":
            if (DataDir.IsEmpty() ||
                DataDir.IsValidPath())
              break;

            return GTLangUtil.GetTranslation("Validation_No_Valid_Path");

          default:
            return null;
        }

        return null;
      }
    }

    public bool Locked
    {
      get => _locked;
      set
      {
        if (!SetProperty(ref _locked, value, nameof(Locked)) || !_isInit)
          return;
        OnPropertyChanged(nameof(Locked));
        new GTFreeStyleProjectBuilder().CreateOne(_tblFreeStyleDto);
      }
    }

    public string ProjectDir { get; set; }

    public string ProjectImage
    {
      get => _projectImage;
      set
      {
        if (!SetProperty(ref _projectImage, value, nameof(ProjectImage)) || !_isInit)
          return;

        OnPropertyChanged(nameof(ProjectImage));

        // An empty image skips the file check and goes straight to the rebuild. A non-empty one
        // must exist as a file under the resolved image folder, or the method returns without
        // rebuilding.
        if (!_projectImage.IsEmpty())
        {
          var syncServerDto = SutDbContext.Db.GetSyncServer(1);
          var appProjectsImageFolder = GTAppUtil.GetProjectsImageFolder();
          // The sync server's folder replaces the local one only when the server has a path, is
          // active, and the app status lacks Local or Network. For example, Local without Network
          // uses the server folder, while both together keep the local folder.
          if (syncServerDto?.TxtPath != null && syncServerDto.Active == GTYesNo.Yes)
            if (!AppContext.AppStatus.Contains(GTAppStates.Local) ||
                !AppContext.AppStatus.Contains(GTAppStates.Network))
              appProjectsImageFolder = GTAppUtil.GetProjectsImageFolder(syncServerDto.TxtPath, true);

          var appProjectsImageFolderFull = Path.GetFullPath(appProjectsImageFolder);
          var path = GTFileUtil.PathCombine(appProjectsImageFolderFull, _projectImage);
          if (!path.IsValidPath() || !File.Exists(path))
            return;
        }

        new GTFreeStyleProjectBuilder().CreateOne(_tblFreeStyleDto);
      }
    }

    public string ProjectName
    {
      get => _projectName;
      set
      {
        SetProperty(ref _projectName, value, nameof(ProjectName));
        UpdateProjectInRegistry();
        OnPropertyChanged(nameof(ProjectName));
      }
    }

    public bool ProjectNameFocus
    {
      get => _projectNameFocus;
      set
      {
        if (!CommentFocus)
          SetProperty(ref _projectNameFocus, value, nameof(ProjectNameFocus));
      }
    }

    public int SortPos { get; set; }

    /// <summary>
    /// Created on first access and cached in TxTBoxButtonCmdWithParameter. The string parameter
    /// names the field whose chooser opens; a non-string or unmatched parameter does nothing.
    /// </summary>
    public ICommand TextBoxButtonCmdWithParameter =>
    TxTBoxButtonCmdWithParameter ??= new GTSimpleCommand
    {
      CanExecuteDelegate = _ => true,
      ExecuteDelegate = x =>
      {
        if (!(x is string s))
          return;

        if (s == "ProjectImage")
          ChangeImage();
        if (s == "ProjectDir")
          ChangeProjectDir();
        if (s == "DataDir")
          ChangeDataFolder();
        if (s == "Executable")
          ChangeExecutable();
        if (s == "WorkingDir")
          ChangeWorkingDir();
      }
    };

    public bool UseProjectGroup { get; set; }

    public string WorkingDir { get; set; }

    #endregion

    #region Methodes

    /// <summary>
    /// Reads the DTO with the given id; if none is found, the properties keep their old values and
    /// _isInit stays false.
    /// </summary>
    public void FetchData(long id)
    {
      _isInit = false;
      _id = id;
      _tblFreeStyleDto = SutDbContext.Db.GetFreeStyleProjectById(id);

      if (_tblFreeStyleDto != null)
      {
        IntId = _tblFreeStyleDto.IntId;
        Comment = _tblFreeStyleDto.Comment;
        DataDir = _tblFreeStyleDto.DataDir;
        CommandArgs = _tblFreeStyleDto.CommandArgs;
        DisplayName = _tblFreeStyleDto.DisplayName;
        Executable = _tblFreeStyleDto.Executable;
        // These assignments happen while _isInit is false, so their setters skip the builder.
        Hidden = _tblFreeStyleDto.Hidden == GTYesNo.Yes;
        Locked = _tblFreeStyleDto.Locked == GTYesNo.Yes;
        ProjectDir = _tblFreeStyleDto.ProjectDir;
        ProjectName = _tblFreeStyleDto.ProjectName;
        SortPos = _tblFreeStyleDto.SortPos;
        UseProjectGroup = _tblFreeStyleDto.UseProjectGroup == GTYesNo.Yes;
        WorkingDir = _tblFreeStyleDto.WorkingDir;
        ProjectImage = _tblFreeStyleDto.CustomImage;

        _isInit = true;

        // Runs after _isInit is set. A DataDir whose text starts with the application data folder
        // is cut to its last segment, so "<data folder>/Proj" becomes "Proj".
        if (!DataDir.IsEmpty() && DataDir.StartsWith(GTAppUtil.GetDataFolder("application")))
          DataDir = Path.GetFileName(DataDir);
      }
    }

    protected override void ChangeSetting(string propertyName)
    {
      // Writes nothing before loading completes or for the IsValid property.
      if (!_isInit || propertyName == "IsValid")
        return;

      // Copies every editable value back, reading the backing fields for properties that have
      // explicit setters.
      _tblFreeStyleDto.Comment = _comment;
      _tblFreeStyleDto.DataDir = DataDir;
      _tblFreeStyleDto.DisplayName = _displayName;
      _tblFreeStyleDto.Executable = Executable;
      _tblFreeStyleDto.Hidden = _hidden ? GTYesNo.Yes : GTYesNo.No;
      _tblFreeStyleDto.Locked = _locked ? GTYesNo.Yes : GTYesNo.No;
      _tblFreeStyleDto.ProjectDir = ProjectDir;
      _tblFreeStyleDto.ProjectName = _projectName;
      _tblFreeStyleDto.SortPos = SortPos;
      _tblFreeStyleDto.UseProjectGroup = UseProjectGroup ? GTYesNo.Yes : GTYesNo.No;
      _tblFreeStyleDto.WorkingDir = WorkingDir;
      _tblFreeStyleDto.CustomImage = _projectImage;
      _tblFreeStyleDto.CommandArgs = CommandArgs;

      new GTFreestyleDatabase().SaveProject(_tblFreeStyleDto);
    }

    private void ChangeDataFolder()
    {
      var fileName = OpenFolderDialog(GTAppUtil.GetDataFolder("application"));
      if (fileName == null)
        return;
      // Uses the same shortening rule as FetchData: a folder inside the application data folder is
      // stored by its name alone, and any other folder by its full path.
      DataDir = fileName.StartsWith(GTAppUtil.GetDataFolder("application")) ? Path.GetFileName(fileName) : fileName;
    }

    private void ChangeExecutable()
    {
      var fileName = OpenFileDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
      // A null dialog result leaves Executable unchanged; the folder choosers below follow the
      // same rule.
      if (fileName == null)
        return;
      Executable = fileName;
    }

    private void ChangeImage()
    {
      var file = OpenFileDialogForImg();
      // An empty choice reassigns the current image. Because the value is unchanged, the setter
      // does not rebuild.
      ProjectImage = file.IsEmpty()
      ? ProjectImage
      : file;
    }

    private void ChangeProjectDir()
    {
      var folder = OpenFolderDialog(GTAppUtil.GetProjectsFolder("application"), true);
      if (folder == null)
        return;
      ProjectDir = folder;
    }

    private void ChangeWorkingDir()
    {
      var folder = OpenFolderDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
      if (folder == null)
        return;
      WorkingDir = folder;
    }

    private void ReFetchPrj(object recipient, GTPrjUseGroupsChangedMessage message)
    {
      // Ignores null messages, messages for other project types and messages for other ids, then
      // reloads using the message's PrjId.
      if (message != null && IntId == message.PrjId && message.PrjType == GTProjectType.FreeStyle)
        FetchData(message.PrjId);
    }

    /// <summary>
    /// Copies DisplayName and Comment into the registry entry for _id. This is skipped when the
    /// service or the entry is missing, but the sort-changed message is sent in every case.
    /// </summary>
    private void UpdateProjectInRegistry()
    {
      var projectRegistry = Ioc.Default.GetService<GTProjectRegistry>();
      if (projectRegistry != null)
      {
        var connectionFromRegistry = projectRegistry.GetById(_id, GTProjectType.FreeStyle);
        if (connectionFromRegistry != null)
        {
          connectionFromRegistry.DisplayName = DisplayName;
          connectionFromRegistry.Description = Comment;
        }
      }

      GTMessenger.Send<GTSortChangedMessage>();
    }

    #endregion
  }
}
