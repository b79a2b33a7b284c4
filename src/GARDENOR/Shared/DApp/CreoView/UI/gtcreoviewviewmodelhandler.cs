/*
 * Specializes the generic view-model handler to GTCreoViewViewModel for Creo View.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;


namespace GARDENOR.Shared.DApp.CreoView.UI
{
    public class GTCreoViewViewModelHandler: GTGenericViewModelHandler<GTCreoViewViewModel>
    {
    }
}
