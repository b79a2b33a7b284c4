/*
 * Holds the private state behind one part of an info view model: single and string-keyed
 * configuration view models, nested and flat lists of project options, several add-on view model
 * collections, key usage records, and text, flag and index values. Only fields are declared, none
 * with an initializer, so each starts as null, false or zero until assigned.
 */
using GARDENOR.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        private GTGenericConfigViewModel csupOverrides;
        private string label;
        private string hint;
        private GTGenericConfigViewModel pendingCpro;
        private GTGenericConfigViewModel pendingCsup;
        /// <summary>
        /// A collection of collections, so the outer list and each inner list of option entries
        /// raise their own change notifications.
        /// </summary>
        private ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> optionGroups;
        private ObservableCollection<GTProjectOptionsInfo> projectOptions;
        private ObservableCollection<GTProjectOptionsInfo> projectOptionsAlt;
        private string installLog;
        private List<string> featureList;
        private bool isRefreshing;
        private int selectedIndex;
        private string description2;
        private ObservableCollection<GTPsfKeyUsageDto> keyUsages;
        private ObservableCollection<GTAddOnViewModel> addOnList;
        private ObservableCollection<GTAddOnViewModel> addOnsPending;
        private GTProjectOptionsInfo defaultOptions;
        private ObservableCollection<GTAddOnViewModel> addOnSelection;
        private ObservableCollection<GTAddOnViewModel> addOnCatalog;
        /// <summary>
        /// These three dictionaries share one shape, string keys to configuration view models, and
        /// each is null until assigned.
        /// </summary>
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configs;
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> csupConfigs;
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> genericConfigs;
    }
}
