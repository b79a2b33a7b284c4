using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using System;
using System.Collections.Concurrent;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        public string CurrentStartKey { get; set; }

        public string CompleteStartkey { get; set; }
        public string AltPath { get; set; }

        public string completeKeyText { get; set; }
        public string hint2 { get; set; }
        public string label2 { get; set; }
        public string caption { get; set; }
        public string footer { get; set; }
        public string newVersionText { get; set; }
        public string heading { get; set; }

        public GTGenericConfigViewModel activeConfig { get; set; }
        public GTGenericConfigViewModel activeCpro { get; set; }

        /// <summary>
        /// Config views are cached under string keys, so a lookup finds an entry only when the key
        /// matches exactly.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configCache { get; set; }

        /// <summary>
        /// The setter is private, so only code inside this class can replace this view or the three
        /// related project and search-mode views. Other code can only read them.
        /// </summary>
        public GTGenericConfigViewModel PrjSearchModeCproViewModel { get; private set; }

        public GTGenericConfigViewModel PrjSearchModeCsupViewModel { get; private set; }


        public GTGenericConfigViewModel ProjectCproViewModel { get; private set; }

        public GTGenericConfigViewModel ProjectCsupViewModel { get; private set; }

        /// <summary>
        /// These hold the previous size and change date of the user interface file, next to the
        /// current values below. They are stored as text, not as numbers or dates.
        /// </summary>
        public string UserUiOldLength { get; set; }
        public string UserUiOldChangeDate { get; set; }

        public string UserUiLength { get; set; }

        public string UserUiDestination { get; set; }
        public string UserUiChangeDate { get; set; }
        public GTGenericConfigViewModel UserSearchmodeCproViewModel { get; private set; }
    }
}
