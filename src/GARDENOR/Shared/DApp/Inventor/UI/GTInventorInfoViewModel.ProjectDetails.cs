/*
 * Exposes Inventor project details on the info view model, mostly as properties that read and
 * write private fields of the class directly, so a value set through a property is the same value
 * the class sees through its field. Every property carries PostSharp's
 * IgnoreAutoChangeNotification, so the NotifyPropertyChanged aspect raises no PropertyChanged for
 * them, and bound views do not refresh on a set unless notification is raised some other way.
 */
using GARDENOR.Core.DApp.Inventor.Inventor;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Extension;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.Inventor.Logic.Enums;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DApp.Inventor.Xml;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using System;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {
        #region . Public properties .

        [IgnoreAutoChangeNotification]
        public string DataDir { get; set; }

        /// <summary>
        /// Write-only, with no getter, so the assigned groups can be read back only through
        /// groupedProjectOptions; each inner collection holds one group of options.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> ProjectOptions 
        {
            set => groupedProjectOptions = value;
        }

        /// <summary>
        /// Reads and writes addressValue; the property and field names differ, so trace uses of
        /// this value by the field as well as the property.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public string ProjectTypeSelectedIV
        {
            get => addressValue;
            set => addressValue = value;
        }

        [IgnoreAutoChangeNotification]
        public GTGenericConfigViewModel UserPdmXmlViewModel
        {
            get => configSeptenary;
            set => configSeptenary = value;
        }

        [IgnoreAutoChangeNotification]
        public GTGenericConfigViewModel UserPdmXmlEditViewModel
        {
            get => configSenary;
            set => configSenary = value;
        }

        [IgnoreAutoChangeNotification]
        public string ProjectTypeSelectedPdm
        {
            get => searchText;
            set => searchText = value;
        }

        [IgnoreAutoChangeNotification]
        public GTGenericConfigViewModel UserFileLocationsXmlViewModel
        {
            get => configQuaternary;
            set => configQuaternary = value;
        }

        [IgnoreAutoChangeNotification]
        public GTGenericConfigViewModel UserFileLocationsViewModel
        {
            get => configTertiary;
            set => configTertiary = value;
        }

        /// <summary>
        /// Callers receive a weak reference and must use TryGetTarget, handling the case where the
        /// project has already been collected.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public WeakReference<GTInventorProject> InventorProject => projectRef;

        /// <summary>
        /// Read-only here; the value changes only where detailsValue is assigned.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public string ProjectName_PdmCompany => detailsValue;

        [IgnoreAutoChangeNotification]
        public string ProjectLocation_PdmCompanyXml
        {
            get => licenseKey;
            set => licenseKey = value;
        }

        [IgnoreAutoChangeNotification]
        public string ProjectLocation_PdmDynamic
        {
            get => licenseHost;
            set => licenseHost = value;
        }

        /// <summary>
        /// A stored flag, not computed here; it reports only what the last setter wrote.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public bool IsPdmProjectFilesValid
        {
            get => isVisibleValue;
            set => isVisibleValue = value;
        }

        [IgnoreAutoChangeNotification]
        public string ProjectLocation_UiUserChange
        {
            get => commentValue;
            set => commentValue = value;
        }

        [IgnoreAutoChangeNotification]
        public GTYesNo UiHaveLockAccess
        {
            get => approvalChoiceValue;
            set => approvalChoiceValue = value;
        }

        [IgnoreAutoChangeNotification]
        public GTGenericConfigViewModel UserUiXmlEditViewModel
        {
            get => configSecondary;
            set => configSecondary = value;
        }

        /// <summary>
        /// The setter is private, so only the class can replace the collection, though callers can
        /// still add or remove items in it.
        /// </summary>
        [IgnoreAutoChangeNotification]
        public ObservableCollection<GTAddOnViewModel> GlobalAddInsDependent { get; private set; }

        [IgnoreAutoChangeNotification]
        public ObservableCollection<GTAddOnViewModel> GlobalAddInsIndependent { get; private set; }

        [IgnoreAutoChangeNotification]
        public GTGenericConfigViewModel GlobalUiXmlViewModel { get; set; }

        #endregion
    }
}
