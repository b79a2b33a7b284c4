/*
 * Abstract base for client status-bar view models that stores a sync result holder, whose
 * assignments the PostSharp aspect reports as property changes.
 */
using GARDENOR.Sync;
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.StatusBar
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = false)]
    public abstract class GTAbstractClientStatusBarViewModel : GTStatusBarModelView
    {
        private GTSyncResultHolder m_syncResultHolder;

        public GTSyncResultHolder SyncResultHolder
        {
            get { return m_syncResultHolder; }
            set { m_syncResultHolder = value; }
        }

        /// <summary>
        /// Does nothing for any property name passed in.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
        }
    }
}
