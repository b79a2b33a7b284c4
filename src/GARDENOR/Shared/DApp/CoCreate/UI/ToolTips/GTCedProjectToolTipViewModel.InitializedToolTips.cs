/*
 * Gives the project tooltip view model one GTAdminParameterToolTip per project setting. Each
 * property builds its own instance in its initializer, so a reader finds an object there from
 * construction on, until a caller replaces it through the setter.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips
{
    public partial class GTCedProjectToolTipViewModel: GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Auto-property initializers run before the base GTAbstractToolTipViewModel constructor,
        /// so even the base constructor sees these instances already created.
        /// </summary>
        public GTAdminParameterToolTip ProjectName { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip SiteDir { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip WmdtDir { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip SortPos { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip UseProjectGroups { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip WgmHome { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip ProjectDir { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip UsePdm { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip TsProDir { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip SolidPowerParts { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip ProjectImage { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip UseTsPro { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip Release { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip UserDir { get; set; } = new GTAdminParameterToolTip();
        public GTAdminParameterToolTip WmdtDirCustom { get; set; } = new GTAdminParameterToolTip();
        /// <summary>
        /// This name alone is lower-case, so a binding path or any lookup by name must use exactly
        /// this casing.
        /// </summary>
        public GTAdminParameterToolTip projectParameterToolTip17 { get; set; } = new GTAdminParameterToolTip();
        /// <summary>
        /// Every setter is public: assigning a new instance or null leaves code that kept the
        /// earlier reference still holding the old object.
        /// </summary>
        public GTAdminParameterToolTip IsLocked { get; set; } = new GTAdminParameterToolTip();
    }
}
