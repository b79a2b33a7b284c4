/*
 * Sets up and fills the configuration view models behind a project info screen. Both init
 * overrides create the Cpro, Sup and spinner config view models and add one empty
 * GTGenericConfigViewModel per key of each of the four GTCreoPathService path collections.
 * InitConfigSettings also resets the selectable, Tk, start key and ship code collections.
 * LoadProjectInfoOptions then reads the config view models those methods created: it copies each
 * one's SelectableConfigs into a filtered collection and merges the three into
 * SelectableConfigProViewModelAllFiltered. So an initialization must have set
 * ConfigSpinnerViewModel before LoadProjectInfoOptions runs, because that property is read without
 * a null check.
 */
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.BL;
using GARDENOR.Velrolor;
using GARDENOR.Velrolor.Configuration.DbSettings.GARDENOR.Velrolor.DbConfig;
using GARDENOR.Velrolor.SVNFTP;
using GARDENOR.velrolor.Validator;
using GARDENOR.DataAccess;
using GARDENOR.DataAccess.Access;
using GARDENOR.DataAccess.Common;
using GARDENOR.DataAccess.DTO;
using GARDENOR.Shared.DApp.Common.SteelTemplate.Local;
using GARDENOR.Shared.DApp.Commons;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.Business.Common;
using GARDENOR.Shared.DApp.Creo.Common;
using GARDENOR.Shared.DApp.Creo.Controller;
using GARDENOR.Shared.DApp.Creo.DataAccess;
using GARDENOR.Shared.DApp.Creo.Services;
using GARDENOR.Shared.DApp.Generic.Enumerations;
using GARDENOR.Shared.DApp.Generic.Service.Project.CreateProject;
using GARDENOR.Shared.DApp.Generic.Service.Project.OpenProject;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.General;
using GARDENOR.Shared.DApp.Message;
using GARDENOR.Shared.DApp.MVVM.Command;
using GARDENOR.Shared.DApp.MVVM.ViewModel;
using GARDENOR.Shared.DApp.MVVM.ViewModel.AddIn;
using GARDENOR.Shared.DApp.Property;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.Common;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Services;
using GARDENOR.Shared.UI.MVVM;
using GARDENOR.Shared.UI.MVVM.Command;
using GARDENOR.Shared.UI.MVVM.MessageBoxWindow;
using GARDENOR.Shared.UI.MVVM.OpenFileDialog;
using GARDENOR.Shared.UI.MVVM.ProgressBarWindow;
using GARDENOR.Shared.UI.MVVM.SaveFileDialog;
using GARDENOR.Shared.UI.MVVM.Selector;
using GARDENOR.Shared.UI.Service.GARDENOR.Shared.UI.MVVM.Selector;
using GARDENOR.UI.MVVM;
using GARDENOR.UI.MVVM.OpenFileDialog;
using GARDENOR.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using PostSharp.Patterns.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        public GTCreoInfoViewModel()
        {
            // Passes this instance to the config service, so the service holds a reference back to
            // this view model from construction on.
            _GenericConfigService = new GTCreoConfigService(this);
        }


        #region Project-Configs

        public GTGenericConfigViewModel UserSearchmodeCproViewModel { get; private set; }

        public GTGenericConfigViewModel UserFolderCproViewModel { get; private set; }
        /// <summary>
        /// The keys of each of these four dictionaries come from the matching GTCreoPathService
        /// collection, and each key gets its own empty config view model.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSearchModeCsupViewModel { get; private set; } = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSearchmodeCproViewModel { get; private set; } = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitCsupViewModel { get; private set; } = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitCproViewModel { get; private set; } = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();


        #endregion Project-Configs

        /// <summary>
        /// These Tk collections and StartKeyList are replaced with new empty instances by a full
        /// InitConfigSettings, not cleared in place.
        /// </summary>
        public ObservableCollection<GTAddOnViewModel> TkTextNames { get; internal set; } = new ObservableCollection<GTAddOnViewModel>();
        public ObservableCollection<GTAddOnViewModel> TkNames { get; internal set; } = new ObservableCollection<GTAddOnViewModel>();

        public GTProjectOptionsInfo TkInfoModel { get; set; } = new GTProjectOptionsInfo();

        public ObservableCollection<GTAddOnViewModel> TkAppDataNames { get; internal set; } = new ObservableCollection<GTAddOnViewModel>();
        public ObservableCollection<GTAddOnViewModel> TkAltPathNames { get; internal set; } = new ObservableCollection<GTAddOnViewModel>();


        public ObservableCollection<GTPsfKeyUsageDto> StartKeyList { get; internal set; } = new ObservableCollection<GTPsfKeyUsageDto>();
        public string Startkey { get; set; }
        /// <summary>
        /// A full InitConfigSettings sets this to an empty list; InitBLConfig leaves it unchanged.
        /// </summary>
        public List<string> ShipcodeRange { get; set; }
        public string Shipcode { get; set; }

        #region EXT

        /// <summary>
        ///  Contains All Configurations AND ConfigPanelSettings
        ///  Cfg_FileName, " | ", Cfg_Value, " | ", Cfg_DefaultValue, " | ", Cfg_Description
        /// </summary>
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAllFiltered { get; private set; } = new ObservableCollection<GTProjectOptionsInfo>();

        #endregion

        /// <summary>
        /// Releases nothing itself; it only tells the garbage collector that no finalizer has to
        /// run for this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// With onlyEmptyModel true, only the Cpro and Sup models (as plain generic view models)
        /// and the spinner list are replaced. The user models, the unit dictionaries, the spinner
        /// model and the other collections keep their current values.
        /// </summary>
        protected override void InitConfigSettings(bool onlyEmptyModel = false)
        {
            if (onlyEmptyModel)
            {
                ConfigCproViewModel = new GTGenericConfigViewModel();
                ConfigSupViewModel = new GTGenericConfigViewModel();
                SelectableConfigSpinnerViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();
                return;
            }

            // The elapsed time covers the full path only and is written to the log at the end.
            Stopwatch sw = Stopwatch.StartNew();

            // Creo-specific subclasses are used here, whereas the empty-model branch uses the
            // generic base type.
            ConfigCproViewModel = new GTCreoConfigCproViewModel();
            ConfigSupViewModel = new GTCreoConfigSupViewModel();

            UserSearchmodeCproViewModel = new GTGenericConfigViewModel();
            UserFolderCproViewModel = new GTGenericConfigViewModel();

            // The dictionary is not cleared first, so entries added by an earlier call stay in
            // place, and only keys now in the path collection are offered to TryAdd.
            foreach (var item in GTCreoPathService.UnitSearchModeCsupPathViewModel)
            {
                UnitSearchModeCsupViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }


            foreach (var item in GTCreoPathService.UnitSearchModeCproPathViewModel)
            {
                UnitSearchmodeCproViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            foreach (var item in GTCreoPathService.UnitCsupPathViewModel)
            {
                UnitCsupViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            foreach (var item in GTCreoPathService.UnitCproPathViewModel)
            {
                UnitCproViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            ConfigSpinnerViewModel = new GTCreoConfigSpinnerViewModel();
            SelectableConfigSpinnerViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            SelectableConfigCproViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            SelectableConfigSupViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();




            // Each collection gets a new instance, so anything holding the previous instance keeps
            // the old contents rather than seeing the reset.
            SelectableConfigProViewModelAllFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            TkNames = new ObservableCollection<GTAddOnViewModel>();
            TkAltPathNames = new ObservableCollection<GTAddOnViewModel>();
            TkTextNames = new ObservableCollection<GTAddOnViewModel>();
            TkAppDataNames = new ObservableCollection<GTAddOnViewModel>();
            StartKeyList = new ObservableCollection<GTPsfKeyUsageDto>();

            ShipcodeRange = new List<string>();

            sw.Stop();
            GTLoggingService.FullLogInformationLine($"Execution time in ms for {nameof(InitConfigSettings)}: {sw.ElapsedMilliseconds} ");

        }

        /// <summary>
        /// Builds the same config view models and unit dictionary entries as the full
        /// InitConfigSettings path, but leaves the selectable, Tk, start key and ship code
        /// collections as they are.
        /// </summary>
        protected override void InitBLConfig()
        {

            Stopwatch sw = Stopwatch.StartNew();




            #region Settings

            #endregion Settings

            #region Details



            ConfigCproViewModel = new GTCreoConfigCproViewModel();
            ConfigSupViewModel = new GTCreoConfigSupViewModel();

            UserSearchmodeCproViewModel = new GTGenericConfigViewModel();
            UserFolderCproViewModel = new GTGenericConfigViewModel();

            // As in InitConfigSettings, existing dictionary entries are not removed, so calling
            // both init methods adds no second entry for a key the dictionary already has.
            foreach (var item in GTCreoPathService.UnitSearchModeCsupPathViewModel)
            {
                UnitSearchModeCsupViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            foreach (var item in GTCreoPathService.UnitSearchModeCproPathViewModel)
            {
                UnitSearchmodeCproViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            foreach (var item in GTCreoPathService.UnitCsupPathViewModel)
            {
                UnitCsupViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            foreach (var item in GTCreoPathService.UnitCproPathViewModel)
            {
                UnitCproViewModel.TryAdd(item.Key, new GTGenericConfigViewModel());
            }

            ConfigSpinnerViewModel = new GTCreoConfigSpinnerViewModel();


            #endregion Details

            sw.Stop();
            GTLoggingService.FullLogInformationLine($"Execution time in ms for {nameof(InitBLConfig)}: {sw.ElapsedMilliseconds} ");

        }

        /// <summary>
        /// Rebuilds the three filtered lists from the current config view models, then builds the
        /// combined UI list from them. This needs one of the init methods to have run first.
        /// </summary>
        protected override void LoadProjectInfoOptions()
        {
            SelectableConfigSpinnerViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            // Unlike the Cpro and Sup lines below, this has no null check, so
            // ConfigSpinnerViewModel must already be set.
            SelectableConfigSpinnerViewModelFiltered.AddRange(ConfigSpinnerViewModel.SelectableConfigs);

            SelectableConfigCproViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            // A null Cpro or Sup model leaves its filtered list empty, and that group then adds
            // nothing to the combined list.
            if (ConfigCproViewModel != null) SelectableConfigCproViewModelFiltered.AddRange(ConfigCproViewModel.SelectableConfigs);

            SelectableConfigSupViewModelFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            if (ConfigSupViewModel != null) SelectableConfigSupViewModelFiltered.AddRange(ConfigSupViewModel.SelectableConfigs);


            // UI data
            SelectableConfigProViewModelAllFiltered = new ObservableCollection<GTProjectOptionsInfo>();
            // Each group is sorted on its own and the groups are appended spinner, Cpro, Sup. For
            // example, spinner files A and C and a Cpro file B give the order A, C, B, not a
            // single alphabetical order.
            SelectableConfigProViewModelAllFiltered.AddRange(SelectableConfigSpinnerViewModelFiltered.OrderBy(e => e.Cfg_FileName));
            SelectableConfigProViewModelAllFiltered.AddRange(SelectableConfigCproViewModelFiltered.OrderBy(e => e.Cfg_FileName));
            SelectableConfigProViewModelAllFiltered.AddRange(SelectableConfigSupViewModelFiltered.OrderBy(e => e.Cfg_FileName));
        }


    }
}
