/*
 * Extends the Inventor info view model with a collection of add-on view models and a generic
 * config view model, both marked as PostSharp aggregation children.
 */
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using System;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {
        /// <summary>
        /// Only this class can replace the collection, because the setter is private; other code
        /// can change only its items.
        /// </summary>
        [Child]
        public ObservableCollection<GTAddOnViewModel> GardenorAddIns { get; private set; }
        [Child]
        public GTGenericConfigViewModel GlobalXmlViewModel { get; private set; }
    }
}
