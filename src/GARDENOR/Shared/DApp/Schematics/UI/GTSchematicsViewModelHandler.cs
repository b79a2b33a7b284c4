/*
 * Schematics view model handler; it adds nothing to the generic handler for GTSchematicsModel.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.Schematics.UI
{
    public class GTSchematicsViewModelHandler : GTGenericViewModelHandler<GTSchematicsModel>
    {

        public GTSchematicsViewModelHandler()
        {
        }
    }
}
