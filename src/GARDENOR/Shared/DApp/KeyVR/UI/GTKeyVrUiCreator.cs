/*
 * Connects the KeyVR customization and information views to a shared KeyVR model.
 */
using GARDENOR.Shared.DApp.Creo.UI;

namespace GARDENOR.Shared.DApp.KeyVR.UI
{
    public class GTKeyVrUiCreator : AutoProjectApp.DApp.GTGenericAppUiCreator<GTKeyVrCustomizationUI, GTKeyVrInformation, GTKeyVrModel>
    {
        public GTKeyVrUiCreator(GTKeyVrModel model) : base(model)
        {
        }
    }
}
