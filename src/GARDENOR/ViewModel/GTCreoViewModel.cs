/*
 * Holds the editable settings of a Creo system entry as bindable properties, most of them plain
 * values whose change notifications come from the PostSharp NotifyPropertyChanged aspect on the
 * class. The administrator credentials work differently: each is kept in a secured field and
 * exposed twice, in plain text through a Secure property and in encrypted form through a paired
 * property whose getter encrypts with the entry's Id and CredentialsEol. Setting either form ends
 * in the Secure setter, which stores the secured value and raises change notification for the
 * encrypted form.
 */
using Api.Enums.SUT;
using Database.Model.Templates.System;
using Entities.Model.Templates.System;
using GARDENOR.Crypt;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using System;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTCreoViewModel
        : GTAbstractProjectViewModel<GTCreoToolTipViewModel>
        , IGTCreoSystemEnvs
        , IGTHasStandardSystemEnvs
        , IGTHasDefaults<IGTCreoSystemEnvs>
        , IGTHasIdentifier
        , IGTSystemEnvs
        , IGTHasCredentials
    {
        private DateTime? _maxCredentialsEol;
        private DateTime? _minCredentialsEol;
        private GTSimpleCommand _txTBoxButtonCmdWithParameter;

        public string AdditionalFiles { get; set; }

        #region PASSWORD

        private const string ValidationNoValidPath = "Validation_No_Valid_Path";

        /// <summary>
        /// Encrypted form of the password. The getter unsecures the field and encrypts it with
        /// CredentialsEol, or DateTime.MaxValue when no end date is set, and with Id, so the same
        /// password yields different text when either of those changes. The setter decrypts with Id
        /// and hands the result to AdminPasswordSecure, so the field is secured again and listeners
        /// are notified.
        /// </summary>
        public string AdminPassword
        {
            get
            {
                return GTCryptor.Encrypt(GTCryptor.Unsecure(_adminPasswordSecure),
                    CredentialsEol ?? DateTime.MaxValue, Id);
            }
            set
            {
                AdminPasswordSecure = GTCryptor.Unsecure(GTCryptor.Decrypt(value, Id));
            }
        }
        private string _adminPasswordSecure;
        /// <summary>
        /// Plain-text view of the password: the getter unsecures the stored field on every read,
        /// and the setter secures the value before storing it.
        /// </summary>
        public string AdminPasswordSecure
        {
            get { return GTCryptor.Unsecure(_adminPasswordSecure); }
            set
            {
                _adminPasswordSecure = GTCryptor.Secure(value);
                // AdminPassword has no field of its own and is derived from this value on every
                // read, so its notification must be raised here by hand or bindings to the
                // encrypted form would go stale.
                OnPropertyChanged(nameof(AdminPassword));
            }
        }
        /// <summary>
        /// Same scheme as AdminPassword, applied to the administrator user name and backed by
        /// _adminUserNameSecure.
        /// </summary>
        public string AdminUserName
        {
            get
            {
                return GTCryptor.Encrypt(GTCryptor.Unsecure(_adminUserNameSecure),
                    CredentialsEol ?? DateTime.MaxValue, Id);
            }
            set
            {
                AdminUserNameSecure = GTCryptor.Unsecure(GTCryptor.Decrypt(value, Id));
            }
        }
        private string _adminUserNameSecure;

        public string AdminUserNameSecure
        {
            get { return GTCryptor.Unsecure(_adminUserNameSecure); }
            set
            {
                _adminUserNameSecure = GTCryptor.Secure(value);
                // Keeps bindings to the encrypted user name in step with the plain value.
                OnPropertyChanged(nameof(AdminUserName));
            }
        }
        #endregion PASSWORD

        public Int64 AdminPwdOrgId { get; set; }

        public string AltPath { get; set; }
        public GTYesNo AutoReg { get; set; }
        public GTYesNo AutoRen { get; set; }

        #region BrowserUrls 
        public string BrowserUrls { get; set; }
        #endregion BrowserUrls

        public GTYesNo CalLicExtensions { get; set; }

        public GTYesNo CompressWs { get; set; }
        public GTConfigFileLocation ConfigFileLocation { get; set; }

        #region ConfigInHome
        public GTYesNo ConfigInHome { get; set; }
        #endregion ConfigInHome

        #region CopyConfigPro
        public GTYesNo CopyConfigPro { get; set; }

        #endregion CopyConfigPro

        #region CopyConfigSup
        public GTYesNo CopyConfigSup { get; set; }
        #endregion CopyConfigSup

        #region CopyConfigUi
        public GTYesNo CopyConfigUi { get; set; }
        #endregion CopyConfigUi

        public GTYesNo CopyConfVal { get; set; }

        /// <summary>
        /// Optional end of life for the credentials; it feeds the encryption in the AdminPassword
        /// and AdminUserName getters, with null treated as DateTime.MaxValue.
        /// </summary>
        public DateTime? CredentialsEol { get; set; }

        #region CreoAgentHome
        public string CreoAgentHome { get; set; }
        #endregion CreoAgentHome

        #region Data
        public string Data { get; set; }
        #endregion Data

        /// <summary>
        /// Nullable, so an unset duration can be told apart from zero.
        /// </summary>
        public int? DefaultLicBorrowDuration { get; set; }

        #region DelConfigProInAltPath
        public GTYesNo DelConfigProInAltPath { get; set; }
        #endregion DelConfigProInAltPath

        #region DelConfigProInHome
        public GTYesNo DelConfigProInHome { get; set; }

        #endregion DelConfigProInHome

        #region DelConfigProInStart
        public GTYesNo DelConfigProInStart { get; set; }
        #endregion DelConfigProInStart

        #region DelConfigProInText
        public GTYesNo DelConfigProInText { get; set; }
        #endregion DelConfigProInText

        #region DelConfigSupInAltPath
        public GTYesNo DelConfigSupInAltPath { get; set; }
        #endregion DelConfigSupInAltPath

        #region DelConfigSupInText
        public GTYesNo DelConfigSupInText { get; set; }
        #endregion DelConfigSupInText

        #region DelConfigUiInAltPath
        public GTYesNo DelConfigUiInAltPath { get; set; }


        #endregion DelConfigUiInAltPath

        #region DelConfigUiInHome
        public GTYesNo DelConfigUiInHome { get; set; }
        #endregion DelConfigUiInHome

        #region DelConfigUiInStart
        public GTYesNo DelConfigUiInStart { get; set; }
        #endregion DelConfigUiInStart

    }
}
