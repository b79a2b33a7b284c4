/*
 * Adds fourteen GTAdminParameterToolTip properties to this partial view model, each a plain public
 * auto-property with no initializer, so each holds null until other code assigns it.
 */
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips {

    public partial class GTCedProjectToolTipViewModel : GTAbstractToolTipViewModel {
        /// <summary>
        /// Auto-properties raise no change notification and do no validation, so a tooltip swapped
        /// after binding is not announced from here.
        /// </summary>
        public GTAdminParameterToolTip IsLocked { get; set; }
        public GTAdminParameterToolTip Release { get; set; }
        public GTAdminParameterToolTip UseProjectGroups { get; set; }
        public GTAdminParameterToolTip IsHidden { get; set; }
        public GTAdminParameterToolTip ProjectName { get; set; }
        public GTAdminParameterToolTip ProjectDir { get; set; }
        public GTAdminParameterToolTip ProjectImage { get; set; }
        public GTAdminParameterToolTip TsProDir { get; set; }
        public GTAdminParameterToolTip SiteDir { get; set; }
        public GTAdminParameterToolTip SortPos { get; set; }
        public GTAdminParameterToolTip SolidPowerParts { get; set; }
        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }
        public GTAdminParameterToolTip UsePdm { get; set; }
        public GTAdminParameterToolTip InstallDir { get; set; }
    }
}
