using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using GARDENOR.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel
    {
        #region ATTRIBUTES

        public string? InvCustomDestination { get; set; }

        /// <summary>
        /// Held as text, not a date, so any comparison with a newer value is textual.
        /// </summary>
        public string? InvCustomOldChangeDate { get; set; }

        public string? InvCustomOldLength { get; set; }

        public string? InvCustomLength { get; set; }

        #endregion ATTRIBUTES
        #region Local Methods
        /// <summary>
        /// Null until assigned within this class.
        /// </summary>
        public GTGenericConfigViewModel? UserFolderXmlViewModel { get; private set; }

        public GTGenericConfigViewModel? UserFolderUiXmlViewModel { get; private set; }

        /// <summary>
        /// Starts as an empty collection, so readers see no entries rather than null until a list
        /// is assigned, but the type still allows null to be set later.
        /// </summary>
        public ObservableCollection<GTAddOnViewModel>? UserAddInsIndependent { get; private set; } = [];

        public ObservableCollection<GTAddOnViewModel>? UserAddInsDependent { get; private set; } = [];

        /// <summary>
        /// Null until assigned within this class, since the setter is private; entries are keyed by
        /// string.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>? UnitXmlViewModel { get; private set; }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>? UnitUiXmlViewModel { get; private set; }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>? UnitPdmXmlViewModel { get; private set; }

        #endregion Local Methods
    }
}
