/*
 * Holds the configuration state of the SolidWorks info view model as plain automatic properties
 * with no logic of their own. This state covers the selectable and selected option lists, a page
 * index, string-keyed lookups of config view models, the selected and project configurations, and
 * the SolidWorks version. The class's PostSharp NotifyPropertyChanged aspect raises change
 * notifications when these setters assign, so bound views can react.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using App_SolidWorks.DApp.Creo.UI;
using App_SolidWorks.DApp.SolidWorks;
using App_SolidWorks.DApp.SolidWorks.Enums;
using App_SolidWorks.DApp.SolidWorks.Exporter;
using CreoApp.DApp.Creo;
using GARDENOR.Clients.App.Common;
using GARDENOR.Shared.DApp.Enumerations;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using Microsoft.Data.Sqlite;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.SolidWorks.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        /// <summary>
        /// Assigning a new collection notifies bindings through the aspect, while adding or
        /// removing items is reported by the ObservableCollection itself rather than by this
        /// setter.
        /// </summary>
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigList
        {
            get;
            set;
        }

        public ObservableCollection<GTProjectOptionsInfo> SelectedConfigList
        {
            get;
            set;
        }

        public int SelectedPageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The setter notifies only when the whole dictionary is replaced; edits to entries inside
        /// an existing dictionary do not pass through it.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> ConfigPathsByName
        {
            get;
            set;
        }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> ConfigViewModelsByName
        {
            get;
            set;
        }

        public GTGenericConfigViewModel SelectedConfigViewModel
        {
            get;
            set;
        }

        public GTGenericConfigViewModel ProjectConfigViewModel
        {
            get;
            set;
        }

        public GTSolidWorksVersion SolidWorksVersion
        {
            get;
            set;
        }
    }
}
