/*
 * Specializes the generic view-model handler for GTMathCadModel, adding no members.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.MathCad.UI;

#nullable enable

public class GTMathCadViewModelHandler : GTGenericViewModelHandler<GTMathCadModel>
{
    public GTMathCadViewModelHandler(): base()
    {
    }
}
