/*
 * Declares the state of an inventor info view model: several config view models, string-keyed
 * dictionaries of them, lists of project options in full, filtered and paged form, and project,
 * naming and licensing values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using GARDENOR.Core.DApp;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {

        #region Properties & Indexers

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitPdmUiXmlViewModel { get; private set; }

        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAllFiltered { get; private set; }

        /// <summary>
        /// Unlike the filtered and paged lists, this list has a public setter, so outside code can
        /// replace the whole collection.
        /// </summary>
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAll { get; set; }

        /// <summary>
        /// With no access modifier this property is private, so only this class can read or replace
        /// this dictionary.
        /// </summary>
        GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configByName { get; set;}

        /// <summary>
        /// A weak reference does not keep the project alive, so readers must call TryGetTarget and
        /// handle a collected target; the getter-only property can be assigned only during
        /// construction.
        /// </summary>
        public WeakReference<GTInventorProject> ProjectRef { get; }


        /// <summary>
        /// Each inner collection holds one page of options.
        /// </summary>
        public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProsPaged { get; private set; }

        public GTGenericConfigViewModel ProjectXmlViewModel { get; private set; }

        public string ProjectDir { get; set; }

        public GTGenericConfigViewModel PrjPdmXmlViewModel { get; private set; }

        public GTGenericConfigViewModel PrjPdmUiXmlViewModel { get; private set; }

        public GTGenericConfigViewModel PrivateXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PrivateUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PdmXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PdmUiXmlViewModel { get; private set; }

        /// <summary>
        /// Getter-only, so it is fixed once construction ends.
        /// </summary>
        public string OrigLang { get; }

        public string Name { get; set; }

        public string LicServers { get; private set; }

        #endregion
    }
}
