/*
 * Exposes settings for the Creo info view model as bindable properties, and most of them keep no
 * storage of their own. Each get and set is passed straight to a matching accessor method pair, so
 * reading or assigning a property is the same as calling that pair. WorkingDir is the only
 * auto-property with its own backing value.
 */
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Clients.Modules.Creo2.Services;
using GARDENOR.Clients.Modules.Util;
using GARDENOR.Shared.DApp.Base;
using GARDENOR.Shared.DApp.Creo.Services;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using Newtonsoft.Json;
using PostSharp.Patterns.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        /// <summary>
        /// Keeps its own value and is separate from Dir, which reads and writes through
        /// GetAppWorkingPath and SetAppWorkingPath.
        /// </summary>
        public string WorkingDir { get; set; }

        private string hint;

        private ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> optionGroups;

        private GTGenericConfigViewModel csupOverrides;

        private GTGenericConfigViewModel pendingCpro;

        private GTGenericConfigViewModel pendingCsup;

        private string label;

        /// <summary>
        /// Holds nothing itself: reads come from GetAppVersionText and writes go to
        /// SetAppVersionText.
        /// </summary>
        public string AltPath
        {
            get
            {
                return this.GetAppVersionText();
            }
            set
            {
                this.SetAppVersionText(value);
            }
        }

        /// <summary>
        /// Maps onto the app setup text accessors.
        /// </summary>
        public string CompleteStartkey
        {
            get
            {
                return this.GetAppSetupText();
            }
            set
            {
                this.SetAppSetupText(value);
            }
        }

        /// <summary>
        /// Maps onto the app release text accessors.
        /// </summary>
        public string CurrentStartKey
        {
            get
            {
                return this.GetAppReleaseText();
            }
            set
            {
                this.SetAppReleaseText(value);
            }
        }

        public string DataDir
        {
            get
            {
                return this.GetAppLocation();
            }
            set
            {
                this.SetAppLocation(value);
            }
        }

        public string Dir
        {
            get
            {
                return this.GetAppWorkingPath();
            }
            set
            {
                this.SetAppWorkingPath(value);
            }
        }

        /// <summary>
        /// Returns the list given by GetFeatureNames, and assigning passes the new list to
        /// SetFeatureNames.
        /// </summary>
        public List<string> Features
        {
            get
            {
                return this.GetFeatureNames();
            }
            set
            {
                this.SetFeatureNames(value);
            }
        }

        /// <summary>
        /// Reads and writes through the global Csup model accessors. The setter is private, so only
        /// this class can replace it.
        /// </summary>
        public GTGenericConfigViewModel GlobalCproViewModel
        {
            get
            {
                return this.GetGlobalCsupModel();
            }
            private set
            {
                this.SetGlobalCsupModel(value);
            }
        }

        /// <summary>
        /// Reads and writes through the search-mode Csup model accessors, with a private setter.
        /// </summary>
        public GTGenericConfigViewModel GlobalCsupViewModel
        {
            get
            {
                return this.GetSearchModeCsupModel();
            }
            private set
            {
                this.SetSearchModeCsupModel(value);
            }
        }

        /// <summary>
        /// Maps onto the license server text accessors.
        /// </summary>
        public string Information
        {
            get
            {
                return this.GetLicServerText();
            }
            set
            {
                this.SetLicServerText(value);
            }
        }

        /// <summary>
        /// Maps onto the selectable language id accessors.
        /// </summary>
        public ObservableCollection<Api.Enums.SUT.GTCreoLangId> InstalledLang
        {
            get
            {
                return this.GetSelectableLangIds();
            }
            set
            {
                this.SetSelectableLangIds(value);
            }
        }
    }
}
