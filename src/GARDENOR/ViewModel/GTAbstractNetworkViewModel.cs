/*
 * Edits one network drive mapping (drive letter, UNC path, connect and reconnect flags), stored
 * either as the user fields or as the stools fields of a system environment record. FetchData
 * copies the chosen field group into the bound properties, loads the record with id 1 as read-only
 * global values, and sets IsInit last. After that, ChangeSetting writes the properties back to
 * TblSystemEnv, but only when Validate passes. The indexer gives per-column validation messages
 * for UserServer and Lw. No checks apply while Connect is No.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Input;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public  abstract class GTAbstractNetworkViewModel<T> : GTAbstractSystemEnvViewModel<IGTStandardSystemEnvs, T> 
        where T : GTAbstractToolTipViewModel
    {
        #region Felder
        private GTYesNo _connect;
        private bool _isUserLw;
        private string _lw;
        private GTYesNo _reconnect;
        private string _userServer;
        /// <summary>
        /// Set in FetchData. It decides whether ValidateLw requires a drive letter (Standard) or
        /// also accepts an empty one.
        /// </summary>
        private global::Shared.DB.Enums.GTAccessGroupType _type;
        /// <summary>
        /// The Global fields hold the values of record 1, or defaults when record 1 itself is
        /// edited. Nothing in this class writes them back.
        /// </summary>
        private string _globalLw;
        private GTYesNo _globalReconnect;
        private string _globalUserServer;
        private GTYesNo _globalConnect;

        private string _pathLabel;
        #endregion

        

        #region Eigenschaften

        public GTYesNo Connect
        {
            get { return _connect; }
            set { _connect = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// Errors are reported only per column through the indexer, never as one object-level
        /// message.
        /// </summary>
        public override string Error => string.Empty;

        public GTYesNo GlobalConnect
        {
            get { return _globalConnect; }
            set { _globalConnect = value; }
        }

        public string GlobalLw
        {
            get { return _globalLw; }
            set { _globalLw = value; }
        }

        public GTYesNo GlobalReconnect
        {
            get { return _globalReconnect; }
            set { _globalReconnect = value; }
        }

        public string GlobalUserServer
        {
            get { return _globalUserServer; }
            set { _globalUserServer = value; }
        }

        /// <summary>
        /// Returns null, meaning no error, for every column while Connect is No. Columns other than
        /// UserServer and Lw never report an error.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (Connect == GTYesNo.No)
                    return null;

                switch (columnName)
                {
                    case nameof(UserServer):
                        // An empty path passes here. Only a non-empty value that fails IsUncDrive
                        // produces a message.
                        return !UserServer.IsEmpty() && !UserServer.IsUncDrive()
                            ? GTLangUtil.GetTranslation("Validation_No_Valid_UNC")
                            : null;
                    case nameof(Lw):
                        return !ValidateLw()
                            ? GTLangUtil.GetTranslation("Validation_No_Driveletter")
                            : null;
                }

                return null;
            }
        }

        public string Lw
        {
            get { return _lw; }
            set { _lw = value; OnPropertyChanged(); }
        }

        public string PathLabel
        {
            get { return _pathLabel; }
            set { _pathLabel = value; }
        }

        public GTYesNo Reconnect
        {
            get { return _reconnect; }
            set { _reconnect = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Created on first access and then cached in TxTBoxButtonCmdWithParameter, so every
        /// binding gets the same instance.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public ICommand TextBoxButtonCmdWithParameter
        {
            get
            {
                return TxTBoxButtonCmdWithParameter ??= new GTSimpleCommand
                {
                    CanExecuteDelegate = _ => true,
                    ExecuteDelegate = x =>
                    {
                        if (!(x is string someText))
                            return;

                        // Only the exact string "Unc" opens the folder dialog. Other strings and
                        // non-string parameters are ignored.
                        if (someText.Equals("Unc"))
                        {
                            ChangeUncFolder();
                        }
                    }
                };
            }
        }

        public string UserServer
        {
            get { return _userServer; }
            set { _userServer = value; OnPropertyChanged(); }
        }

        
        #endregion

        #region M E T H O D S
        protected override void ChangeSetting(string propertyName)
        {
            // Nothing is written before FetchData has set IsInit. "IsValid" is skipped because
            // Validate assigns IsValid itself. Invalid input leaves the record unchanged.
            if (!IsInit || propertyName == "IsValid" || !Validate())
                return;

            if (_isUserLw)
            {
                ChangeUserSettings();
            }
            else
            {
                ChangeStoolsSettings();
            }
        }

        public void FetchData(long id, bool isUserLw, global::Shared.DB.Enums.GTAccessGroupType type)
        {
            // Called before TblSystemEnv is read below, so the copied values belong to the given
            // id.
            FetchData(id, type);
            _type = type;

            SetTooltip(id);

            _isUserLw = isUserLw;

            // Defaults serve as global values when id is 1, because that record is itself the
            // global one. Any other id loads record 1 from the database.
            IGTStandardSystemEnvs globalConfig = new GTTblSystemEnv().AsInterface();
            globalConfig.SetToDefault();

            if (id != 1)
                globalConfig = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1);

            if (!isUserLw)
            {
                Lw = TblSystemEnv.StoolsLw;
                UserServer = TblSystemEnv.StoolsLwPath;
                Connect = TblSystemEnv.StoolsLwMapping;
                Reconnect = TblSystemEnv.PersistentStoolsLws;

                GlobalLw = globalConfig.StoolsLw;
                GlobalReconnect = globalConfig.PersistentStoolsLws;
                GlobalUserServer = globalConfig.StoolsLwPath;
                GlobalConnect = globalConfig.StoolsLwMapping;
            }
            else
            {
                Lw = TblSystemEnv.UserLw;
                Connect = TblSystemEnv.UserLwMapping;
                Reconnect = TblSystemEnv.PersistentUserLws;
                UserServer = TblSystemEnv.UserServer;

                GlobalLw = globalConfig.UserLw;
                GlobalReconnect = globalConfig.PersistentUserLws;
                GlobalUserServer = globalConfig.UserServer;
                GlobalConnect = globalConfig.UserLwMapping;
            }

            InitToolTips(id == 1);


            // Set last, so that ChangeSetting returns early for the property assignments made
            // above.
            IsInit = true;
        }

        private void ChangeStoolsSettings()
        {

            // A single letter gets a colon appended, e.g. "D" becomes "D:". "D:" and an empty
            // value are stored as they are.
            TblSystemEnv.StoolsLw = !Lw.IsEmpty() && Lw.Length == 1 ? Lw + ":" : Lw;
            TblSystemEnv.StoolsLwMapping = Connect;
            TblSystemEnv.PersistentStoolsLws = Reconnect;
            TblSystemEnv.StoolsLwPath = UserServer;
        }

        private void ChangeUncFolder()
        {
            var folder = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetProjectsFolder("parametric"), false);
            // A null folder is returned by the dialog when nothing is chosen. It keeps the current
            // UserServer.
            if (folder == null)
                return;

            UserServer = folder;
        }

        private void ChangeUserSettings()
        {
            // Same normalization as the stools fields: "E" becomes "E:", while "E:" or an empty
            // value stays unchanged.
            TblSystemEnv.UserLw = !Lw.IsEmpty() && Lw.Length == 1 ? Lw + ":" : Lw;
            TblSystemEnv.UserLwMapping = Connect;
            TblSystemEnv.PersistentUserLws = Reconnect;
            TblSystemEnv.UserServer = UserServer;
        }

        /// <summary>
        /// Stores its result in IsValid as a side effect. With Connect set to No it always
        /// succeeds, whatever the drive letter is.
        /// </summary>
        private bool Validate()
        {
            IsValid = true;
            if (Connect == GTYesNo.No)
                return IsValid;

            IsValid = ValidateLw();

            return IsValid;
        }

        /// <summary>
        /// Accepts a letter, optionally followed by a colon: "E" and "E:" pass, while "EF", "1" and
        /// "E:\" fail. Standard groups also reject an empty value. Other groups accept an empty
        /// value and check only non-empty ones.
        /// </summary>
        private bool ValidateLw()
        {
            if (_type == global::Shared.DB.Enums.GTAccessGroupType.Standard)
            {
                // Lw.IsEmpty() is checked first, so Lw.Length and Lw[0] are read only when there
                // is text to read.
                if (Lw.IsEmpty() || Lw.Length != 1 && Lw.Length != 2)
                    return false;

                switch (Lw.Length)
                {
                    case 1:
                        if (!char.IsLetter(Lw[0]))
                            return false;
                        break;

                    case 2:
                        if (!(char.IsLetter(Lw[0]) && Lw[1] == ':'))
                            return false;
                        break;
                }
            }
            else
            {
                if (!Lw.IsEmpty())
                {
                    if (Lw.Length != 1 && Lw.Length != 2)
                        return false;

                    switch (Lw.Length)
                    {
                        case 1:
                            if (!char.IsLetter(Lw[0]))
                                return false;
                            break;

                        case 2:
                            if (!(char.IsLetter(Lw[0]) && Lw[1] == ':'))
                                return false;
                            break;
                    }
                }

            }

            return true;
        }
        /// <summary>
        /// Called by FetchData with the same id, after the record has been fetched and before
        /// IsInit is set.
        /// </summary>
        protected abstract void SetTooltip( long id);
        #endregion
    }
}
