/*
 * A view model for editing the client-tool settings of one system-environment record. FetchData
 * lets the base class load TblSystemEnv, copies its fields into the bindable properties, builds
 * the list of authentication providers and sets IsInit last. ChangeSetting receives a changed
 * property's name and, once IsInit is true, writes every property back to TblSystemEnv. Only a
 * real change to the auth provider or its config also resets the authentication state held in
 * StarterContext and ValidationContext. Auth values for any record other than id 1 are read from
 * record 1.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Shared.DB.Model;
using Shared.Util;
using System.Text;
using Shared.ViewModel;
namespace GARDENOR.ViewModel {
    [PostSharp.Patterns.Model.NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTStoolsClientViewModel : GTAbstractSystemEnvViewModel<IGTStandardSystemEnvs, GTStoolsClientToolTipViewModel> {
        #region private fields
        private string _authProvider;

        private long _id;
        #endregion private fields
        #region public properties

        public string AuthProvider {
            get => _authProvider;
            set {
                // "Windows User" is stored directly. Any other value is stored only from the
                // CheckAdvancedExtensions callback: an Affirmative result keeps the value, and any
                // other result puts "Windows User" back.
                if (value == @"Windows User") {
                    SetProperty(ref _authProvider, value);
                    OnPropertyChanged(nameof(AuthProvider));
                } else {
                    StarterContext.CheckAdvancedExtensions("Global_Lic_Warning", "Global_Lic_Warning_Auth", ret => {
                        if (ret != MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative) {
                            SetProperty(ref _authProvider, @"Windows User");
                        } else {
                            SetProperty(ref _authProvider, value);
                        }
                        // Raised explicitly for both outcomes because SetProperty stays silent
                        // when the field already holds the value, and the bound view must still
                        // show a reverted choice.
                        OnPropertyChanged(nameof(AuthProvider));
                    });
                }
            }
        }

        public string AuthProviderConfig { get; set; }

        public List<string> AuthProviderList { get; set; }

        private System.Nullable<int> _licenseAutoCheckin;

        /// <summary>
        /// Non-null values are clamped to the range 3 to 10. For example, 1 becomes 3, 12 becomes
        /// 10 and 5 is kept. Null passes through unchanged.
        /// </summary>
        public int? LicenseAutoCheckin {
            get => _licenseAutoCheckin;
            set {
                if(value != null) {
                    if(value < 3) {
                        value = 3;
                    }
                    if(value > 10) {
                        value = 10;
                    }
                }

                SetProperty(ref _licenseAutoCheckin, value);
                OnPropertyChanged(nameof(LicenseAutoCheckin));
            }
        }

        public global::Shared.Enums.SUT.GTYesNo CreateDesktopLink { get; set; }
        public bool DeleteFromClient { get; set; }
        public string DesktopLinkArguments { get; set; }
        public string DesktopLinkDisplayName { get; set; }
        public string DesktopLinkExecutionPath { get; set; }
        public global::Shared.Enums.SUT.GTYesNo DisableSupport { get; set; }
        public global::Shared.Enums.SUT.GTYesNo DisplayCreoSel { get; set; }
        public Api.Enums.SUT.GTDisplayProjects DisplayInvalidProjects { get; set; }
        public global::Shared.Enums.SUT.GTYesNo DisplayLangSel { get; set; }
        public global::Shared.Enums.SUT.GTYesNo DisplayWarnings { get; set; }
        public override string Error { get; } = string.Empty;
        public IGTStandardSystemEnvs GlobalValues { get; set; }
        public string HelpUrl { get; set; }

        /// <summary>
        /// Returns null for every column, so no per-field validation message is ever reported;
        /// Error is likewise always empty.
        /// </summary>
        public override string this[string columnName] {
            get {
                return null;
            }
        }
        public int? ItemsPerPage { get; set; }
        public global::Shared.Enums.SUT.GTYesNo LogNoProjectPermissions { get; set; }
        public string Name { get; set; }
        public List<int?> RowList { get; }
        public int? RowsCount { get; set; }
        public global::Shared.Enums.SUT.GTYesNo SendErrorResult { get; set; }
        /// <summary>
        /// The command is created on first access and cached in TxTBoxButtonCmdWithParameter. It
        /// can always execute, but it acts only on the string parameter "DesktopLinkExecutionPath"
        /// and ignores any other argument.
        /// </summary>
        public System.Windows.Input.ICommand TextBoxButtonCmdWithParameter => TxTBoxButtonCmdWithParameter ?? (TxTBoxButtonCmdWithParameter = new GTSimpleCommand {
            CanExecuteDelegate = _ => true,
            ExecuteDelegate = x => {
                if(x is string param) {
                    if(param == "DesktopLinkExecutionPath") {
                        ChangeExecutionPath();
                    }
                }
            }
        });
        #endregion public properties

        #region public functions
        protected override void ChangeSetting(string propertyName) {

            // Skips writes until FetchData has finished, so that the property assignments made
            // while loading are not copied back into the record.
            if(!IsInit) {
                return;
            }

            // Validate assigns IsValid itself, so a change to that property is not treated as a
            // setting change.
            if(propertyName == "IsValid") {
                return;
            }

            // Validate always returns true, so every other property change copies the full set of
            // values into TblSystemEnv.
            if(Validate()) {
                TblSystemEnv.DisplayWarnings = DisplayWarnings;
                TblSystemEnv.DisplayInvalidProjects = DisplayInvalidProjects;
                TblSystemEnv.DisableSupport = DisableSupport;
                TblSystemEnv.DisplayLangSel = DisplayLangSel;
                TblSystemEnv.SendErrorResult = SendErrorResult;
                TblSystemEnv.LogNoProjectPermissions = LogNoProjectPermissions;
                // The record keeps this flag as an integer: true is written as 1 and false as 0,
                // matching the == 1 test in FetchData.
                TblSystemEnv.DeleteFromClient = DeleteFromClient ? 1 : 0;
                TblSystemEnv.CreateDesktopLink = CreateDesktopLink;
                TblSystemEnv.DesktopLinkArguments = DesktopLinkArguments;
                TblSystemEnv.DesktopLinkExecutionPath = DesktopLinkExecutionPath;
                TblSystemEnv.DesktopLinkDisplayName = DesktopLinkDisplayName;
                TblSystemEnv.ItemsPerPage = ItemsPerPage;
                TblSystemEnv.HelpUrl = HelpUrl;
                TblSystemEnv.LicenseAutoCheckin = LicenseAutoCheckin;

                // Only a change to AuthProvider that differs from the stored value swaps the
                // handler: "Windows User" selects GTLdapAuthProvider, and any other name is passed
                // to GTCustomAuthProvider.
                if(propertyName == "AuthProvider" && TblSystemEnv.AuthProvider != AuthProvider) {
                    TblSystemEnv.AuthProvider = AuthProvider;
                    StarterContext.AuthChanged = true;
                    ValidationContext.CustomAuthRequester = null;
                    StarterContext.AuthProviderHandler = AuthProvider == @"Windows User" ? new GARDENOR.Auth.GTLdapAuthProvider() : new GARDENOR.Auth.GTCustomAuthProvider(AuthProvider);
                }
                // The config is stored as UTF-8 bytes. A null value counts as an empty string, so
                // an empty text box next to a null column is not taken as a change.
                var curAuthConfig = TblSystemEnv.AuthProviderConfig == null ? string.Empty : Encoding.UTF8.GetString(TblSystemEnv.AuthProviderConfig);
                if(propertyName == "AuthProviderConfig" && !string.Equals(AuthProviderConfig, curAuthConfig)) {
                    TblSystemEnv.AuthProviderConfig = Encoding.UTF8.GetBytes(AuthProviderConfig);
                    StarterContext.AuthChanged = true;
                    ValidationContext.CustomAuthRequester = null;
                }
            }
        }

        public void ChangeProviderConfig(string file) {
            // Replaces the config text with the whole content of the given file.
            AuthProviderConfig = System.IO.File.ReadAllText(file);
        }

        public override void FetchData(long id, global::Shared.DB.Enums.GTAccessGroupType type) {
            base.FetchData(id, type);
            DisplayWarnings = TblSystemEnv.DisplayWarnings;
            DisplayInvalidProjects = TblSystemEnv.DisplayInvalidProjects;
            DisableSupport = TblSystemEnv.DisableSupport;
            DisplayLangSel = TblSystemEnv.DisplayLangSel;
            SendErrorResult = TblSystemEnv.SendErrorResult;
            LogNoProjectPermissions = TblSystemEnv.LogNoProjectPermissions;
            DeleteFromClient = TblSystemEnv.DeleteFromClient == 1;
            CreateDesktopLink = TblSystemEnv.CreateDesktopLink;
            DesktopLinkArguments = TblSystemEnv.DesktopLinkArguments;
            DesktopLinkExecutionPath = TblSystemEnv.DesktopLinkExecutionPath;
            DesktopLinkDisplayName = TblSystemEnv.DesktopLinkDisplayName;
            ItemsPerPage = TblSystemEnv.ItemsPerPage;
            HelpUrl = TblSystemEnv.HelpUrl;
            LicenseAutoCheckin = TblSystemEnv.LicenseAutoCheckin;
            // "Windows User" is always the first entry; files from the auth-provider folder are
            // appended when that folder exists.
            AuthProviderList = new() { "Windows User" };
            var authFolder = GTAppUtil.GetAuthProviderFolder();
            if(GTFileUtil.DirectoryExists(authFolder)) {
                GetAuthProviders(authFolder);
            }
            _id = id;
            // Record 1 holds the global values. Any other record takes its auth provider and
            // config from record 1 rather than from its own fields.
            if (id != 1L) {
                GlobalValues = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L);
                // This goes through the AuthProvider setter, so a name other than "Windows User"
                // triggers the license check here as well.
                AuthProvider = GlobalValues.AuthProvider;
                var bytes = GlobalValues.AuthProviderConfig;
                AuthProviderConfig = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
            } else {
                // For the global record itself, GlobalValues is a new record reset to its defaults
                // instead of a stored one.
                GlobalValues = new GTTblSystemEnv().AsInterface();
                GlobalValues.SetToDefault();
                AuthProvider = TblSystemEnv.AuthProvider;
                var bytes = TblSystemEnv.AuthProviderConfig;
                AuthProviderConfig = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
            }

            InitToolTips(id == 1L);
            // Set last so that ChangeSetting ignores all the assignments made above.
            IsInit = true;
        }
        #endregion public functions
        #region private functions

        private void ChangeExecutionPath() {
            string folder = GTGenericProjectAdminViewModel.OpenFolderDialog("", false);
            // A null result from the folder dialog leaves the current path unchanged.
            if (folder == null) {
                return;
            }
            DesktopLinkExecutionPath = folder;
        }

        private void GetAuthProviders(string path) {
            foreach (var file in System.IO.Directory.EnumerateFiles(path)) {
                // Every file except those with the exact extension ".cfg" is listed by its file
                // name, including the extension. For example, "Ldap2.dll" is added and "Ldap2.cfg"
                // is skipped, while ".CFG" does not match the comparison.
                if (System.IO.Path.GetExtension(file) != ".cfg") {
                    AuthProviderList.Add(System.IO.Path.GetFileName(file));
                }
            }
        }

        #region validation
        /// <summary>
        /// IsValid is always set to true, so this check never blocks a write.
        /// </summary>
        private bool Validate() {
            IsValid = true;
            return IsValid;
        }
        #endregion validation
        #endregion private functions
    }
}
