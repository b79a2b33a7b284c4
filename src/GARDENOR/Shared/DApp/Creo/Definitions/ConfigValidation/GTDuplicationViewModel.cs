/*
 * Wraps a sequence of config options in an observable collection, adding each item in enumeration
 * order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GARDENOR.Shared.DApp.Creo.App;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation
{
    public class GTDuplicationViewModel : ObservableCollection<GTPtcConfigOption>
    {
        public GTDuplicationViewModel(IEnumerable<GTPtcConfigOption> lists)
        {
            // A null sequence throws NullReferenceException here, while an empty sequence leaves
            // the collection empty.
            foreach (var listss in lists)
            {
                this.Add(listss);
            }
        }
    }
}
