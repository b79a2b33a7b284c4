/*
 * Declares ten bindable tooltip properties, each a GTAdminParameterToolTip, as one part of a
 * partial view model derived from GTAbstractToolTipViewModel. PostSharp's NotifyPropertyChanged
 * aspect on the class adds change notification, so assigning a new tooltip object to any property
 * raises PropertyChanged and lets bound views refresh.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.ViewModel
{
    [PostSharp.Patterns.Model.NotifyPropertyChanged]
    public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Assigns nothing, so every tooltip property below starts as null and bindings read null
        /// until other code sets it.
        /// </summary>
        public GTCreoToolTipViewModel()
        {

        }
        #region Binding property GTAdminParameterToolTip

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip ProeUserDir { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip PtcWfCache { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip PtcWfRoot { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip ShowLics { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip Sutdata { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip SutDupGroup { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip SutOnlyProjectKey { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip SutSyncProeKeys { get; set; }

        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }

        /// <summary>
        /// Like the other nine properties, notification fires when the tooltip object itself is
        /// replaced.
        /// </summary>
        [PostSharp.Patterns.Model.NotifyPropertyChanged]
        public GTAdminParameterToolTip TimeoutFlexNetServer { get; set; }

        #endregion
    }
}
