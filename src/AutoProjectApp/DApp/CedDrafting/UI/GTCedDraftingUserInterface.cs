/*
 * Gives the drafting app its UI creator by binding the generic creator to the drafting
 * customization view, information view and view model types.
 */
using AutoProjectApp.DApp.CedDrafting.UI;
using GARDENOR.Shared.DApp.CedDrafting.UI;
using GARDENOR.Shared.DApp.CoCreate.UI;
using Shared.Messages;
using Shared.Messages.Impl;

namespace AutoProjectApp.DApp.CedDrafting.UI;

public class
    GTDraftingAppUiCreator : GTGenericAppUiCreator<GTDraftingCustomizationUi, GTDraftingInformation,
    GTDraftingViewModel>
{
    public GTDraftingAppUiCreator(GTDraftingViewModel model) : base(model)
    {
    }
}
