using GARDENOR.Shared;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using System;
using System.IO;
using System.Windows.Input;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Util;
using Shared.DB.Model;
using Shared.i18n;
using Database.Model;
using Database.Model.System;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// View model for the sync server settings.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTSyncServerViewModel : GARDENOR.Shared.ViewModel.GTAbstractSyncServerViewModel
    {
        private ICommand _txTBoxButtonCmdWithParameter;

        /// <summary>
        /// Gets or sets the checksum check.
        /// </summary>
        /// <value>The checksum check.</value>
        public GTYesNo ChecksumCheck { get; set; }

        /// <summary>
        /// Gets or sets the destination.
        /// </summary>
        /// <value>The destination.</value>
        public string Destination { get; set; }


        /// <summary>
        ///     Gets an error message indicating what is wrong with this object.
        /// </summary>

        public override string Error => string.Empty;

        /// <summary>
        /// Gets or sets the global destination.
        /// </summary>
        public string GlobalDestination { get; set; }


        /// <summary>
        /// Gets or sets the global interval
        /// </summary>
        public int GlobalInterval { get; set; }

        /// <summary>
        /// Gets or sets the global values.
        /// </summary>
        public IGTStandardSystemEnvs GlobalValues { get; set; }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>The interval.</value>
        public int? Interval { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is editable.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is an subgroup.
        /// </summary>
        public bool IsSubGroup { get; set; }

        /// <summary>
        ///     Gets the element with the given name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>System.String.</returns>
        public override string this[string columnName]
        {
            get
            {
                // Interval rules only apply while sync is active; with sync off any interval
                // passes.
                if (SyncActive == GTYesNo.Yes)
                {
                    if (columnName == "Interval")
                    {

                        // Only the global entry (Id 1) requires a non-zero interval; a group may
                        // leave it at 0.
                        if (Interval == 0 && TblSystemEnv.Id == 1L)
                        {
                            return GTLangUtil.GetTranslation("Validation_Required");
                        }

                        // A null Interval also compares unequal to 0, so it reaches the negative
                        // check, where null < 0 is false and no error is shown.
                        if (Interval != 0)
                        {
                            try
                            {
                                if (Interval < 0)
                                    return GTLangUtil.GetTranslation("Validation_Not_positive_number");
                            }
                            catch
                            {
                                return GTLangUtil.GetTranslation("Validation_Not_a_number");
                            }
                        }
                    }
                }
                switch (columnName)
                {
                    case "TxtServerName":
                        // Server name and URL are only required while the server is active and
                        // only on the global entry.
                        if ((ServerActive == GTYesNo.Yes) && TxtServerName.IsEmpty() && TblSystemEnv.Id == 1L)
                        {
                            return GTLangUtil.GetTranslation("Validation_Required");
                        }

                        break;
                    case "Url":
                        if ((ServerActive == GTYesNo.Yes) && Url.IsEmpty() && TblSystemEnv.Id == 1L)
                        {
                            return GTLangUtil.GetTranslation("Validation_Required");
                        }

                        break;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the REST URL.
        /// </summary>
        public string RestUrl { get; set; }

        /// <summary>
        /// Gets or sets the send result.
        /// </summary>
        /// <value>The send result.</value>
        public GTYesNo SendResult { get; set; }

        /// <summary>
        /// Gets or sets the server active.
        /// </summary>
        public GTYesNo ServerActive { get; set; }

        /// <summary>
        /// Gets or sets the start with windows.
        /// </summary>
        /// <value>The start with windows.</value>
        public GTYesNo StartWithWindows { get; set; }

        /// <summary>
        /// Gets or sets the sync active.
        /// </summary>
        /// <value>The sync active.</value>
        public GTYesNo SyncActive { get; set; }

        /// <summary>
        /// Gets or sets the sync time.
        /// </summary>
        /// <value>The sync time.</value>
        public string SyncTime { get; set; }

        /// <summary>
        /// Gets or sets the type of the sync.
        /// </summary>
        /// <value>The type of the sync.</value>
        public GTSyncCronType SyncType { get; set; }


        #region Commands

        /// <summary>
        /// Gets the text box button command with parameter.
        /// </summary>
        /// <value>The text box button command with parameter.</value>
        public ICommand TextBoxButtonCmdWithParameter
        {
            get
            {
                // Created once on first access and reused, so bindings always see the same command
                // instance.
                return _txTBoxButtonCmdWithParameter ??= new GTSimpleCommand
                {
                    CanExecuteDelegate = x => true,
                    ExecuteDelegate = x =>
                    {
                        // The command parameter names which text box button was pressed; only
                        // "Dest" has an action, other values are ignored.
                        if (!(x is string bu)) return;
                        if (bu == "Dest") ChangeDestination();
                    },
                };
            }
        }

        #endregion Commands

        /// <summary>
        /// Gets or sets the text comment.
        /// </summary>
        /// <value>The text comment.</value>
        public string TxtComment { get; set; }

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string TxtServerName { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public GTSyncType Type { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }
        
        /// <summary>
        /// Changes the setting.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void ChangeSetting(string propertyName)
        {
            // Skipped during FetchData and for changes to IsValid itself, which Validate sets;
            // otherwise setting IsValid would re-enter this method.
            if (!IsInit
                || propertyName == "IsValid") return;

            // Nothing is written while any rule fails, so the records keep the last valid values.
            if (!Validate()) return;

            TblSyncServer.TxtServername = TxtServerName;
            TblSyncServer.TxtComment = TxtComment;
            TblSyncServer.TxtPath = Url;
            TblSyncServer.Active = ServerActive;
            TblSyncServer.SyncType = Type;
            // The REST base belongs to the shared server entry and is only written from the global
            // screen, not from a group.
            if (!IsSubGroup)
            {
                TblSyncServer.RestBase = RestUrl;
            }

            TblSystemEnv.SyncDestination = Destination;
            TblSystemEnv.SyncActive = SyncActive;
            TblSystemEnv.Autostart = StartWithWindows;
            // On the global entry (Id 1) an interval of 0 is stored as 120, so the global sync
            // never runs with a zero interval; group entries keep 0 or null as entered. Example:
            // Interval 0 on Id 1 saves 120, Interval 0 on Id 5 saves 0.
            TblSystemEnv.SyncInterval = TblSystemEnv.Id == 1L ? (Interval == 0 ? 120 : Interval) : Interval;
            TblSyncServer.CheckSumValidate = ChecksumCheck;
            TblSystemEnv.SendResult = SendResult;
        }

        /// <summary>
        /// Changes the destination.
        /// </summary>
        private void ChangeDestination()
        {
            // The dialog opens in the user's profile folder and returns the full path, not just
            // the folder name.
            var destinationFolder = OpenFolderDialog(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), folderNameOnly: false);
            // A cancelled dialog returns null and leaves the current destination unchanged.
            if (destinationFolder != null) Destination = destinationFolder;
        }

        protected static string OpenFolderDialog(string rootDir, bool folderNameOnly = true)
        {
            var dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog()
            {
                InitialDirectory = rootDir,
                IsFolderPicker = true,
                Multiselect = false
            };
            // Only a confirmed choice returns a path; folderNameOnly returns the last path segment
            // instead of the full path.
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                return folderNameOnly ? Path.GetFileName(dialog.FileName) : dialog.FileName;

            return null;
        }

        public void FetchData(long id)
        {
            // IsInit stays false while the properties below are assigned, so ChangeSetting ignores
            // the change notifications they raise and nothing is written back half-loaded.
            IsInit = false;
            IsSubGroup = id != 1L;

            // The sync server record is always entry 1, whatever id is passed; only the system
            // settings are loaded per group.
            TblSyncServer = GTSyncServerUtil.GetSyncServer(1L);
            TblSystemEnv = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(id);
            TxtServerName = TblSyncServer.TxtServername;
            TxtComment = TblSyncServer.TxtComment;
            Url = TblSyncServer.TxtPathDisplay;
            SyncActive = TblSystemEnv.SyncActive;
            ChecksumCheck = TblSyncServer.CheckSumValidate;
            ServerActive = TblSyncServer.Active;
            Type = TblSyncServer.SyncType;
            RestUrl = TblSyncServer.RestBase;
            Destination = TblSystemEnv.SyncDestination;
            StartWithWindows = TblSystemEnv.Autostart;
            // Mirrors the write in ChangeSetting: a stored 0 on the global entry is shown as 120,
            // so the validator's "required" rule for Interval on Id 1 is not hit just by loading.
            Interval = (TblSystemEnv.Id == 1L ? (TblSystemEnv.SyncInterval == 0 ? 120 : TblSystemEnv.SyncInterval) : TblSystemEnv.SyncInterval);
            SyncType = TblSystemEnv.SyncCronType;
            SendResult = TblSystemEnv.SendResult;
            if (id != 1L)
            {
                GlobalValues = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L);
            }
            else
            {
                // For the global entry there is no higher level to inherit from, so GlobalValues
                // holds defaults instead of a stored entry.
                GlobalValues = new GTTblSystemEnv().AsInterface();
                GlobalValues.SetToDefault();
            }

            // From here on every property change runs validation and, if valid, writes to the
            // records.
            IsInit = true;
        }

        private void CheckGroupSettings()
        {
            // A group may leave the destination empty; only a non-empty value must be a valid
            // path.
            if (!Destination.IsEmpty())
            {
                if (!Destination.IsValidPath())
                    IsValid = false;
            }
            // A group interval of 0 passes; any other value must not be negative.
            if (Interval != 0)
            {
                CheckIsInt();
            }
        }

        private void CheckIsInt()
        {
            try
            {
                if (Interval < 0)
                    IsValid = false;
            }
            catch
            {
                IsValid = false;
            }
        }

        private void CheckSystemEnvSetting()
        {
            // The global entry needs a server name, a valid destination path and a non-zero,
            // non-negative interval.
            if (TxtServerName.IsEmpty())
                IsValid = false;
            if (!Destination.IsValidPath())
                IsValid = false;
            if (Interval == 0)
                IsValid = false;
            CheckIsInt();
        }

        private bool Validate()
        {
            // Starts as valid; each failing check only ever clears it, so one failure makes the
            // whole form invalid.
            IsValid = true;
            if (SyncActive == GTYesNo.Yes)
            {
                if (TblSystemEnv.Id == 1L)
                {
                    CheckSystemEnvSetting();
                }
                else
                {
                    CheckGroupSettings();
                }
            }

            // The URL check runs on every entry when the server is active, independent of the sync
            // checks above.
            if (ServerActive != GTYesNo.Yes) return IsValid;
            if (Url.IsEmpty())
                IsValid = false;

            return IsValid;
        }
    }
}
