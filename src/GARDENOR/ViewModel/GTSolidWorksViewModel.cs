/*
 * Holds one record of SolidWorks system-environment settings for editing, loads it in FetchData
 * and writes it back to the database through ChangeSetting. FetchData clears IsInit, copies every
 * value from the stored record, picks the global values record, sets up tool tips and only then
 * sets IsInit, so values assigned while loading are not saved back. ChangeSetting saves only after
 * loading, and only while Validate passes. Validate and the indexer share one rule: a non-empty
 * InstallDir must be a valid path. A single command takes a property name and opens a folder
 * dialog whose result goes through the notifying setters.
 */
using AutoMapper;

using Database.Model.System;
using Database.Model.Templates.System;

using GARDENOR.Shared.DApp.SolidWorks.UI.ToolTips;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;

using PostSharp.Patterns.Model;

using Shared.Extensions;
using Shared.i18n;
using Shared.Util;

using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

/// <summary>
/// Explicitly written properties are excluded from the aspect, which is why the field-backed setters
/// here raise their own change (and so reach ChangeSetting); the ids and referenced records raise none.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed class GTSolidWorksViewModel : GTAbstractProjectViewModel<GTSolidWorksToolTipViewModel>,
IGTSwxSystemEnvs, IGTHasStandardSystemEnvs {

    /// <summary>
    /// Translation key looked up by the indexer when InstallDir fails the path check.
    /// </summary>
    private const string ValidationNoValidPath = "Validation_No_Valid_Path";

    /// <summary>
    /// Created on the first read of TextBoxButtonCmdWithParameter and reused after that.
    /// </summary>
    private GTSimpleCommand? _txTBoxButtonCmdWithParameter;

    private global::Shared.Enums.SUT.GTYesNo  _CopySldReg;
    private string                             _Data            = default!;
    private string                             _DefaultLicBorrowDuration = default!;
    private global::Shared.Enums.SUT.GTYesNo  _DelConfigCurrentUser;
    private global::Shared.Enums.SUT.GTYesNo  _EnableStopBatches;
    /// <summary>
    /// Assigned in FetchData: record 1 for any other id, or a fresh default record when this record
    /// is itself id 1.
    /// </summary>
    private IGTSwxSystemEnvs                   _GlobalValues = default!;
    private long                               _Id;
    private string                             _InstallDir      = default!;
    private App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksLang _Lang;
    private int?                               _MaxLicBorrowDuration;
    private global::Shared.Enums.SUT.GTYesNo  _ShowLics;
    private global::Shared.Enums.SUT.GTYesNo  _FilterLang;
    private global::Shared.Enums.SUT.GTYesNo  _GetUsedBy;
    private IGTStandardSystemEnvs              _StandardSystemEnvs = default!;
    private string                             _StartupFolder   = default!;
    private global::Shared.Enums.SUT.GTYesNo  _SyncBeforeProjectStart;
    private long                               _SystemEnvId;
    private int?                               _TimeoutFlexNetServer;
    private string                             _UserConfigDir     = default!;
    private string                             _UserConfigSldreg  = default!;
    private string                             _Error = default!;


    public global::Shared.Enums.SUT.GTYesNo CopySldReg {
        get => _CopySldReg;
        set { _CopySldReg = value; OnPropertyChanged(); }
    }


    public string Data {
        get => _Data;
        set { _Data = value; OnPropertyChanged(); }
    }


    public string DefaultLicBorrowDuration {
        get => _DefaultLicBorrowDuration;
        set { _DefaultLicBorrowDuration = value; OnPropertyChanged(); }
    }


    public global::Shared.Enums.SUT.GTYesNo DelConfigCurrentUser {
        get => _DelConfigCurrentUser;
        set { _DelConfigCurrentUser = value; OnPropertyChanged(); }
    }


    public global::Shared.Enums.SUT.GTYesNo EnableStopBatches {
        get => _EnableStopBatches;
        set { _EnableStopBatches = value; OnPropertyChanged(); }
    }

    /// <inheritdoc />
    public override string Error => _Error;


    public global::Shared.Enums.SUT.GTYesNo FilterLang {
        get => _FilterLang;
        set { _FilterLang = value; OnPropertyChanged(); }
    }


    public global::Shared.Enums.SUT.GTYesNo GetUsedBy {
        get => _GetUsedBy;
        set { _GetUsedBy = value; OnPropertyChanged(); }
    }


    /// <summary>
    /// Raises no change, so assigning it in FetchData never reaches ChangeSetting.
    /// </summary>
    public IGTSwxSystemEnvs GlobalValues {
        get => _GlobalValues;
        set => _GlobalValues = value;
    }


    public long Id {
        get => _Id;
        set => _Id = value;
    }


    public string InstallDir {
        get => _InstallDir;
        set { _InstallDir = value; OnPropertyChanged(); }
    }

    /// <inheritdoc />
    public override string this[string columnName] {
        // Only InstallDir is checked. An empty value passes, and so does any value that
        // IsValidPath accepts; only a non-empty, invalid path yields the translated message.
        get {
            if (columnName == nameof(InstallDir)) {
                if (!InstallDir.IsEmpty() && !InstallDir.IsValidPath()) {
                    return GTLangUtil.GetTranslation(ValidationNoValidPath);
                }
            }

            // Null means no error for this column; every other column always gets null.
            return null!;
        }
    }


    public App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksLang Lang {
        get => _Lang;
        set { _Lang = value; OnPropertyChanged(); }
    }


    public int? MaxLicBorrowDuration {
        get => _MaxLicBorrowDuration;
        set { _MaxLicBorrowDuration = value; OnPropertyChanged(); }
    }


    public global::Shared.Enums.SUT.GTYesNo ShowLics {
        get => _ShowLics;
        set { _ShowLics = value; OnPropertyChanged(); }
    }


    public IGTStandardSystemEnvs StandardSystemEnvs {
        get => _StandardSystemEnvs;
        set => _StandardSystemEnvs = value;
    }


    public string StartupFolder {
        get => _StartupFolder;
        set { _StartupFolder = value; OnPropertyChanged(); }
    }


    public global::Shared.Enums.SUT.GTYesNo SyncBeforeProjectStart {
        get => _SyncBeforeProjectStart;
        set { _SyncBeforeProjectStart = value; OnPropertyChanged(); }
    }


    public long SystemEnvId {
        get => _SystemEnvId;
        set => _SystemEnvId = value;
    }


    public ICommand TextBoxButtonCmdWithParameter =>
        _txTBoxButtonCmdWithParameter ??= new GTSimpleCommand {
            CanExecuteDelegate = _ => true,
            ExecuteDelegate = x => {
                // Non-string parameters, and names that match no case below, do nothing.
                if (x is not string a) {
                    return;
                }

                switch (a) {
                    case nameof(InstallDir):
                        ChangeInstallDir();
                        break;

                    case nameof(StartupFolder):
                        ChangeStartupDir();
                        break;

                    // A literal name rather than nameof: the property it fills is Data.
                    case "DataDir":
                        ChangeDataDir();
                        break;

                    case nameof(UserConfigDir):
                        ChangeUserConfigDir();
                        break;
                }
            }
        };


    public int? TimeoutFlexNetServer {
        get => _TimeoutFlexNetServer;
        set { _TimeoutFlexNetServer = value; OnPropertyChanged(); }
    }


    public string UserConfigDir {
        get => _UserConfigDir;
        set { _UserConfigDir = value; OnPropertyChanged(); }
    }


    public string UserConfigSldreg {
        get => _UserConfigSldreg;
        set { _UserConfigSldreg = value; OnPropertyChanged(); }
    }


    /// <summary>
    /// Returns this instance unchanged; no value is reset here.
    /// </summary>
    public IGTSwxSystemEnvs SetToDefault() => this;


    /// <inheritdoc />
    protected override void ChangeSetting(string propertyName) {
        // Validate assigns IsValid itself, so a change to IsValid is skipped here. Saving also
        // waits until IsInit is set and stops while InstallDir is invalid.
        if (IsInit && propertyName != nameof(IsValid) && Validate()) {
            SutDbContext.Db.Save(this.AsInterface());
        }
    }

    /// <inheritdoc />
    protected override void Save(object? sender, PropertyChangedEventArgs e) {
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) {
        // Any object that does not implement IGTSwxSystemEnvs is unequal (default is false).
        if (obj is not IGTSwxSystemEnvs a) {
            return default;
        }

        // Only Id is compared, so two instances with the same Id are equal even when their
        // settings differ.
        return Id == a.Id;
    }


    public void FetchData(long id, global::Shared.DB.Enums.GTAccessGroupType type) {
        // Cleared first so that the setter calls below, which raise changes, do not save the
        // values that were just read.
        IsInit = false;
        var aOb = SutDbContext.Db.GetSystemEnv<IGTSwxSystemEnvs>(id);

        // When no record exists for id, nothing is copied and IsInit stays false, so later edits
        // are never saved.
        if (aOb is not null) {
            Id = aOb.Id;
            SystemEnvId = aOb.SystemEnvId;
            StandardSystemEnvs = aOb.StandardSystemEnvs;
            InstallDir = aOb.InstallDir;
            UserConfigDir = aOb.UserConfigDir;
            UserConfigSldreg = aOb.UserConfigSldreg;
            DelConfigCurrentUser = aOb.DelConfigCurrentUser;
            EnableStopBatches = aOb.EnableStopBatches;
            Lang = aOb.Lang;
            StartupFolder = aOb.StartupFolder;
            SyncBeforeProjectStart = aOb.SyncBeforeProjectStart;
            CopySldReg = aOb.CopySldReg;
            Data = aOb.Data;
            TimeoutFlexNetServer = aOb.TimeoutFlexNetServer;
            ShowLics = aOb.ShowLics;
            GetUsedBy = aOb.GetUsedBy;
            DefaultLicBorrowDuration = aOb.DefaultLicBorrowDuration;
            MaxLicBorrowDuration = aOb.MaxLicBorrowDuration;
            FilterLang = aOb.FilterLang;

            // Record 1 serves as the global values for every other record; record 1 itself gets a
            // new default record instead.
            if (id != 1) {
                GlobalValues = SutDbContext.Db.GetSystemEnv<IGTSwxSystemEnvs>(1);
            } else {
                GlobalValues = new global::Shared.DB.Model.GTTblSwxSystemEnv().AsInterface();
                GlobalValues.SetToDefault();
            }

            // Tells the tool tips whether the record being shown is the global one.
            InitToolTips(id == 1);

            // Set last, so only edits made after loading reach the database.
            IsInit = true;
        }
    }

    /// <inheritdoc />
    public override int GetHashCode() {
        // Uses Id alone, to match Equals.
        long aI = Id;
        return aI.GetHashCode();
    }


    #region Methods

    private void ChangeDataDir() {
        // The dialog opens in the solid_works data folder. When the chosen path starts with that
        // folder, only its last name is stored; for example, picking a folder named Proj inside it
        // stores "Proj". Any other path is stored in full.
        var aS = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("solid_works"));

        // A null result leaves Data unchanged.
        if (aS != null) {
            Data = aS.StartsWith(GTAppUtil.GetDataFolder("solid_works")) ? Path.GetFileName(aS) : aS;
        }
    }


    private void ChangeInstallDir() {
        // Only a null InstallDir falls back to the user profile folder; an empty string is passed
        // to the dialog as it is.
        var aS = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

        // A null result keeps the current InstallDir.
        if (aS != null) {
            InstallDir = aS;
        }
    }


    private void ChangeStartupDir() {
        // Follows the same pattern as ChangeInstallDir, starting from StartupFolder or the user
        // profile.
        var aS = GTGenericProjectAdminViewModel.OpenFolderDialog(StartupFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

        if (aS != null) {
            StartupFolder = aS;
        }
    }
    private void ChangeUserConfigDir() {
        // Follows the same pattern, starting from UserConfigDir or the user profile.
        var aS = GTGenericProjectAdminViewModel.OpenFolderDialog(UserConfigDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

        if (aS != null) {
            UserConfigDir = aS;
        }
    }

    /// <summary>
    /// Applies the same InstallDir rule as the indexer, stores the outcome in IsValid and returns
    /// it. IsValid is set to true first, so an earlier failure does not persist once the path is
    /// fixed.
    /// </summary>
    private bool Validate() {
        IsValid = true;

        if (!InstallDir.IsEmpty() && !InstallDir.IsValidPath()) {
            IsValid = false;
        }
        return IsValid;
    }

    #endregion
}
