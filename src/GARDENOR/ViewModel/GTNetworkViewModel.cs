/*
 * Its SetTooltip override sets Title to one translated text and ignores the id argument; the
 * attribute raises property-change notifications.
 */
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.i18n;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged]
    public class GTNetworkViewModel : GTAbstractNetworkViewModel<GTNetworkToolTipViewModel>
    {

        protected override void SetTooltip(long id)
        {
            Title = GTLangUtil.GetTranslation("Network_Connection_TitleStools");
        }
    }

}
