/*
 * Adds to the project tooltip view model five settable tooltip properties, one per project field,
 * whose assignments raise change notifications through the PostSharp aspect on the class.
 */
using AutoMapper;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTCedProjectToolTipViewModel : GTAbstractToolTipViewModel
    {

        public GTAdminParameterToolTip DisplayName { get; set; }

        public GTAdminParameterToolTip CorpDir { get; set; }

        public GTAdminParameterToolTip InstallDir { get; set; }

        /// <summary>
        /// Holds a tooltip object, not a boolean flag.
        /// </summary>
        public GTAdminParameterToolTip IsHidden { get; set; }

        public GTAdminParameterToolTip Comment { get; set; }
    }

}
