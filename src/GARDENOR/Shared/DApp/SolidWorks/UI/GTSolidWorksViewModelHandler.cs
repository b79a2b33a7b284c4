/*
 * Specializes the generic view-model handler for the SolidWorks info view model, adding no logic.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.SolidWorks.UI;

public class GTSolidWorksViewModelHandler : GTGenericViewModelHandler<GTSolidWorksInfoViewModel>
{
    public GTSolidWorksViewModelHandler()
    {
    }
}
