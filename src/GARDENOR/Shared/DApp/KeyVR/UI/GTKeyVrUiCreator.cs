using GARDENOR.Shared.DApp.Creo.UI;
using Shared.DApp.Generic.Bracket.SectionFilter;
using Shared.DApp.Generic.SchemaControl.Bracket;
using Shared.DApp.Generic.SchemaControl.Schema;
using Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.KeyVR.UI
{
    /// <summary>
    /// Ties the customization panel, information panel and model type together for this app.
    /// </summary>
    public class GTKeyVrUiCreator : AutoProjectApp.DApp.GTGenericAppUiCreator<GTKeyVrCustomizationUI, GTKeyVrInformation, GTKeyVrModel>
    {
        public GTKeyVrUiCreator(GTKeyVrModel model) : base(model)
        {
        }
    }
}
