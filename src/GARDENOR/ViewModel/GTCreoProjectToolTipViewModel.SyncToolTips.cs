/*
 * Extends the partial tooltip view model with four publicly settable properties of one shared
 * tooltip type; this part only stores them and holds no logic.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Extensibility;
using PostSharp.Patterns.Model;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.ViewModel
{
    public partial class GTCreoProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        public GTAdminParameterToolTip SyncKey { get; set; }
        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }
        public GTAdminParameterToolTip UseExternalStart { get; set; }
        public GTAdminParameterToolTip UseProjectGroups { get; set; }

    }
}
