/*
 * Binds the generic view model handler to the AutoCAD model type and adds no behavior.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;
using Shared.DApp.Generic;

namespace GARDENOR.Shared.DApp.AutoCad.UI
{
    public class GTAutoCadViewModelHandler : GTGenericViewModelHandler<GTAutoCadModel>
    {
        public GTAutoCadViewModelHandler()
        {
        }
    }
}
