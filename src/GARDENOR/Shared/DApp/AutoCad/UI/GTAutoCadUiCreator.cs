/*
 * Supplies the generic UI creator with the AutoCAD customization and information views, both built
 * over one shared model.
 */
namespace GARDENOR.Shared.DApp.AutoCad.UI;

public class GTAutoCadUiCreator(GTAutoCadModel model)
    : AutoProjectApp.DApp.GTGenericAppUiCreator<GTAutoCadCustomizationUI, GTAutoCadInformation, GTAutoCadModel>(
        model);
