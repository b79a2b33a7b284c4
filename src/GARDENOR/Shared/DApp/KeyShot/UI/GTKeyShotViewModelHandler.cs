/*
 * Supplies the generic view-model handler typed for the KeyShot model.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.KeyShot.UI
{
    public class GTKeyShotViewModelHandler : GTGenericViewModelHandler<GTKeyShotModel>
    {
    }
}
