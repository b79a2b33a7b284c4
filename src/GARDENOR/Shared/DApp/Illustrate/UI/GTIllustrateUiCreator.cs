/*
 * Supplies the generic UI creator with the Illustrate customization panel, information panel and
 * view model types, and passes the model to the base.
 */
using AutoProjectApp.DApp;
using GARDENOR.Shared.DApp.Creo.UI;

namespace GARDENOR.Shared.DApp.Illustrate.UI
{
    public class GTIllustrateUiCreator : GTGenericAppUiCreator<GTIllustrateCustomizationUI, GTIllustrateInformation, GTIllustrateViewModel>
    {
        public GTIllustrateUiCreator(GTIllustrateViewModel model) : base(model)
        {
        }

    }
}
