/*
 * Gives the view model two observable collections of add-on view models, each starting empty and
 * replaceable only inside the class.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using GARDENOR.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel
    {
        #region ATTRIBUTES
        #endregion ATTRIBUTES
        #region Local Methods
        /// <summary>
        /// Initialized empty, so it is not null after construction even though the type allows
        /// null.
        /// </summary>
        public ObservableCollection<GTAddOnViewModel>? UserAddInsIndependent { get; private set; } = [];

        public ObservableCollection<GTAddOnViewModel>? UserAddInsDependent { get; private set; } = [];

        #endregion Local Methods
    }
}
