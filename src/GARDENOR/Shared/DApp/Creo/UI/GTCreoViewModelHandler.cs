/*
 * Binds the generic view model handler to GTCreoInfoViewModel without adding any behavior of its
 * own.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public class GTCreoViewModelHandler : GTGenericViewModelHandler<GTCreoInfoViewModel>
    {
        public GTCreoViewModelHandler()
        { }
    }
}
