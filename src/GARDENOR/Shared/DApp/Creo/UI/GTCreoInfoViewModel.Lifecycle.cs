/*
 * Fills the Creo project settings view from the GTCreoProject that Prj yields through
 * TryGetTarget, and writes some user choices back to it. Calc and ReValidate queue their work
 * through GTDispatcherHelper.CheckBeginInvokeOnUI. They copy project, app and system-environment
 * values into bindable properties and fetch the config and support view models from project.App.
 * ChangeSetting sends a changed language or start key back to the project. ResolveTkNames reads
 * toolkit names from files in the text directory, the alternate path and the plugin folders.
 * GetConfigData gathers the config options of every level into one list.
 */
using Api.Enums;
using Api.Enums.SUT;
using CommunityToolkit.Mvvm.ComponentModel;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Sync;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Threading;
using PostSharp.Patterns.Xaml;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Threading;
using Shared.Util;
using Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        #region Initialisierung

        #region Properties

        public GTGenericConfigViewModel UserFolderCproViewModel { get; private set; }

        public GTGenericConfigViewModel UserSearchmodeCproViewModel { get; private set; }

        /// <summary>
        /// Setting the path also refreshes its derived values. The destination is the parent
        /// directory, or empty when GetParentDirectory returns null or throws. Size and last-write
        /// time come from the file itself and from the sibling "&lt;path&gt;.old", for example
        /// "ui.cfg.old". Each pair becomes empty when its file does not exist. The times use the
        /// current culture's ToString format.
        /// </summary>
        public string UserUi
        {
            get => _userUi;
            set
            {
                SetProperty(ref _userUi, value);
                OnPropertyChanged(nameof(UserUi));
                try
                {
                    UserUiDestination = GTPathUtil.GetParentDirectory(_userUi) ?? string.Empty;
                }
                catch
                {
                    UserUiDestination = string.Empty;
                }
                if (System.IO.File.Exists(_userUi))
                {
                    var fi = new System.IO.FileInfo(_userUi);
                    UserUiLength = GTSyncFileUtil.GetSizeWithUnit(fi.Length);
                    UserUiChangeDate = fi.LastWriteTime.ToString();
                }
                else
                {
                    UserUiLength = string.Empty;
                    UserUiChangeDate = string.Empty;
                }
                if (System.IO.File.Exists($"{_userUi}.old"))
                {
                    var fi = new System.IO.FileInfo($"{_userUi}.old");
                    UserUiOldLength = GTSyncFileUtil.GetSizeWithUnit(fi.Length);
                    UserUiOldChangeDate = fi.LastWriteTime.ToString();
                }
                else
                {
                    UserUiOldLength = string.Empty;
                    UserUiOldChangeDate = string.Empty;
                }
            }
        }

        public string UserUiChangeDate { get; set; }

        public string UserUiDestination { get; set; }

        public string UserUiLength { get; set; }

        public string UserUiOldChangeDate { get; set; }

        public string UserUiOldLength { get; set; }

        public string WarningMsg
        {
            // The getter falls back to the error text when no warning is set. With _warningMsg
            // empty and _errorMsg "X", it returns "X".
            get => !_warningMsg.IsEmpty() ? _warningMsg : _errorMsg;
            set
            {
                SetProperty(ref _warningMsg, value);
                OnPropertyChanged(nameof(WarningMsg));
            }
        }

        public string Windchill { get; set; }

        public string WorkingDir { get; set; }

        #endregion

        #endregion

        #region Methoden

        #region Helper

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Reacts to a changed setting only while the project can still be reached through Prj.
        /// Every other property name is ignored.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
            if (Prj == null)
            {
                return;
            }

            if (!Prj.TryGetTarget(out GTCreoProject project))
            {
                return;
            }

            if (project == null)
            {
                return;
            }

            // Enum.GetValues yields one entry per named GTCreoLangId constant, so the loop runs
            // once for each constant whose value equals Lang. If Lang is not a defined value,
            // nothing is sent or stored. For a value of 3, TxtLangId becomes "3", the form that
            // Calc parses back with int.Parse.
            if (propertyName == nameof(Lang))
            {
                var value = (int)Lang;
                foreach (var languageId in Enum.GetValues(typeof(GTCreoLangId))
                    .Cast<int>()
                    .Where(val => val == value))
                {
                    // Statistik: Sprache geaendert.
                    Globals.TelemetryProxy.SendStoryLine("Creo_Lang_Change", $"lang: {GTEnumHelperUtil.GetStringAttribute(Lang)}");
                    project.Prj.TxtLangId = languageId.ToString();
                }
            }
            else if (propertyName == nameof(SelectedStartKey) && SelectedStartKey != null)
            {
                // Stores the key's id as the user's "txtProeKey" customization for this project.
                // Project.Customizations is then set to null.
                UserContext.UserCustomization.AddUserCustomization(project.Prj.IntProjectId,
                    GTProjectType.Creo, "txtProeKey", SelectedStartKey.KeyId.ToString());
                project.Customizations = null;
            }
        }

        /// <summary>
        /// called by Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            LicenseViewModel?.Dispose();
        }
        #endregion
        #region Aktionen


        /// <summary>
        /// Main method to refresh the GT Project Setting GUI
        /// </summary>
        public void Calc()
        {
            // The whole refresh runs inside the queued action, so the properties change only when
            // that action executes, not when Calc returns. _init is false while the values are
            // copied and becomes true only at the end. If the project can no longer be reached, it
            // stays false.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _init = false;
                if (!Prj.TryGetTarget(out GTCreoProject project))
                {
                    return;
                }

                LicServers = project.App.LicServers;
                Features = project.App.Features;
                Name = project.Prj.TxtProjectName;
                // A project that still needs installing shows its install target folder. Otherwise
                // the view shows the directory of the installed app.
                Dir = project.NeedsInstall ? project.SysEnv.InstallTargetFolder : project.App.AppDefinition.GetInstallDir();
                // An empty project key keeps the previously shown Startkey instead of clearing it.
                Startkey = project.Prj.TxtProeKey.IsEmpty() ? Startkey : project.Prj.TxtProeKey;
                // The full psf file path exists only for an installed project with a key, so it is
                // empty in both other cases.
                CompleteStartkey = project.Prj.TxtProeKey.IsEmpty() || project.NeedsInstall ? string.Empty : project.App.AppDefinition.GetPsfFile(project.Prj.TxtProeKey);
                DataDir = project.Prj.TxtSutData;
                ProjectDir = project.Prj.TxtApplprojectdir;
                WorkingDir = project.App.WorkingDir;
                Information = project.Prj.TxtComment;
                var rel = GenerateRelease(project);
                // With UseExternStart 1 and rel "10.0", Release reads "Creo <type> 10.0 (64Bit)
                // (Extern)". With any other value the suffix is empty, and the string ends in a
                // space.
                var ext = project.Prj.UseExternStart == 1 ? "(Extern)" : "";
                Release = $"Creo {project.Prj.GetCreoType()} {rel} (64Bit) {ext}";
                Shipcode = project.NeedsInstall ? project.App.Setup : project.App.GetVersion();
                // The alternate path is shown only if it is switched on, an AppDefinition exists
                // and the app version is above 9.0.2.0.
                ShowAltPath = project.SysEnv.UseAltPath == GTYesNo.Yes && project.App.AppDefinition != null && project.App.AppDefinition.IsHigherThan("9.0.2.0");
                AltPath = project.SysEnv.AltPath;
                InstalledLang = new ObservableCollection<GTCreoLangId>(project.GetLangToShow());
                try
                {
                    // A null or non-numeric TxtLangId makes int.Parse throw, and the language
                    // falls back to None. A number that matches no constant is still cast without
                    // error.
                    Lang = (GTCreoLangId)int.Parse(project.Prj.TxtLangId);
                }
                catch
                {
                    Lang = GTCreoLangId.None;
                }
                // Errors and warnings both read ErrorObject.Error. When a project has both, the
                // two messages show the same text.
                ErrorMsg = project.ErrorObject != null && project.HasErrors
                    ? project.ErrorObject.Error
                    : "";
                WarningMsg = project.ErrorObject != null && project.HasWarnings
                    ? project.ErrorObject.Error
                    : "";

                LangIsSelectable = project.SysEnv.StandardSystemEnvs.DisplayLangSel; // set the visibility of the combobox
                CreoIsSelectable = project.SysEnv.DisplayCreoSel; // should the combobox be visible or not

                // The support (Csup) and config (Cpro) view models are fetched again on each Calc,
                // one for each GTConfigProType level. ReValidate repeats the same set.
                GlobalCsupViewModel = project.App.GetViewModel(GTConfigProType.GlobalSup);
                SearchModeCsupViewModel = project.App.GetViewModel(GTConfigProType.SearchmodeSup);
                UnitCsupViewModel = project.App.GetUnitViewModel(GTConfigProType.UnitSup);
                UnitSearchModeCsupViewModel = project.App.GetUnitViewModel(GTConfigProType.UnitSupSearchmode);
                PrjSearchModeCsupViewModel = project.App.GetViewModel(GTConfigProType.ProjectSearchmodeSup);
                ProjectCsupViewModel = project.App.GetViewModel(GTConfigProType.ProjectSup);

                GlobalCproViewModel = project.App.GetViewModel(GTConfigProType.Global);
                SearchModeCproViewModel = project.App.GetViewModel(GTConfigProType.Searchmode);
                PrjSearchModeCproViewModel = project.App.GetViewModel(GTConfigProType.ProjectSearchmode);
                ProjectCproViewModel = project.App.GetViewModel(GTConfigProType.Project);
                PrivateCproViewModel = project.App.GetViewModel(GTConfigProType.User);
                UnitCproViewModel = project.App.GetUnitViewModel(GTConfigProType.Unit);
                UnitSearchmodeCproViewModel = project.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
                UserFolderCproViewModel = project.App.GetViewModel(GTConfigProType.UserFolder);
                UserSearchmodeCproViewModel = project.App.GetViewModel(GTConfigProType.UserSearchmode);

                SelectableConfigProViewModelAll = project.App.GetViewModel(GTConfigProType.SelectableAll);
                // The paged selectable list is the project model's own collection, assigned by
                // reference.
                SelectableConfigProsPaged = project.Model.SelectableConfigProsPaged;

                // ResolveTkNames reads ToolkitEntries from this model, so it depends on Calc
                // having assigned it first.
                TkInfoModel = project.App.TkInfoModel;

                HasErrors = project.HasErrors;
                HasWarnings = project.HasWarnings;
                GetUsedBy = project.SysEnv.GetUsedBy == GTYesNo.Yes;
                LicCalc = project.SysEnv.ShowLics == GTYesNo.Yes;

                // The start key list keeps the project's active keys only, sorted by SortPos and
                // then by DisplayName; the project's own key is selected without storing it as the
                // user's choice.
                this.StartKeyList = new ObservableCollection<GTPsfKeyUsageDto>(
                    project.PsfKeyList.Where(o => o.Active == true)
                        .OrderBy(o => o.SortPos)
                        .ThenBy(o => o.DisplayName)
                );
                // The key is matched against TxtProeKey without regard to case. With no match,
                // SelectedStartKey becomes null.
                SetProperty(ref _selectedStartKey, StartKeyList.FirstOrDefault(x => string.Equals(x.PsfKey, project.Prj.TxtProeKey, StringComparison.OrdinalIgnoreCase)), nameof(SelectedStartKey));
                _init = true;
            });
        }

        public override void FetchData(long id)
        {
        }

        /// <summary>
        /// The options are collected into a new list by the Add helpers in this order: global,
        /// unit, project, user, support. The unit level is added only when Globals.HasAdvExtLic is
        /// set.
        /// </summary>
        public IEnumerable<GTPtcConfigOption> GetConfigData()
        {
            List<GTPtcConfigOption> configOptions = new();
            AddGlobal(configOptions);
            if (Globals.HasAdvExtLic)
            {
                AddUnit(configOptions);
            }
            AddProject(configOptions);
            AddUser(configOptions);
            AddSups(configOptions);

            return configOptions;
        }

        /// <summary>
        /// Does nothing while the project is unreachable or not yet installed, because the text and
        /// plugin directories come from the installed AppDefinition.
        /// </summary>
        public void ResolveTkNames()
        {
            if (!Prj.TryGetTarget(out GTCreoProject project))
            {
                return;
            }

            if(project.NeedsInstall)
                return;

            // Names from the registered toolkit entries go to TkNames. The .dat files found below
            // go to TkTextNames, TkAltPathNames or TkAppDataNames, depending on their location.
            foreach (var e in TkInfoModel.ToolkitEntries)
            {
                ExtractNames(project, e, TkNames);
            }

            // Checks prodev.dat, protk.dat and creotk.dat in the app's text directory. Each file
            // is read only if it exists, so any subset can be present.
            var protkPath = GTFileUtil.PathCombine(project.App.AppDefinition.GetTextDir(), "prodev.dat");
            if (System.IO.File.Exists(protkPath))
            {
                var entry = new GTToolkitEntryViewModel(string.Empty, protkPath, true);
                ExtractNames(project, entry, TkTextNames);
            }

            protkPath = GTFileUtil.PathCombine(project.App.AppDefinition.GetTextDir(), "protk.dat");
            if (System.IO.File.Exists(protkPath))
            {
                var entry = new GTToolkitEntryViewModel(string.Empty, protkPath, true);
                ExtractNames(project, entry, TkTextNames);
            }

            var cretkPath = GTFileUtil.PathCombine(project.App.AppDefinition.GetTextDir(), "creotk.dat");
            if (System.IO.File.Exists(cretkPath))
            {
                var entry = new GTToolkitEntryViewModel(string.Empty, cretkPath, true);
                ExtractNames(project, entry, TkTextNames);
            }

            // Starting from Creo 9 we can have a Alt Path
            if (project.App.AppDefinition.IsLowerThan("9.0.1.0")
                || project.SysEnv.UseAltPath != GTYesNo.Yes
                || project.SysEnv.AltPath.IsEmpty())
            {
            }
            else
            {
                var prodPath = GTFileUtil.PathCombine(project.SysEnv.AltPath, "prodev.dat");
                if (System.IO.File.Exists(prodPath))
                {
                    var entry = new GTToolkitEntryViewModel(string.Empty, prodPath, true);
                    ExtractNames(project, entry, TkAltPathNames);
                }

                var protPath = GTFileUtil.PathCombine(project.SysEnv.AltPath, "protk.dat");
                if (System.IO.File.Exists(protPath))
                {
                    var entry = new GTToolkitEntryViewModel(string.Empty, protPath, true);
                    ExtractNames(project, entry, TkAltPathNames);
                }

                var cretPath = GTFileUtil.PathCombine(project.SysEnv.AltPath, "creotk.dat");
                if (System.IO.File.Exists(cretPath))
                {
                    var entry = new GTToolkitEntryViewModel(string.Empty, cretPath, true);
                    ExtractNames(project, entry, TkAltPathNames);
                }
            }

            var progPath = project.App.AppDefinition.GetProgramDataPluginFolder();
            // Without a plugin folder there is nothing more to read. This return is the method's
            // last step.
            if (!GTFileUtil.DirectoryExists(progPath))
            {
                return;
            }

            // GetDirectories lists only the direct subfolders, so files nested deeper are not
            // found.
            var directories = System.IO.Directory.GetDirectories(progPath);

            // Files are processed grouped by file name: first every protk.dat in all subfolders,
            // then every prodev.dat, then every creotk.dat.
            foreach (var item in directories
            .Select(dir => GTFileUtil.PathCombine(dir, "protk.dat"))
            .Where(System.IO.File.Exists))
            {
                var entry = new GTToolkitEntryViewModel(string.Empty, item, true);
                ExtractNames(project, entry, TkAppDataNames);
            }

            foreach (var item in directories.Select(dir => GTFileUtil.PathCombine(dir, "prodev.dat")).Where(System.IO.File.Exists))
            {
                var entry = new GTToolkitEntryViewModel(string.Empty, item, true);
                ExtractNames(project, entry, TkAppDataNames);
            }

            foreach (var item in directories.Select(dir => GTFileUtil.PathCombine(dir, "creotk.dat")).Where(System.IO.File.Exists))
            {
                var entry = new GTToolkitEntryViewModel(string.Empty, item, true);
                ExtractNames(project, entry, TkAppDataNames);
            }
        }

        public void ReValidate(bool onlySelectables = false)
        {
            GTCreoProject project;
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The filtered list is cleared before the project check, so it stays empty when
                // the project is gone.
                SelectableConfigProViewModelAllFiltered.Clear();
                if (!Prj.TryGetTarget(out project))
                {
                    return;
                }
                // Wrapping the SelectableAll view model in a new ObservableCollection copies its
                // items. The visible choose keys added next therefore do not change the collection
                // the app returned.
                SelectableConfigProViewModelAll = new ObservableCollection<GTProjectOptionsInfo>(project.App.GetViewModel(GTConfigProType.SelectableAll));
                foreach (var item in project.Model.SelectableChooseKeys.Where(x => x.IsVisible))
                {
                    SelectableConfigProViewModelAll.Add(item);
                }
                // An item stays if any ';'-separated part of its FileName has exactly one dot, or
                // contains an enabled tag, ignoring case. "config.pro" passes because Split gives
                // two pieces. "std.v2.pro" gives three pieces and passes only if, for example, an
                // enabled tag "V2" is found in it.
                foreach (var item in SelectableConfigProViewModelAll.Where(x => x is not null && (x.FileName.Split(';')
                              .Any(y => y.Split('.').Length == 2)
                              || project.TagList.Where(t => t.Enabled)
                              .Any(s => x.FileName.Split(';')
                              .Any(y => y.ToLower().Contains(s.Tag.ToLower()))))))
                {
                    SelectableConfigProViewModelAllFiltered.Add(item);
                }
                // With onlySelectables set, only the selectable lists are rebuilt and the config
                // and support view models keep their current instances.
                if (onlySelectables)
                {
                    return;
                }

                GlobalCsupViewModel = project.App.GetViewModel(GTConfigProType.GlobalSup);
                SearchModeCsupViewModel = project.App.GetViewModel(GTConfigProType.SearchmodeSup);
                UnitSearchModeCsupViewModel = project.App.GetUnitViewModel(GTConfigProType.UnitSupSearchmode);
                PrjSearchModeCsupViewModel = project.App.GetViewModel(GTConfigProType.ProjectSearchmodeSup);
                // Unit support settings are read through the unit view model.
                UnitCsupViewModel = project.App.GetUnitViewModel(GTConfigProType.UnitSup);
                ProjectCsupViewModel = project.App.GetViewModel(GTConfigProType.ProjectSup);

                GlobalCproViewModel = project.App.GetViewModel(GTConfigProType.Global);
                SearchModeCproViewModel = project.App.GetViewModel(GTConfigProType.Searchmode);
                PrjSearchModeCproViewModel = project.App.GetViewModel(GTConfigProType.ProjectSearchmode);
                ProjectCproViewModel = project.App.GetViewModel(GTConfigProType.Project);
                PrivateCproViewModel = project.App.GetViewModel(GTConfigProType.User);
                UnitCproViewModel = project.App.GetUnitViewModel(GTConfigProType.Unit);
                UnitSearchmodeCproViewModel = project.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
                UserFolderCproViewModel = project.App.GetViewModel(GTConfigProType.UserFolder);
                UserSearchmodeCproViewModel = project.App.GetViewModel(GTConfigProType.UserSearchmode);
            });
        }

        /// <summary>
        /// PostSharp's Background attribute runs the call on a background thread, so the caller
        /// does not wait for ValidateProject to finish.
        /// </summary>
        [Background]
        public void ReValidateProject(bool fullValidation) => ValidateProject(fullValidation);

        #endregion

        #endregion
    }
}
