/*
 * Ties the Schematics customization view and the information view to GTSchematicsModel through the
 * generic UI creator.
 */
namespace GARDENOR.Shared.DApp.Schematics.UI;

using AutoProjectApp.DApp;

public class GTSchematicsUiCreator : GTGenericAppUiCreator<GTSchematicsCustomizationUI, Creo.UI.GTSchematicsInformation, GTSchematicsModel>
{
    #region Public constructors

    public GTSchematicsUiCreator(GTSchematicsModel? model) : base(model)
    {
    }

    #endregion Public constructors
}
