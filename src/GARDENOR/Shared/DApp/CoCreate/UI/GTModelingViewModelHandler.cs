/*
 * Binds the generic view model handler to the modeling view model without adding members.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
	public class GTModelingViewModelHandler : GTGenericViewModelHandler<GTModelingViewModel>
	{
	}
}
