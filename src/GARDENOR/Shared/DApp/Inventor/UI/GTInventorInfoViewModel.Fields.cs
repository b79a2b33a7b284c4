/*
 * Declares the private state of a partial view model derived from GTGenericInfoViewModel: several
 * GTGenericConfigViewModel slots, observable option and add-on collections, four string-keyed
 * config dictionaries, a search string, a counter, a version value and a weak project link. No
 * field has an initializer, so reference fields start as null and the counter as zero until
 * assigned.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using Shared.Enums.SUT;
using App_Inventor.DApp.Inventor.Enums;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {
        private GTGenericConfigViewModel addInConfig;
        private GTGenericConfigViewModel configSecondary;
        /// <summary>
        /// Held weakly, so this view model does not keep the project alive; the field may be null,
        /// and once set TryGetTarget can still fail after the project is collected, so each read
        /// must handle both cases.
        /// </summary>
        private WeakReference<GTInventorProject>? projectRef;
        private GTGenericConfigViewModel configTertiary;
        private GTGenericConfigViewModel configQuaternary;
        private string searchText;
        private GTGenericConfigViewModel configSenary;
        private GTGenericConfigViewModel configSeptenary;
        /// <summary>
        /// Each element is itself an observable collection, so changes inside one group raise their
        /// own notifications, separate from those raised when whole groups are added or removed.
        /// </summary>
        private ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> groupedProjectOptions;
        private ObservableCollection<GTProjectOptionsInfo> projectOptions;
        private ObservableCollection<GTProjectOptionsInfo> projectOptionsB;
        private int pendingCount;
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configCache;
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configByName;
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configByPath;
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configById;
        private ObservableCollection<GTAddOnViewModel> addInsPrimary;
        private ObservableCollection<GTAddOnViewModel> addInsSecondary;
        private GTYesNo versionFlag;
        private GTGenericConfigViewModel configOctonary;
        private GTGenericConfigViewModel configNonary;
        private GTGenericConfigViewModel configDenary;
        private GTGenericConfigViewModel configUndenary;
        private GTInventorVersion invVersion;
    }
}
