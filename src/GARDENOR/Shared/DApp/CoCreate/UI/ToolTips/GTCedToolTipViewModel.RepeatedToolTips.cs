/*
 * Adds six public, settable GTAdminParameterToolTip properties to the partial tooltip view model;
 * each holds null until code elsewhere assigns it.
 */
using PostSharp.Patterns.Model;

using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips
{
    public partial class GTCedToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// These hold no logic, so any assignment replaces the stored reference.
        /// </summary>
        public GTAdminParameterToolTip GetUsedBy { get; set; }
        public GTAdminParameterToolTip DelSolidPowerDir { get; set; }
        public GTAdminParameterToolTip DelPlotdefs { get; set; }
        public GTAdminParameterToolTip DelFiles { get; set; }
        public GTAdminParameterToolTip DelDefaultSettings { get; set; }
        public GTAdminParameterToolTip AllowInteraction { get; set; }
    }
}
