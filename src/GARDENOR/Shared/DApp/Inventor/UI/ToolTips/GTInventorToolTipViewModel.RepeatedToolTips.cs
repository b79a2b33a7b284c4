/*
 * Adds six settable properties, all of type GTAdminParameterToolTip, to the partial Inventor
 * tooltip view model. This part has no logic and sets no initial values, so each property keeps
 * its type's default until something assigns it.
 */
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips
{
    public partial class GTInventorToolTipViewModel : GTAbstractToolTipViewModel
    {
        public GTAdminParameterToolTip CopyApplConfig { get; set; }
        public GTAdminParameterToolTip CopyAddIns { get; set; }
        public GTAdminParameterToolTip ConfigPath { get; set; }
        public GTAdminParameterToolTip ConfigLocation { get; set; }
        public GTAdminParameterToolTip CanSelectMode { get; set; }
        public GTAdminParameterToolTip AddInLocation { get; set; }
    }
}
