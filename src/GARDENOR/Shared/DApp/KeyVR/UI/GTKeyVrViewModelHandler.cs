/*
 * Fixes the generic view model handler to the KeyShot VR model type.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.KeyVR.UI
{
    public class GTKeyVrViewModelHandler : GTGenericViewModelHandler<GTKeyVrModel>
    {
    }
}
