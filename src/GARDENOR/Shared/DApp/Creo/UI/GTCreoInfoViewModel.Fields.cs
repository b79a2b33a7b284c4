/*
 * Declares public auto-properties with no logic: seven strings, two config view model references
 * and a string-keyed cache of config view models.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using System;
using System.Collections.Concurrent;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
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
        /// The setter swaps the whole cache object, so references taken earlier still point at the
        /// old instance.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> configCache { get; set; }
    }
}
