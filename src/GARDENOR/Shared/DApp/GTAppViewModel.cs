/*
 * Abstract base for the app's view models that reports no validation errors: the error text is
 * always empty and every per-column lookup returns null.
 */
using PostSharp.Patterns.Model;
using Shared.DApp;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp
{
    [NotifyPropertyChanged]
    public abstract  class GTAppViewModel: GTBindableBase, IGTAppViewModel
    {
        #region Generated Properties
        public override string Error
        {
            get { return string.Empty; }
        }

        public override string this[string columnName]
        {
            get { return null; }
        }

        #endregion

    }
}
