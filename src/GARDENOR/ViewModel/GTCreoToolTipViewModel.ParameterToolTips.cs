/*
 * Gives the Creo tooltip view model thirteen private GTAdminParameterToolTip slots, numbered 01 to
 * 13. Being private, they can only be set or read by code inside this class, including its other
 * partial declarations.
 */
using PostSharp.Patterns.Model;
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Each slot is a separate auto-property, and nothing here ties a slot number to a
        /// particular parameter.
        /// </summary>
        private GTAdminParameterToolTip ParameterToolTip01 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip02 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip03 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip04 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip05 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip06 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip07 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip08 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip09 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip10 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip11 { get; set; }
        private GTAdminParameterToolTip ParameterToolTip12 { get; set; }
        /// <summary>
        /// This is the last slot, so the view model holds at most thirteen parameter tooltips.
        /// </summary>
        private GTAdminParameterToolTip ParameterToolTip13 { get; set; }
    }
}
