/*
 * Drafting view model handler that adds nothing to the generic handler's behaviour.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.CedDrafting.UI
{
	public class GTDraftingViewModelHandler : GTGenericViewModelHandler<GTDraftingViewModel>
	{
	}
}
