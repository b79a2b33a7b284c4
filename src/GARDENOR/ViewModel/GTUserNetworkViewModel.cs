/*
 * User network view model whose tooltip hook does nothing, so no tooltip is set for any id.
 */
using Shared.DB.DTO;
using Shared.Enums.SUT;
using PostSharp.Patterns.Model;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTUserNetworkViewModel : GTAbstractNetworkViewModel<GTUserNetworkToolTipViewModel>
    {
        protected override void SetTooltip(long id)
        {
        }
    }
}
