/*
 * Holds tooltip objects for a set of administration parameters, each exposed as a read-write
 * property over its own private field. The properties only store and return the reference, so
 * whichever code assigns them decides what each tooltip contains. Any change notification comes
 * from the PostSharp attribute on the class, not from code in the setters.
 */
using PostSharp.Patterns.Model;

using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips {
    /// <summary>
    /// The attribute puts the class's properties under PostSharp's property-change handling; the
    /// setters below make no notification calls of their own.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTCedToolTipViewModel : GTAbstractToolTipViewModel {
        /// <summary>
        /// Each setter accepts any reference, including null, without validation, and each getter
        /// returns null until its property has been assigned.
        /// </summary>
        GTAdminParameterToolTip wmdtProfile;
        public GTAdminParameterToolTip WmdtProfile {
            get => wmdtProfile;
            set => wmdtProfile = value;
        }

        GTAdminParameterToolTip wmdtDirCustom;
        public GTAdminParameterToolTip WmdtDirCustom {
            get => wmdtDirCustom;
            set => wmdtDirCustom = value;
        }

        GTAdminParameterToolTip wmdtDir;
        public GTAdminParameterToolTip WmdtDir {
            get => wmdtDir;
            set => wmdtDir = value;
        }

        /// <summary>
        /// These backing field names do not match their properties: WgmHome uses adminToolTip21,
        /// UseTsPro uses adminToolTip20 and UserDir uses adminToolTip19. Search by the field name
        /// as well as the property name when renaming or tracing these values.
        /// </summary>
        GTAdminParameterToolTip adminToolTip21;
        public GTAdminParameterToolTip WgmHome {
            get => adminToolTip21;
            set => adminToolTip21 = value;
        }

        GTAdminParameterToolTip adminToolTip20;
        public GTAdminParameterToolTip UseTsPro {
            get => adminToolTip20;
            set => adminToolTip20 = value;
        }

        GTAdminParameterToolTip adminToolTip19;
        public GTAdminParameterToolTip UserDir {
            get => adminToolTip19;
            set => adminToolTip19 = value;
        }

        GTAdminParameterToolTip hpglPlotten;
        public GTAdminParameterToolTip HpglPlotten {
            get => hpglPlotten;
            set => hpglPlotten = value;
        }

        GTAdminParameterToolTip installDir;
        public GTAdminParameterToolTip InstallDir {
            get => installDir;
            set => installDir = value;
        }

        GTAdminParameterToolTip lang;
        public GTAdminParameterToolTip Lang {
            get => lang;
            set => lang = value;
        }

        GTAdminParameterToolTip licenseServer;
        public GTAdminParameterToolTip LicenseServer {
            get => licenseServer;
            set => licenseServer = value;
        }

        GTAdminParameterToolTip storeLayoutFile;
        public GTAdminParameterToolTip StoreLayoutFile {
            get => storeLayoutFile;
            set => storeLayoutFile = value;
        }

        GTAdminParameterToolTip syncBeforeProjectStart;
        public GTAdminParameterToolTip SyncBeforeProjectStart {
            get => syncBeforeProjectStart;
            set => syncBeforeProjectStart = value;
        }

        GTAdminParameterToolTip timeoutLicenseServer;
        public GTAdminParameterToolTip TimeoutLicenseServer {
            get => timeoutLicenseServer;
            set => timeoutLicenseServer = value;
        }

        GTAdminParameterToolTip showLics;
        public GTAdminParameterToolTip ShowLics {
            get => showLics;
            set => showLics = value;
        }

        GTAdminParameterToolTip solidPowerParts;
        public GTAdminParameterToolTip SolidPowerParts {
            get => solidPowerParts;
            set => solidPowerParts = value;
        }

        /// <summary>
        /// Like the other properties, this one passes straight through to its field with no extra
        /// logic.
        /// </summary>
        GTAdminParameterToolTip usePdm;
        public GTAdminParameterToolTip UsePdm {
            get => usePdm;
            set => usePdm = value;
        }
    }
}
