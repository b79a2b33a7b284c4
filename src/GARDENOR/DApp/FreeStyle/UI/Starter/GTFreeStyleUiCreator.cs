/*
 * Supplies the admin panel for the free-style app by wrapping a free-style project admin control,
 * built for the current project's integer id, inside a generic admin container.
 */
using System.Windows;
using GARDENOR.Shared.DApp.FreeStyle.UI;
using GARDENOR.Shared.DApp.Generic.UI.Admin;

namespace GARDENOR.DApp.FreeStyle.UI.Starter;

public class GTFreeStyleUiCreator : AutoProjectApp.DApp.GTGenericAppUiCreator<GTFreeStyleCustomizationUI,
    GTFreeStyleInformation, GTFreeStyleInfoViewModel>
{
    public GTFreeStyleUiCreator(GTFreeStyleInfoViewModel model) : base(model)
    {
    }

    protected override UIElement CreateAdminUi()
    {
        var adminUi = new GTGenericAdminControl();
        var projAdmin = new GTFreeStyleProjectAdminUi(Model.Prj.Prj.IntId);
        adminUi.AddToContent(projAdmin);
        return adminUi;
    }
}
