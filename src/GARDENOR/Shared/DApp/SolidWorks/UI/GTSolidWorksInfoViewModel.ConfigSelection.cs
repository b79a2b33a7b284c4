/*
 * Holds the configuration-selection state of the SolidWorks info view model as plain fields behind
 * public get/set properties. Each setter stores the given reference as is, with no checks, copying
 * or events. Replacing a collection therefore swaps the instance callers see, while editing one in
 * place changes the shared object. No setter keeps the lists, pages and page index in step with
 * one another.
 */
using App_SolidWorks.DApp.SolidWorks.Enums;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.SolidWorks.UI
{
    public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        string project_path_text;
        GTGenericConfigViewModel prj_pdm_sldreg_config_view_model;

        /// <summary>
        /// Nested collection: the outer level holds pages, and each inner collection holds the
        /// option entries of one page.
        /// </summary>
        ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> selectable_config_pages;
        ObservableCollection<GTProjectOptionsInfo> selected_config_list;
        ObservableCollection<GTProjectOptionsInfo> selectable_config_list;
        /// <summary>
        /// Not checked against SelectableConfigPages, so a negative value or one at or past the
        /// page count is stored unchanged.
        /// </summary>
        int selected_page_index;

        /// <summary>
        /// Values are config view models, not strings, even though the key is a name; it has the
        /// same key and value types as the dictionary below.
        /// </summary>
        GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> config_paths_by_name;
        GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> config_view_models_by_name;
        GTGenericConfigViewModel selected_config_view_model;
        GTGenericConfigViewModel project_config_view_model;

        GTSolidWorksVersion solidworks_version;

        public GTGenericConfigViewModel PrjPdmSldregConfigViewModel
        {
            get => this.prj_pdm_sldreg_config_view_model; set => this.prj_pdm_sldreg_config_view_model = value;
        }

        public string ProjectPathText { get => this.project_path_text; set => this.project_path_text = value; }

        /// <summary>
        /// The setter only stores the index; nothing here moves items between SelectableConfigList
        /// and SelectedConfigList when it changes.
        /// </summary>
        public int SelectedPageIndex
        {
            get => this.selected_page_index; set => this.selected_page_index = value;
        }

        public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigPages
        {
            get => this.selectable_config_pages; set => this.selectable_config_pages = value;
        }

        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigList
        {
            get => this.selectable_config_list; set => this.selectable_config_list = value;
        }

        public ObservableCollection<GTProjectOptionsInfo> SelectedConfigList
        {
            get => this.selected_config_list; set => this.selected_config_list = value;
        }

        /// <summary>
        /// Assigning null replaces the dictionary reference outright, which is the same for every
        /// setter in this class.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> ConfigPathsByName
        {
            get => this.config_paths_by_name; set => this.config_paths_by_name = value;
        }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> ConfigViewModelsByName
        {
            get => this.config_view_models_by_name; set => this.config_view_models_by_name = value;
        }

        public GTGenericConfigViewModel SelectedConfigViewModel
        {
            get => this.selected_config_view_model; set => this.selected_config_view_model = value;
        }

        public GTGenericConfigViewModel ProjectConfigViewModel
        {
            get => this.project_config_view_model; set => this.project_config_view_model = value;
        }

        public GTSolidWorksVersion SolidWorksVersion
        {
            get => this.solidworks_version; set => this.solidworks_version = value;
        }
    }
}
