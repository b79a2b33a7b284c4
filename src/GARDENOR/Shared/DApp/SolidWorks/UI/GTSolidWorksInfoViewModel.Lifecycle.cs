/*
 * Mirrors a SolidWorks project's state into the info panel's bindable properties, reaching the
 * project only while Prj.TryGetTarget still yields it. Calc copies names, folders, config view
 * models, licence servers, language and messages from the project on the UI dispatcher. ReValidate
 * rebuilds the selectable option lists, and ReValidateProject clears licences and can rerun the
 * project's validations. ResolveAddInNames reads the AddIns registry key for each toolkit entry of
 * the AddInInfoModel that Calc assigns. It adds a named row or a "not found" row to AddInNames,
 * skipping duplicates.
 */
using App_SolidWorks.DApp.SolidWorks.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using Database.Model.System;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Core.DApp.SolidWorks.ConfigTasks;
using GARDENOR.DApp.SolidWorks.License.events;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARDENOR.Shared.DApp.SolidWorks.UI
{
    /// <summary> The info and message viewmodel for the Services UI. </summary>
    public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        #region Instance Properties

        /// <summary>
        /// Gets or sets the Selected Index 
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            // The helper is only updated when SetProperty reports an actual change and the project
            // is still reachable; if no GTSelectedInfoHelper is registered, the index stays local.
            set { if (SetProperty(ref _selectedIndex, value, nameof(SelectedIndex))
                    &&Prj != null && Prj.TryGetTarget(out var prj))
                {
                    var selectedInfoHelper = Ioc.Default.GetService<GTSelectedInfoHelper>();
                    if (selectedInfoHelper != null)
                    {
                        // The index is stored per project in the shared helper, indexed by the
                        // project object.
                        selectedInfoHelper[prj] = SelectedIndex;
                    }
                } 
            }
        }

        /// <summary>
        /// Gets or sets the sort position
        /// </summary>
        public override int SortPos { get; set; }

        /// <summary>
        /// Gets the user folder sldreg view model
        /// </summary>
        public GTGenericConfigViewModel UserFolderSldregViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the user PDM sldreg view model
        /// </summary>

        public GTGenericConfigViewModel UserPdmSldregViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the version
        /// </summary>
        public GTSolidWorksVersion Version { get; set; }


        /// <summary>
        /// Gets or Sets the warning messages
        /// </summary>
        public string WarningMsg
        {
            // With no warning set, the getter falls back to the error text: _warningMsg empty and
            // _errorMsg "E" yields "E".
            get => _warningMsg.IsEmpty() ? _errorMsg : _warningMsg;
            set => SetProperty(ref _warningMsg, value, nameof(WarningMsg));
        }
        #endregion

        #region Instance Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only Lang changes are acted on; other property names, or a project that can no longer be
        /// obtained, leave the project untouched.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
            if (this.Prj == null)
                return;

            if (!this.Prj.TryGetTarget(out GTSolidWorksProject prj))
                return;

            if (propertyName == nameof(Lang))
            {
                // The telemetry entry is sent before the new language is written to the project.
                Globals.TelemetryProxy.SendStoryLine("Swx_Lang_Change", "lang: " + Lang.GetStringAttribute());

                prj.Prj.Lang = Lang;
            }
        }

        /// <summary>
        /// Only the managed LicenseViewModel is released, and only when disposing is true; there is
        /// no finalizer, so a false call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.LicenseViewModel?.Dispose();
            }
        }

        public void Calc()
        {
            // The whole copy runs inside the callback given to
            // GTDispatcherHelper.CheckBeginInvokeOnUI, so bound properties change there rather
            // than directly in the caller.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (!this.Prj.TryGetTarget(out GTSolidWorksProject prj))
                    return;

                Name = prj.Prj.ProjectName;
                ProjectDir = prj.Prj.ProjectDir;
                DataDir = prj.Prj.DataDir;

                // Install folder precedence: the system environment value, replaced by the
                // project's own InstallDir when Version is Path and that folder is set, then the
                // app definition's SolidWorksFolder if still empty.
                InstallDir = prj.SysEnv.InstallDir;

                if (prj.Prj.Version == GTSolidWorksVersion.Path && !prj.Prj.InstallDir.IsEmpty())
                {
                    InstallDir = prj.Prj.InstallDir;
                }

                if (InstallDir.IsEmpty())
                {
                    InstallDir = prj.App.AppDefinition.SolidWorksFolder;
                }

                GlobalSldregViewModel = prj.App.GetViewModel(GTConfigProType.Global);

                PdmSldregViewModel = prj.App.GetViewModel(GTConfigProType.Searchmode);
                PrjPdmSldregViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmode);

                ProjectSldregViewModel = prj.App.GetViewModel(GTConfigProType.Project);
                PrivateSldregViewModel = prj.App.GetViewModel(GTConfigProType.User);
                UnitSldregViewModel = prj.App.GetUnitViewModel(GTConfigProType.Unit);
                UnitPdmSldregViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);

                UserFolderSldregViewModel = prj.App.GetViewModel(GTConfigProType.UserFolder);
                UserPdmSldregViewModel = prj.App.GetViewModel(GTConfigProType.UserSearchmode);

                SelectableConfigProViewModelAll = prj.App.GetViewModel(GTConfigProType.SelectableAll);
                SelectableConfigProsPaged = prj.Model.SelectableConfigProsPaged;

                LicServers = prj.App.LicServers;
                // Splitting on ';' drops empty parts, so "srv1;;srv2;" gives two servers, each
                // announced with the lmutil path and the FlexNet timeout in milliseconds.
                var servers = LicServers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var server in servers)
                {

                    GTMessenger.Send(new GTAddSwLicContextMessage(server, GTSolidWorksApp.GetLmUtilExe(), prj.SysEnv.TimeoutFlexNetServer.AsMilliseconds()));

                }

                LicCalc = (prj.SysEnv.ShowLics == GTYesNo.Yes);
                GetUsedBy = (prj.SysEnv.GetUsedBy == GTYesNo.Yes);

                this.LangIsSelectable = prj.SysEnv.StandardSystemEnvs.DisplayLangSel;

                AddInInfoModel = prj.App.AddInInfoModel;

                this.Version = prj.Prj.Version;

                this.Lang = prj.Prj.Lang;

                // Error text is only shown when the project has both an error object and
                // HasErrors; otherwise it becomes an empty string.
                ErrorMsg = prj.ErrorObject != null && prj.HasErrors ? prj.ErrorObject.Error : "";


                // Warning text comes from the app's error object and only when the app reports
                // warnings.
                WarningMsg = prj.App.GetError() != null && prj.App.HasWarnings() ? prj.App.GetError().Error : "";
                DefaultConfig = GTSolidWorksDefaultConfigTask.GetDefaultConfig(prj, prj.App);

                // Both flags come from the project here, while ReValidateProject takes them from
                // the app.
                HasErrors = prj.HasErrors;
                HasWarnings = prj.HasWarnings;
            });
        }

        /// <summary>
        /// Loading by id does nothing for this view model.
        /// </summary>
        public override void FetchData(long id)
        {

        }
        
        /// <summary>
        /// Resolve the AddInNames from Registry
        /// </summary>
        public void ResolveAddInNames()
        {
            // Relies on AddInInfoModel, which is assigned in Calc.
            foreach (var entry in AddInInfoModel.ToolkitEntries)
            {
                ExtractNames(entry, AddInNames);
            }
        }

        /// <summary>
        /// Revalidate project
        /// </summary>
        public void ReValidate(bool onlySelectables = false)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Cleared before the project lookup, so a project that can no longer be obtained
                // leaves the filtered list empty.
                SelectableConfigProViewModelAllFiltered.Clear();

                if (!this.Prj.TryGetTarget(out GTSolidWorksProject prj))
                    return;

                // A fresh collection built from the app's options, so adding the visible choosers
                // below extends this copy only.
                SelectableConfigProViewModelAll = new ObservableCollection<GTProjectOptionsInfo>(prj.App.GetViewModel(GTConfigProType.SelectableAll));
                
                foreach (var chooser in prj.Model.SelectableChooseKeys.Where(x=>x.IsVisible))
                {
                    SelectableConfigProViewModelAll.Add(chooser);
                }

                // Keeps an entry if any ';'-separated file name has exactly one dot, e.g.
                // "a.sldreg", or if any part contains an enabled project tag ignoring case;
                // "a.b.sldreg" passes only through a tag match.
                foreach (var entryO in SelectableConfigProViewModelAll.Where(x =>
                             x != null && (Array.Exists(x.FileName.Split(';'), y => (y.Split('.')).Length == 2) || prj.TagList.Where(t=>t.Enabled).Any(s =>
                                 Array.Exists(x.FileName.Split(';'), y =>
                                 {
                                     return y.Contains(s.Tag, StringComparison.OrdinalIgnoreCase);
                                 })))))
                {
                    SelectableConfigProViewModelAllFiltered.Add(entryO);
                }
                // With onlySelectables the refresh stops here and the other config view models
                // keep their current values.
                if (onlySelectables)
                {
                    return;
                }

                GlobalSldregViewModel = prj.App.GetViewModel(GTConfigProType.Global);
                PdmSldregViewModel = prj.App.GetViewModel(GTConfigProType.Searchmode);
                PrjPdmSldregViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmode);
                ProjectSldregViewModel = prj.App.GetViewModel(GTConfigProType.Project);
                PrivateSldregViewModel = prj.App.GetViewModel(GTConfigProType.User);
                UnitSldregViewModel = prj.App.GetUnitViewModel(GTConfigProType.Unit);
                UnitPdmSldregViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
                UserFolderSldregViewModel = prj.App.GetViewModel(GTConfigProType.UserFolder);
                UserPdmSldregViewModel = prj.App.GetViewModel(GTConfigProType.UserSearchmode);
            });
            
        }

        public void ReValidateProject(bool fullValidation)
        {
            // A project that can no longer be obtained means no licence clearing and no
            // validation.
            if (!this.Prj.TryGetTarget(out GTSolidWorksProject prj))
                return;

            // Only the licence clearing is queued through the dispatcher helper; validation below
            // runs on the calling thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                LicenseViewModel?.ClearLics(false);
            });

            // Without full validation the call only clears licences.
            if (!fullValidation)
                return;

            // Validation, then starter validations, then a new licence context; the flags and
            // messages are read afterwards so they reflect these runs.
            prj.DoValidate(prj.App);
            prj.DoStarterValidations(prj.App, prj.Prj);
            prj.ProjectInfoUi?.SetNewLicenseContext();

            // Flags are taken from the app here, unlike Calc, which reads them from the project.
            HasErrors = prj.App.HasErrors();
            HasWarnings = prj.App.HasWarnings();

            ErrorMsg = prj.ErrorObject != null && prj.HasErrors ? prj.ErrorObject.Error : "";
            WarningMsg = prj.App.GetError() != null && prj.App.HasWarnings() ? prj.App.GetError().Error : "";
        }
        private static void AddNotFound(GTToolkitEntryViewModel entry,
            ObservableCollection<GTAddOnViewModel> addInNames)
        {
            // The label doubles as the row's name, so the duplicate check below matches on file
            // path plus this exact label.
            var notFound = "AddIn not found  " + entry.ProtkDat;

            // Comparison ignores case, so one missing add-in listed twice under the same config
            // path yields a single row.
            if (!addInNames.Any(x => string.Equals(x.File, entry.ConfigProPath, StringComparison.OrdinalIgnoreCase) &&
                               string.Equals(x.Name, notFound, StringComparison.OrdinalIgnoreCase)))

                addInNames.Add(new GTAddOnViewModel(entry.ConfigProPath, notFound, notFound, true));
        }

        private void CalcShowErrorFlag()
        {
            // The error indicator is shown when either errors or warnings are set.
            HasShowErrorFlag = HasErrors || HasWarnings;
        }

        private void ExtractNames(GTToolkitEntryViewModel entry,
            ObservableCollection<GTAddOnViewModel> addInNames)
        {
            try
            {
                // The add-in is looked up by its ProtkDat value under the local machine's
                // SolidWorks AddIns key.
                var key = GTRegistryReaderUtil.ReadLocalMachine("SOFTWARE\\SolidWorks\\AddIns\\" + entry.ProtkDat);

                // A missing key is recorded as a not-found row instead of being skipped.
                if (key == null)
                {
                    AddNotFound(entry, addInNames);

                    return;
                }

                // A key without a Title value makes ToString throw, which the catch below turns
                // into a not-found row.
                var name = key.GetValue("Title").ToString();
                // The duplicate check compares the row's Name with ProtkDat, the value passed
                // second to the new row.
                if (!addInNames.Any(x => string.Equals(x.File, entry.ConfigProPath, StringComparison.OrdinalIgnoreCase)
                                        && string.Equals(x.Name, entry.ProtkDat, StringComparison.OrdinalIgnoreCase)))
                    addInNames.Add(new GTAddOnViewModel(entry.ConfigProPath, entry.ProtkDat, name, true));

            }
            catch
            {
                // Any failure while reading the registry is reported the same way as a missing
                // key.
                AddNotFound(entry, addInNames);
            }
        }
        #endregion
    }
}
