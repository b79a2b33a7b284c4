/*
 * Holds private state for GTCreoViewModel, one part of a partial class that derives from
 * GTAbstractProjectViewModel<GTCreoToolTipViewModel> and implements IGTCreoSystemEnvs. The state
 * is text values, a numeric id, nullable date and count values, a GTConfigFileLocation and a
 * series of GTYesNo flags. No field here has an initializer, so each starts at its type's default
 * until assigned.
 */
using System;
using GARDENOR.Shared.ViewModel;
using Shared.Enums.SUT;
using Api.Enums.SUT;
using Database.Model.Templates.System;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// ViewModel of GTCreo.
    /// </summary>
    public sealed partial class GTCreoViewModel
        : GTAbstractProjectViewModel<
                GTCreoToolTipViewModel>, IGTCreoSystemEnvs
    {
        #region Prop: GTCreo_InstallationDirectory
        /// <summary>
        /// Starts as null until assigned, so code that reads it must expect null.
        /// </summary>
        private string homeDirectory;


        #endregion

        #region Prop: NewInstance_Installed

        /// <summary>
        /// Starts at 0, and since long cannot be null, a stored 0 looks the same as an id that was
        /// never set.
        /// </summary>
        private long licenseServerId;


        #endregion

        #region Prop: NewInstance_Framework

        private string licenseServerName;


        #endregion

        #region Prop: NewInstance_Enterprise

        /// <summary>
        /// Starts as default(GTYesNo), the enum's zero value, as do the other GTYesNo fields here.
        /// </summary>
        private GTYesNo addLicenseRegistration;


        #endregion

        #region Prop: NewInstance_Windchill

        private GTYesNo removeLicenseRegistration;


        #endregion

        #region Prop: NewInstance_Thingworx

        private string installRootPath;


        #endregion

        #region Prop: NewInstance_FromIdc

        private GTYesNo enableTelemetry;


        #endregion

        #region Prop: NewInstance_LightAppSetup

        private GTYesNo enableAutoUpdate;


        #endregion

        #region Prop: NewInstance_SetupFileLocation

        /// <summary>
        /// Starts at default(GTConfigFileLocation), because nothing in this part assigns it.
        /// </summary>
        private GTConfigFileLocation setupFileLocation;


        #endregion

        #region Prop: NewInstance_SCLDownloadInfo

        private GTYesNo fifthSwitch;


        #endregion

        #region Prop: NewInstance_UseCreoDbi

        private GTYesNo allowRemoteAccess;


        #endregion

        #region Prop: NewInstance_AutomaticCopyWorkingDirectory

        private GTYesNo enableLogging;


        #endregion

        #region Prop: NewInstance_ValidateAnnotationOnCheckin

        private GTYesNo eighthSwitch;


        #endregion

        #region Prop: NewInstance_ValidateParameterNamesOnCreation

        private GTYesNo ninthSwitch;


        #endregion

        #region Prop: NewInstance_FirstActivatedDate

        /// <summary>
        /// Nullable, so null stands for no date held, which stays distinct from any real DateTime,
        /// including DateTime.MinValue.
        /// </summary>
        private DateTime? expiryDate;


        #endregion

        #region Prop: NewInstance_FrameworkPassword

        private string fourthName;


        #endregion

        #region Prop: NewInstance_FrameworkUser

        private string fifthName;


        #endregion

        #region Prop: NewInstance_CreditsStart

        /// <summary>
        /// Nullable, so null means no count is held while 0 is a real value; for example, null and
        /// 0 compare unequal.
        /// </summary>
        private int? maxConcurrentJobs;


        #endregion

        #region Prop: NewInstance_WindchillValidateThumbnails

        private GTYesNo enableCache;


        #endregion

        #region Prop: NewInstance_WindchillIndirectFilecopy

        private GTYesNo eleventhSwitch;


        #endregion

        #region Prop: NewInstance_WindchillSetFilePermissions

        private GTYesNo enableNotifications;


        #endregion

        #region Prop: NewInstance_PrivateCloud
        private GTYesNo enableBackup;


        #endregion

        #region Prop: NewInstance_LightAppSaveCloud
        private GTYesNo enableRetry;


        #endregion

        #region Prop: NewInstance_IsLightApp
        private GTYesNo enableValidation;


        #endregion

        #region Prop: NewInstance_IsScl
        private GTYesNo eighteenthSwitch;


        #endregion
    }
}
