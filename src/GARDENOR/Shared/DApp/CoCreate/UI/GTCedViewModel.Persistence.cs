/*
 * Holds a CED system environment record as an editable view model: it loads the record from the
 * database, keeps a list of delete-file paths, checks path settings and writes the whole record
 * back. FetchData clears IsInit, copies every stored field, builds DelFilesCollection from the
 * semicolon-separated DelFiles string, picks the global values, and only then sets IsInit again.
 * After that, ChangeSetting saves on each valid change, and OnSave and OnDelete rebuild DelFiles
 * from the list before saving. DispatchSettingChange maps a property name to the folder picker for
 * that path.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using App_CED.DApp.CoCreate.Enum;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using JetBrains.Annotations;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    public sealed partial class GTCedViewModel : GTAbstractProjectViewModel<GTCedToolTipViewModel>,
        IGTCedSystemEnvs
    {
        /// <summary>
        ///     Use Pdm.
        /// </summary>
        public GTCedPdm UsePdm
        {
            get;
            set;
        }

        public string UserDir
        {
            get;
            set;
        }

        /// <summary>
        ///     Use Tspro
        /// </summary>
        public GTYesNo UseTsPro
        {
            get;
            set;
        }

        public string WgmHome
        {
            get;
            set;
        }

        /// <summary>
        ///     wmdt home dir.
        /// </summary>
        public string WmdtDir
        {
            get;
            set;
        }
        /// <summary>
        /// Custom path for WMDT
        /// </summary>
        public string WmdtDirCustom { get; set; }

        public string WmdtProfile
        {
            get;
            set;
        }

        public string WorkDir
        {
            get;
            set;
        }

        /// <summary>
        ///     Write plot definition file.
        /// </summary>
        public GTYesNo WritePlotDefs
        {
            get;
            set;
        }

        /// <summary>
        ///     Sets the global setting to the current settings.
        /// </summary>
        /// <returns>
        ///     Returns the global setting.
        /// </returns>
        public IGTCedSystemEnvs SetToDefault()
        {
            // Nothing is reset here; the instance is returned with its current values.
            return this;
        }

        /// <summary>
        ///     Detect changes on changes and save on valid data.
        /// </summary>
        /// <param name="propertyName">
        ///     Changed property.
        /// </param>
        protected override void ChangeSetting(string propertyName)
        {
            // IsInit is false during FetchData's bulk copy, so loading does not save once per
            // field. Validate itself assigns IsValid, so changes to IsValid are not handled as
            // edits.
            if (!IsInit || propertyName == "IsValid")
                return;

            // Any invalid path blocks the save, so the stored record keeps its earlier values.
            if (!Validate())
                return;

            // The whole record is written through its interface, not just the changed property.
            SutDbContext.Db.Save(this.AsInterface());
        }

        /// <summary>
        /// Left empty because saving is done by ChangeSetting, OnSave and OnDelete.
        /// </summary>
        protected override void Save(object sender, PropertyChangedEventArgs e)
        {
        }

        public override bool Equals(object obj)
        {
            // Equality uses only Id and accepts any IGTCedSystemEnvs, which matches GetHashCode
            // below.
            return obj is IGTCedSystemEnvs other && Id == other.Id;
        }

        /// <summary>
        ///     Fetch settings from Database.
        /// </summary>
        /// <param name="id">
        ///     Database id.
        /// </param>
        public void FetchData(long id, GTAccessGroupType type)
        {
            // Cleared before the copy below so the assignments do not trigger saves through
            // ChangeSetting.
            IsInit = false;
            var setting = SutDbContext.Db.GetSystemEnv<IGTCedSystemEnvs>(id);
            // When no record exists for the id, IsInit stays false, so later edits are never
            // saved.
            if (setting == null)
                return;

            // Selectable languages
            SelectableLangs = new ObservableCollection<string>
            {
                "",
                "Ced_Lang_System",
                "Ced_Lang_English",
                "Ced_Lang_German",
                "Ced_Lang_Italian",
                "Ced_Lang_French",
                "Ced_Lang_Spanish",
                "Ced_Lang_Japanese"
            };

            Id = setting.Id;
            SystemEnvId = setting.SystemEnvId;
            StandardSystemEnvs = setting.StandardSystemEnvs;
            // Builds the editable list from the stored string before DelFiles itself is assigned.
            FetchDelFiles(setting);
            DelFiles = setting.DelFiles;
            InstallDir = setting.InstallDir;
            WorkDir = setting.WorkDir;
            PlotFile = setting.PlotFile;
            Lang = setting.Lang;
            UserDir = setting.UserDir;
            SyncBeforeProjectStart = setting.SyncBeforeProjectStart;
            LicenseServer = setting.LicenseServer;
            ShowLics = setting.ShowLics;
            GetUsedBy = setting.GetUsedBy;
            TimeoutLicServer = setting.TimeoutLicServer;
            DelPlotDefs = setting.DelPlotDefs;
            WritePlotDefs = setting.WritePlotDefs;
            DelSolidPowerDir = setting.DelSolidPowerDir;
            DelDefaultSettings = setting.DelDefaultSettings;
            AllowInteraction = setting.AllowInteraction;
            StoreLayoutFile = setting.StoreLayoutFile;
            UseTsPro = setting.UseTsPro;
            TsProDir = setting.TsProDir;
            SolidPowerParts = setting.SolidPowerParts;
            UsePdm = setting.UsePdm;
            WmdtProfile = setting.WmdtProfile;
            WmdtDir = setting.WmdtDir;
            WmdtDirCustom = setting.WmdtDirCustom;
            WgmHome = setting.WgmHome;
            HpglPlotten = setting.HpglPlotten;
            // Get Global Values
            if (id != 1)
                GlobalValues = SutDbContext.Db.GetSystemEnv<IGTCedSystemEnvs>(1);
            else
            {
                // Record 1 holds the global values. Any other id loads record 1 as GlobalValues,
                // while record 1 itself gets a freshly built record instead.
                GlobalValues = new GTTblCedSystemEnv().AsInterface();
                GlobalValues.SetToDefault();
            }

            // Tells the tooltips whether the global record is being edited.
            InitToolTips(id == 1);
            // Saving through ChangeSetting starts only from this point.
            IsInit = true;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        ///     Called on save.
        /// </summary>
        /// <param name="id"></param>
        public void OnSave(int id)
        {
            // One more than the highest Id in the list; for Ids 0, 1 and 2 it is 3. FetchDelFiles
            // always leaves at least the Id 0 entry, so the list is not empty after a fetch.
            var maxId = DelFilesCollection.OrderBy(f => f.Id).Last().Id + 1;

            // first
            if (id == 0)
            {
                // The blank input row carries Id 0. Once it is saved, it gets a real Id, which
                // frees Id 0 for the next blank row. First throws if no row has that Id.
                DelFilesCollection.First(x => x.Id == id).Id = maxId;
            }

            if (IsInit)
            {
                // Joined with ';', the format FetchDelFiles splits. An empty path leaves an empty
                // segment, for example "a;b;", which is dropped on the next load.
                DelFiles = string.Join(';', DelFilesCollection.Select(x => x.Path));
                SutDbContext.Db.Save(this.AsInterface());
            }

            // add new item
            if (!DelFilesCollection.Any(x => x.Path.IsEmpty()))
            {
                // A new blank row is added only when no empty-path row remains, so the list keeps
                // a single row open for input.
                DelFilesCollection.Add(new GTCedDelItem
                {
                    Id = 0,
                    Path = "",
                });
            }
        }

        /// <summary>
        ///     Called on delete.
        /// </summary>
        /// <param name="id"></param>
        internal void OnDelete(int id)
        {
            // First throws when no row has this Id.
            var item = DelFilesCollection.First(x => x.Id == id);
            DelFilesCollection.Remove(item);
            if (IsInit)
            {
                // Same rewrite as in OnSave, so the stored string matches the list after the
                // removal.
                DelFiles = string.Join(';', DelFilesCollection.Select(x => x.Path));
                SutDbContext.Db.Save(this.AsInterface());
            }
        }

        void ChangeInstallDir()
        {
            // The picker starts at the current value, or at the user profile when the value is
            // null. A null result leaves the setting unchanged. The other Change methods follow
            // the same pattern.
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir ??
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if (file != null)
                InstallDir = file;
        }

        void ChangeSolidPowerParts()
        {
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(SolidPowerParts ??
                GTAppUtil.GetDataFolder("elements_direct"));
            if (file != null)
                SolidPowerParts = file;
        }

        void ChangeTsProDir()
        {
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(TsProDir ??
                GTAppUtil.GetDataFolder("elements_direct"));
            if (file != null)
                TsProDir = file;
        }

        void ChangeUserDir()
        {
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(UserDir ??
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if (file != null)
                UserDir = file;
        }

        void ChangeWgmHome()
        {
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(WgmHome ??
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if (file != null)
                WgmHome = file;
        }

        void ChangeWmdtDir()
        {
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(WmdtDir ??
                GTAppUtil.GetDataFolder("elements_direct"));
            if (file != null)
                WmdtDir = file;
        }

        void ChangeWmdtDirCustom()
        {
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(WmdtDirCustom ??
                                                                       GTAppUtil.GetDataFolder("elements_direct"));
            if (file != null)
                WmdtDirCustom = file;
        }

        void ChangeWorkDir()
        {
            // Unlike the other pickers, this one always starts at the user profile and ignores the
            // current WorkDir.
            var file = GTGenericProjectAdminViewModel.OpenFolderDialog(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if (file != null)
                WorkDir = file;
        }

        void FetchDelFiles([NotNull] IGTCedSystemEnvs tblSystemEnvs)
        {
            // Replaces the previous list, so fetching again does not add rows twice.
            DelFilesCollection = [];
            if (!tblSystemEnvs.DelFiles.IsEmpty())
            {
                // Empty segments are dropped and Ids run from 1 in stored order; ";;a;b" gives a
                // as 1 and b as 2.
                var parts = tblSystemEnvs.DelFiles.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var id = 1;
                foreach (var path in parts)
                {
                    DelFilesCollection.Add(new GTCedDelItem
                    {
                        Id = id,
                        Path = path,
                    });
                    id++;
                }
            }

            // A trailing blank row with Id 0 and no path serves as the input row that OnSave later
            // renumbers.
            DelFilesCollection.Add(new GTCedDelItem
            {
                Id = 0
            });
        }

        bool Validate()
        {
            // Starts as valid and is cleared by any failing check. Empty paths pass, and a
            // non-empty path must satisfy IsValidPath. One bad path marks the whole record
            // invalid.
            IsValid = true;

            if (!WorkDir.IsEmpty() &&
                !WorkDir.IsValidPath())
                IsValid = false;

            if (!UserDir.IsEmpty() &&
                !UserDir.IsValidPath())
                IsValid = false;

            if (!InstallDir.IsEmpty() &&
                !InstallDir.IsValidPath())
                IsValid = false;

            if (!TsProDir.IsEmpty() &&
                !TsProDir.IsValidPath())
                IsValid = false;

            if (!SolidPowerParts.IsEmpty() &&
                !SolidPowerParts.IsValidPath())
                IsValid = false;

            if (!WmdtDir.IsEmpty() &&
                !WmdtDir.IsValidPath())
                IsValid = false;

            if (!WmdtDirCustom.IsEmpty() &&
                !WmdtDirCustom.IsValidPath())
                IsValid = false;

            if (!WgmHome.IsEmpty() &&
                !WgmHome.IsValidPath())
                IsValid = false;

            return IsValid;
        }

        void DispatchSettingChange(object x)
        {
            // Anything that is not a string, or a name not listed here, falls through and does
            // nothing.
            switch (x as string)
            {
                case "InstallDir":
                    ChangeInstallDir();
                    break;
                case "WorkDir":
                    ChangeWorkDir();
                    break;
                case "UserDir":
                    ChangeUserDir();
                    break;
                case "TsProDir":
                    ChangeTsProDir();
                    break;
                case "SolidPowerParts":
                    ChangeSolidPowerParts();
                    break;
                case "WmdtDir":
                    ChangeWmdtDir();
                    break;
                case "WmdtDirCustom":
                    ChangeWmdtDirCustom();
                    break;
                case "WgmHome":
                    ChangeWgmHome();
                    break;
            }
        }
    }
}
