using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips
{
    /// <summary>
    /// Explicitly implemented interface properties get no automatic change notification.
    /// </summary>
    [PostSharp.Patterns.Model.NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTInventorToolTipViewModel : GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel
    {
        
    }
}
