using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips;

public partial class GTInventorToolTipViewModel : GTAbstractToolTipViewModel
{
}
