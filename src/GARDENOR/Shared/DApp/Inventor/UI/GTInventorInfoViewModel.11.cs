using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using System;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {
        /// <summary>
        /// [Child] ties each add-in view model to this one, so PostSharp forwards their property
        /// changes through this view model.
        /// </summary>
        [Child]
        public ObservableCollection<GTAddOnViewModel> GardenorAddIns { get; private set; }
        /// <summary>
        /// As a [Child], the global configuration view model is owned by this instance and its
        /// changes propagate up to this one.
        /// </summary>
        [Child]
        public GTGenericConfigViewModel GlobalXmlViewModel { get; private set; }
        /// <summary>
        /// ExcludeExplicitProperties leaves these auto-properties to PostSharp, which raises
        /// PropertyChanged when they are assigned.
        /// </summary>
        public String  InstallDir { get; set; }
        public ObservableCollection<GTInventorLang> InstalledLang { get; set; }   
        public String  InvAppOptionsChangeDate { get; set; }  
        public String  InvAppOptionsDestination { get; set; }  
        public String  InvAppOptionsLength { get; set; }  
        public String  InvAppOptionsOldChangeDate { get; set; }  
        public String  InvAppOptionsOldLength { get; set; }  
        public String  InvCustomChangeDate { get; set; }  
        public String  InvCustomDestination { get; set; }  
        public String  InvCustomLength { get; set; }  
        public String  InvCustomOldChangeDate { get; set; }  
        public String  InvCustomOldLength { get; set; }  
    }
}
