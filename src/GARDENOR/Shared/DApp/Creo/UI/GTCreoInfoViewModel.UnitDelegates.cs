using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        /// <summary>
        /// Gets the creo add on.
        /// </summary>
        /// <value>The creo add on.</value>
        public ObservableCollection<GTAddOnViewModel> CreoAddOn
        {
            get
            {
                // The add-on list is held by UnitCreoViewModel rather than here. This view model
                // and the unit share one collection, so items added through either are seen by
                // both. If UnitCreoViewModel is null, this getter throws NullReferenceException.
                return UnitCreoViewModel.CreoAddOn;
            }
            private set
            {
                // This replaces the collection on the unit itself, not just this view. Every other
                // reader of UnitCreoViewModel.CreoAddOn gets the new instance too.
                UnitCreoViewModel.CreoAddOn = value;
            }
        }

        /// <summary>
        /// Gets the unit cpro view model.
        /// </summary>
        /// <value>The unit cpro view model.</value>
        public GTObservableConcurrentDictionary<String, GTGenericConfigViewModel> UnitCproViewModel
        {
            get
            {
                // The dictionary is keyed by String and is returned as the same instance the unit
                // holds. Entries changed here change the unit's data.
                return UnitCreoViewModel.UnitCproViewModel;
            }
            private set
            {
                // The setter is private, so only this class can swap the unit's dictionary.
                // Outside code can still change its entries.
                UnitCreoViewModel.UnitCproViewModel = value;
            }
        }

        /// <summary>
        /// Gets the unit csup view model.
        /// </summary>
        /// <value>The unit csup view model.</value>
        public GTObservableConcurrentDictionary<String, GTGenericConfigViewModel> UnitCsupViewModel
        {
            get
            {
                // This is a separate dictionary from UnitCproViewModel, though it holds the same
                // value type. Keep the two apart when adding entries.
                return UnitCreoViewModel.UnitCsupViewModel;
            }
            private set
            {
                UnitCreoViewModel.UnitCsupViewModel = value;
            }
        }

        /// <summary>
        /// Gets the unit searchmode cpro view model.
        /// </summary>
        /// <value>The unit searchmode cpro view model.</value>
        public GTObservableConcurrentDictionary<String, GTGenericConfigViewModel> UnitSearchmodeCproViewModel
        {
            get
            {
                // The search mode dictionaries come in pairs, one per configuration kind. This
                // getter must stay paired with UnitSearchModeCsupViewModel.
                return UnitCreoViewModel.UnitSearchmodeCproViewModel;
            }
            private set
            {
                UnitCreoViewModel.UnitSearchmodeCproViewModel = value;
            }
        }

        /// <summary>
        /// Gets the unit search mode csup view model.
        /// </summary>
        /// <value>The unit search mode csup view model.</value>
        public GTObservableConcurrentDictionary<String, GTGenericConfigViewModel> UnitSearchModeCsupViewModel
        {
            get
            {
                // The casing differs from UnitSearchmodeCproViewModel because each property uses
                // the member name of the unit exactly. Renaming either side breaks this link.
                return UnitCreoViewModel.UnitSearchModeCsupViewModel;
            }
            private set
            {
                UnitCreoViewModel.UnitSearchModeCsupViewModel = value;
            }
        }

        /// <summary>
        /// Gets the user folder cpro view model.
        /// </summary>
        /// <value>The user folder cpro view model.</value>
        public GTGenericConfigViewModel UserFolderCproViewModel
        {
            get
            {
                // This is a single config view model rather than a dictionary. It may be null
                // whenever the unit holds none.
                return UnitCreoViewModel.UserFolderCproViewModel;
            }
            private set
            {
                UnitCreoViewModel.UserFolderCproViewModel = value;
            }
        }

        /// <summary>
        /// Gets the user searchmode cpro view model.
        /// </summary>
        /// <value>The user searchmode cpro view model.</value>
        public GTGenericConfigViewModel UserSearchmodeCproViewModel
        {
            get
            {
                return UnitCreoViewModel.UserSearchmodeCproViewModel;
            }
            private set
            {
                UnitCreoViewModel.UserSearchmodeCproViewModel = value;
            }
        }

        /// <summary>
        /// Gets or sets the user UI change date.
        /// </summary>
        /// <value>The user UI change date.</value>
        public String UserUiChangeDate
        {
            get
            {
                // Dates and lengths pass through as String and are neither parsed nor checked
                // here. Any formatting is up to whoever sets them on the unit.
                return UnitCreoViewModel.UserUiChangeDate;
            }
            set
            {
                // Writing this value writes through to the unit. No copy is kept here, so the old
                // value is gone once this runs.
                UnitCreoViewModel.UserUiChangeDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the user UI destination.
        /// </summary>
        /// <value>The user UI destination.</value>
        public String UserUiDestination
        {
            get
            {
                return UnitCreoViewModel.UserUiDestination;
            }
            set
            {
                UnitCreoViewModel.UserUiDestination = value;
            }
        }

        /// <summary>
        /// Gets or sets the user UI length.
        /// </summary>
        /// <value>The user UI length.</value>
        public String UserUiLength
        {
            get
            {
                return UnitCreoViewModel.UserUiLength;
            }
            set
            {
                UnitCreoViewModel.UserUiLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the user UI old change date.
        /// </summary>
        /// <value>The user UI old change date.</value>
        public String UserUiOldChangeDate
        {
            get
            {
                // The old and current values are separate members. Callers must set both if they
                // want to compare them.
                return UnitCreoViewModel.UserUiOldChangeDate;
            }
            set
            {
                UnitCreoViewModel.UserUiOldChangeDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the user UI old length.
        /// </summary>
        /// <value>The user UI old length.</value>
        public String UserUiOldLength
        {
            get
            {
                return UnitCreoViewModel.UserUiOldLength;
            }
            set
            {
                UnitCreoViewModel.UserUiOldLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the windchill.
        /// </summary>
        /// <value>The windchill.</value>
        public String Windchill
        {
            get
            {
                return UnitCreoViewModel.Windchill;
            }
            set
            {
                // The value is stored on the unit unchanged, with no validation. An empty or null
                // String is kept as given.
                UnitCreoViewModel.Windchill = value;
            }
        }

        /// <summary>
        /// Working dir
        /// </summary>
        public String WorkingDir
        {
            get
            {
                // The working directory is read from the unit each time, so it always shows the
                // unit's current value.
                return UnitCreoViewModel.WorkingDir;
            }
            set
            {
                UnitCreoViewModel.WorkingDir = value;
            }
        }
    }
}
