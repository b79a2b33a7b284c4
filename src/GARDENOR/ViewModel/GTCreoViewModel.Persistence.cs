/*
 * Loads one Creo system-environment record into this view model and writes it back to the database
 * when a setting changes. It also lets the user pick folders and the start key file through
 * dialogs. FetchData clears IsInit, copies the stored fields, decrypts the admin credentials,
 * resolves the licence servers and the global record, and then sets IsInit again, so a
 * ChangeSetting call during the copy saves nothing. HandleChangeRequest maps a command parameter
 * string to one picker, and each picker assigns its property only when the dialog returns a path.
 * Validate recomputes IsValid from the path properties before every save.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Crypt;
using Shared.DB.Model;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.Enums;
using GARDENOR.Shared.ViewModel;
using Microsoft.Win32;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using System;
using System.IO;
using System.Linq;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace GARDENOR.ViewModel
{
    public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs
    {
        #region WebCollaboration
        public string WcSrvUrl { get; set; }
        public string WcWs { get; set; }
        #endregion WebCollaboration

        /// <summary>
        /// Copied from the stored record in FetchData and written back with the rest of the record
        /// on save.
        /// </summary>
        public GTYesNo WriteFireWallEntries { get; set; }

        /// <summary>
        /// Holds either a bare folder name, when the chosen folder lies under the parametric
        /// install folder, or a full path otherwise (see ChangeXmlFiles).
        /// </summary>
        public string XmlFiles { get; set; }

        /// <summary>
        /// Returns this same instance without changing any property, so a call can be chained.
        /// </summary>
        public IGTCreoSystemEnvs SetToDefault()
        {
            return this;
        }

        /// <summary>
        /// Saves only when loading has finished, the changed property is not IsValid and Validate
        /// passes. Validate assigns IsValid itself, so a notification for IsValid is skipped
        /// instead of saved. Because IsInit is tested first, Validate does not run while FetchData
        /// is filling the properties.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
            if (IsInit && propertyName != "IsValid" && Validate())
            {
                // The chosen licence server is copied into the stored id on each save, so the
                // database keeps the current selection. Without a selection the stored id is kept.
                PTCDefaultLicServer = (int?)LicServer?.IntId ?? PTCDefaultLicServer;
                var db = SutDbContext.Db;
                // The whole record is saved through its interface view, not just the property that
                // changed.
                db.Save(this.AsInterface());
            }
        }

        /// <summary>
        /// Empty on purpose for this class; persisting is done by ChangeSetting instead.
        /// </summary>
        protected override void Save(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// This method is used to heck if two objects are equal
        /// </summary>
        public override Boolean Equals(object obj)
        {
            // A null or any object that does not implement IGTCreoSystemEnvs is never equal.
            if (obj is not IGTCreoSystemEnvs s)
            {
                return false;
            }

            // Equality rests only on Id, so two instances with different settings but the same Id
            // compare equal.
            return Id == s.Id;
        }

        /// <summary>
        /// Mit Daten für einen Mandanten, einen View-Typ filtern.
        /// </summary>
        /// <param name="id">Mandaten-Id</param>
        public void FetchData(long id, GTAccessGroupType type)
        {
            // Disables saving while the properties are overwritten. If no record exists for the
            // id, IsInit stays false and later edits are not saved.
            IsInit = false;
            var envs = SutDbContext.Db.GetSystemEnv<IGTCreoSystemEnvs>(id);
            if (envs != null)
            {
                // The allowed credential end dates run from tomorrow to 30 days ahead, both
                // counted from today's date at midnight.
                MaxCredentialsEol = DateTime.Today.AddDays(30);
                MinCredentialsEol = DateTime.Today.AddDays(1);
                Id = envs.Id;
                SystemEnvId = envs.SystemEnvId;
                StandardSystemEnvs = envs.StandardSystemEnvs;
                ProeDir = envs.ProeDir;
                ProeStdKey = envs.ProeStdKey;
                ProeUserDir = envs.ProeUserDir;
                Data = envs.Data;
                Lang = envs.Lang;
                SyncProeKeys = envs.SyncProeKeys;
                OnlyProjectKey = envs.OnlyProjectKey;
                TrailDir = envs.TrailDir;
                PlotConfigDir = envs.PlotConfigDir;
                PlotFileDir = envs.PlotFileDir;
                PtcWfRoot = envs.PtcWfRoot;
                ConfigInHome = envs.ConfigInHome;
                DelConfigProInText = envs.DelConfigProInText;
                DelConfigSupInText = envs.DelConfigSupInText;
                DelConfigUiInText = envs.DelConfigUiInText;
                DelConfigProInHome = envs.DelConfigProInHome;
                DelConfigUiInHome = envs.DelConfigUiInHome;
                DelConfigProInStart = envs.DelConfigProInStart;
                DelConfigUiInStart = envs.DelConfigUiInStart;
                DelMapkeysProInText = envs.DelMapkeysProInText;
                DelMapkeysProInHome = envs.DelMapkeysProInHome;
                DelMapkeysProInAltPath = envs.DelMapkeysProInAltPath;
                CopyConfigPro = envs.CopyConfigPro;
                CopyConfigSup = envs.CopyConfigSup;
                CopyConfigUi = envs.CopyConfigUi;
                ExtractMapkeysPro = envs.ExtractMapkeysPro;
                ExtractMapkeysSup = envs.ExtractMapkeysSup;
                UserConfigDir = envs.UserConfigDir;
                UserConfigPro = envs.UserConfigPro;
                UserConfigUi = envs.UserConfigUi;
                ConfigFileLocation = envs.ConfigFileLocation;
                UiFileLocation = envs.UiFileLocation;
                CopyConfVal = envs.CopyConfVal;
                DeleteConfVal = envs.DeleteConfVal;
                EnableStopBatches = envs.EnableStopBatches;
                FilterCreoLang = envs.FilterCreoLang;
                ShowLics = envs.ShowLics;
                DupGroup = envs.DupGroup;
                GetLicExtensions = envs.GetLicExtensions;
                CalLicExtensions = envs.CalLicExtensions;
                GetUsedBy = envs.GetUsedBy;
                TimeoutFlexServer = envs.TimeoutFlexServer;
                MaxHttpUpload = envs.MaxHttpUpload;
                CompressWs = envs.CompressWs;
                AutoReg = envs.AutoReg;
                AutoRen = envs.AutoRen;
                BrowserUrls = envs.BrowserUrls;
                DelConfigProInAltPath = envs.DelConfigProInAltPath;
                DelConfigUiInAltPath = envs.DelConfigUiInAltPath;
                DelConfigSupInAltPath = envs.DelConfigSupInAltPath;
                DisplayCreoSel = envs.DisplayCreoSel;
                DisplayInvalidProjects = envs.DisplayInvalidProjects;
                DisplayLangSel = envs.DisplayLangSel;
                EnableWfKeys = envs.EnableWfKeys;
                GtfcAdmin = envs.GtfcAdmin;
                McConfig = envs.McConfig;
                OptimizeActivex = envs.OptimizeActivex;
                ProWtThreads = envs.ProWtThreads;
                PTCDefaultLicServer = envs.PTCDefaultLicServer;
                StopWssize = envs.StopWssize;
                SyncOnDisconnect = envs.SyncOnDisconnect;
                UsePdm = envs.UsePdm;
                WcContext = envs.WcContext;
                WcContextType = envs.WcContextType;
                WcSetOnline = envs.WcSetOnline;
                WcSrvName = envs.WcSrvName;
                WcSrvUrl = envs.WcSrvUrl;
                WcWs = envs.WcWs;
                SetupFolder = envs.SetupFolder;
                XmlFiles = envs.XmlFiles;
                AdditionalFiles = envs.AdditionalFiles;
                InstallTargetFolder = envs.InstallTargetFolder;
                FreeDiskSpace = envs.FreeDiskSpace;
                InstallExecutionPath = envs.InstallExecutionPath;
                InstallType = envs.InstallType;
                InstallMethod = envs.InstallMethod;
                InstallHelp = envs.InstallHelp;
                InstallDiagnosticTools = envs.InstallDiagnosticTools;
                InstallThumbnailViewer = envs.InstallThumbnailViewer;
                DoTaskKills = envs.DoTaskKills;
                WriteFireWallEntries = envs.WriteFireWallEntries;
                PtcWfCache = envs.PtcWfCache;
                MaxLicBorrowDuration = envs.MaxLicBorrowDuration;
                DefaultLicBorrowDuration = envs.DefaultLicBorrowDuration;
                SyncBeforeProjectStart = envs.SyncBeforeProjectStart;
                // The stored default server id is looked up first; a failed lookup leaves licSrv
                // null, which the null-conditional on the next statement handles.
                var licSrv = new CreoApp.Database.GTCreoDatabase().GetPtcLicServerById(envs.PTCDefaultLicServer);
                // LicServer must be set before IsInit becomes true, because ChangeSetting reads
                // LicServer.IntId on every save. LicServer stays null if no entry in LicServerWithEmpty
                // has the stored server's IntId.
                LicServer = Ioc.Default.GetService<GTCreoLicServerViewModel>()?.LicServerWithEmpty.FirstOrDefault(x => x.IntId == licSrv?.IntId);
                ShowNewVersionNotification = envs.ShowNewVersionNotification;
                AltPath = envs.AltPath;
                UseAltPath = envs.UseAltPath;
                // The record Id is passed to Decrypt together with the ciphertext, and the result
                // is then turned back into a plain string.
                AdminUserNameSecure = GTCryptor.Unsecure(GTCryptor.Decrypt(envs.AdminUserName, envs.Id));
                AdminPasswordSecure = GTCryptor.Unsecure(GTCryptor.Decrypt(envs.AdminPassword, envs.Id));
                // An end date already passed is shown as empty. Because the comparison uses the
                // current time, a date stored as today at midnight also counts as expired.
                CredentialsEol = envs.CredentialsEol < DateTime.Now ? null : envs.CredentialsEol;

                // A non-global record gets record 1 as its reference values.
                if (id != 1)
                {
                    GlobalValues = SutDbContext.Db.GetSystemEnv<IGTCreoSystemEnvs>(1);
                }
                else
                {
                    // Record 1 is itself the global record, so it is compared against a fresh
                    // record instead of against itself.
                    GlobalValues = new GTTblCreoSystemEnv().AsInterface();
                    GlobalValues.SetToDefault();
                }

                // Resolved from the global record so the view can show the inherited server next
                // to the local choice.
                GlobalLicServer = new CreoApp.Database.GTCreoDatabase().GetPtcLicServerById(GlobalValues.PTCDefaultLicServer);
                // The flag tells tooltip setup whether the global record is being edited.
                InitToolTips(id == 1);
                // Set last, after every property including LicServer is in place, so the first
                // save sees a complete record.
                IsInit = true;
            }
        }

        public override int GetHashCode()
        {
            // Uses the same Id as Equals, so equal objects always produce equal hash codes.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Starts at the stored value or at the data subfolder of the parametric install folder. A
        /// path under that install folder is stored as its last folder name only, e.g. choosing
        /// install\data\extra stores extra.
        /// </summary>
        void ChangeAdditionalFiles()
        {
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(AdditionalFiles ?? GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "data"), false);
            if (folderDialog != null)
            {
                // The prefix test is case-sensitive, so a path that differs only in letter case
                // keeps its full form.
                AdditionalFiles = folderDialog.StartsWith(GTAppUtil.GetInstallFolder("parametric")) ? Path.GetFileName(folderDialog) : folderDialog;
            }
        }

        void ChangeAltPath()
        {
            // The dialog opens at the current AltPath or, when none is set, at the user profile
            // folder.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(AltPath ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                AltPath = folderDialog;
            }
        }

        void ChangeDataFolder()
        {
            // Always opens at the parametric data folder, ignoring the current Data value.
            string dataFolder = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("parametric"), false);
            if (dataFolder != null)
            {
                // Paths below the data folder are reduced to the last folder name, the same
                // trimming used for the install-relative folders.
                Data = dataFolder.StartsWith(GTAppUtil.GetDataFolder("parametric")) ? Path.GetFileName(dataFolder) : dataFolder;
            }
        }

        void ChangeFixedCreoPath()
        {
            // Sets the fixed Creo directory, which ChangeStartkey also uses as its starting
            // folder.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(ProeDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                ProeDir = folderDialog;
            }
        }

        void ChangeInstallExecutionPath()
        {
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallExecutionPath ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                InstallExecutionPath = folderDialog;
            }
        }

        void ChangeInstallTargetFolder()
        {
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallTargetFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                InstallTargetFolder = folderDialog;
            }
        }

        void ChangePlotDir()
        {
            // Falls back to the config folder returned for a null argument when no plot directory
            // is stored yet.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(PlotConfigDir ?? GTAppUtil.GetConfigFolder(null), false);
            if (folderDialog != null)
            {
                PlotConfigDir = folderDialog;
            }
        }

        void ChangePlotFileDir()
        {
            // Same start folder as the plot config directory, so both usually begin in the config
            // folder.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(PlotFileDir ?? GTAppUtil.GetConfigFolder(null), false);
            if (folderDialog != null)
            {
                PlotFileDir = folderDialog;
            }
        }

        void ChangeProeUserDir()
        {
            // Always opens at the user profile folder, whatever ProeUserDir currently holds.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                ProeUserDir = folderDialog;
            }
        }

        void ChangeSetupFolder()
        {
            // Uses the setup subfolder of the parametric install folder as default and trims
            // install-relative results like ChangeAdditionalFiles.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(SetupFolder ?? GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "setup"), false);
            if (folderDialog != null)
            {
                SetupFolder = folderDialog.StartsWith(GTAppUtil.GetInstallFolder("parametric")) ? Path.GetFileName(folderDialog) : folderDialog;
            }
        }

        void ChangeStartkey()
        {
            // Searches for the start key file beginning in the Creo directory, if one is set.
            var start = OpenFileDialog(ProeDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if (start != null)
            {
                try
                {
                    // Only the file name of the chosen start key is stored, not its folder.
                    ProeStdKey = Path.GetFileName(start);
                }
                catch
                {
                    // If Path.GetFileName throws, the full returned path is stored instead.
                    ProeStdKey = start;
                }
            }
        }

        void ChangeTrailDir()
        {
            // With no trail directory stored, the dialog begins in the application's temp folder.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(TrailDir ?? GTAppUtil.GetTempFolder(), false);
            if (folderDialog != null)
            {
                TrailDir = folderDialog;
            }
        }

        void ChangeUserConfDir()
        {
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(UserConfigDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                UserConfigDir = folderDialog;
            }
        }

        void ChangeWfCache()
        {
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(PtcWfCache ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                PtcWfCache = folderDialog;
            }
        }

        void ChangeWfRoot()
        {
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(PtcWfRoot ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), false);
            if (folderDialog != null)
            {
                PtcWfRoot = folderDialog;
            }
        }

        void ChangeXmlFiles()
        {
            // Default start is the definitions subfolder of the parametric install folder.
            string folderDialog = GTGenericProjectAdminViewModel.OpenFolderDialog(XmlFiles ?? GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definitions"), false);
            if (folderDialog != null)
            {
                XmlFiles = folderDialog.StartsWith(GTAppUtil.GetInstallFolder("parametric")) ? Path.GetFileName(folderDialog) : folderDialog;
            }
        }

        /// <summary>
        /// Shows a single-selection dialog filtered to .psf files and returns the chosen path.
        /// Cancel or close makes ShowDialog return false or null, and then null is returned.
        /// </summary>
        static string OpenFileDialog(string rootDir)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog { InitialDirectory = rootDir, Multiselect = false, Filter = "Creo Starkeys (*.psf) | *.psf" };

            bool? result = openFileDialog.ShowDialog();

            return result != null && result == true ? openFileDialog.FileName : null;
        }

        /// <summary>
        /// Starts from valid and only lowers IsValid: each listed path that is not empty must pass
        /// IsValidPath. Paths such as ProeDir, AltPath or SetupFolder are not checked here.
        /// </summary>
        bool Validate()
        {
            // Must be reset first, because the checks below and ValidatePlotConfig can only set
            // IsValid to false, never back to true.
            IsValid = true;
            if (!ProeUserDir.IsEmpty() && !ProeUserDir.IsValidPath())
            {
                IsValid = false;
            }

            if (!Data.IsEmpty() && !Data.IsValidPath())
            {
                IsValid = false;
            }

            if (!TrailDir.IsEmpty() && !TrailDir.IsValidPath())
            {
                IsValid = false;
            }

            if (!PtcWfRoot.IsEmpty() && !PtcWfRoot.IsValidPath())
            {
                IsValid = false;
            }

            if (!UserConfigDir.IsEmpty() && !UserConfigDir.IsValidPath())
            {
                IsValid = false;
            }

            // Runs after the reset above, so a plot-path failure still makes the whole validation
            // fail.
            ValidatePlotConfig();

            return IsValid;
        }

        /// <summary>
        /// Adds the two plot paths to the same rule: empty is accepted, anything else must be a
        /// valid path.
        /// </summary>
        void ValidatePlotConfig()
        {
            if (!PlotConfigDir.IsEmpty() && !PlotConfigDir.IsValidPath())
            {
                IsValid = false;
            }

            if (!PlotFileDir.IsEmpty() && !PlotFileDir.IsValidPath())
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// Dispatches a view command parameter to one picker: FixedPath sets ProeDir, DataDir sets
        /// Data, PlotDir sets PlotConfigDir, and the other keys match their property names. A value
        /// that is not a string, or a string matching no key, does nothing.
        /// </summary>
        void HandleChangeRequest(object x)
        {
            if (x is not string)
            {
                return;
            }

            // The checks are independent ifs, but the keys are all distinct, so at most one picker
            // runs per call.
            if ((string)x == "FixedPath")
            {
                ChangeFixedCreoPath();
            }

            if ((string)x == "Startkey")
            {
                ChangeStartkey();
            }

            if ((string)x == "ProeUserDir")
            {
                ChangeProeUserDir();
            }

            if ((string)x == "DataDir")
            {
                ChangeDataFolder();
            }

            if ((string)x == "WfRoot")
            {
                ChangeWfRoot();
            }

            if ((string)x == "WfCache")
            {
                ChangeWfCache();
            }

            if ((string)x == "TrailDir")
            {
                ChangeTrailDir();
            }

            if ((string)x == "PlotDir")
            {
                ChangePlotDir();
            }

            if ((string)x == "PlotFileDir")
            {
                ChangePlotFileDir();
            }

            if ((string)x == "UserConfigDir")
            {
                ChangeUserConfDir();
            }

            if ((string)x == "AltPath")
            {
                ChangeAltPath();
            }

            if ((string)x == "SetupFolder")
            {
                ChangeSetupFolder();
            }

            if ((string)x == "XmlFiles")
            {
                ChangeXmlFiles();
            }

            if ((string)x == "AdditionalFiles")
            {
                ChangeAdditionalFiles();
            }

            if ((string)x == "InstallTargetFolder")
            {
                ChangeInstallTargetFolder();
            }

            if ((string)x == "InstallExecutionPath")
            {
                ChangeInstallExecutionPath();
            }
        }
    }
}
