/*
 * Holds the bindable state for one part of GTCreoInfoViewModel: ship-code and start-key values,
 * paged and filtered project-option lists, and four GTAddOnViewModel collections, all raising
 * change notification through PostSharp's NotifyPropertyChanged aspect.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        /// <summary>
        /// Has no initializer, so it stays null until code in the class assigns it; the private
        /// setter keeps replacement inside the class.
        /// </summary>
        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public GTGenericConfigViewModel SearchModeCsupViewModel { get; private set; }

        /// <summary>
        /// Each inner collection holds one page of options; it starts empty rather than null, so
        /// bindings can enumerate it at once.
        /// </summary>
        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProsPaged { get; private set; } = new ObservableCollection<ObservableCollection<GTProjectOptionsInfo>>();

        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAllFiltered { get; private set; } = new ObservableCollection<GTProjectOptionsInfo>();

        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public string Shipcode { get; set; }


        /// <summary>
        /// A List raises no events itself, so adding items in place goes unobserved; only assigning
        /// a new list raises the property change.
        /// </summary>
        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public List<string> ShipcodeRange { get; set; }

        [NotifyPropertyChanged]
        [property: DoNotCopy]

        public string Startkey { get; set; }

        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<GTPsfKeyUsageDto> StartKeyList { get; private set; } = new ObservableCollection<GTPsfKeyUsageDto>();



        /// <summary>
        /// Like the other three Tk collections, this has no initializer and is null until assigned
        /// inside the class, so readers must handle null.
        /// </summary>
        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<GTAddOnViewModel> TkAltPathNames { get; private set; }

        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<GTAddOnViewModel> TkAppDataNames { get; private set; }

        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<GTAddOnViewModel> TkNames { get; private set; }

        [NotifyPropertyChanged]
        [property: DoNotCopy]
        public ObservableCollection<GTAddOnViewModel> TkTextNames { get; private set; }
    }
}
