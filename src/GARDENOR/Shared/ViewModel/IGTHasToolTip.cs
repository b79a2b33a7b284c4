/*
 * Contract for view models that return a tooltip object for a named parameter.
 */
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.ViewModel;

internal interface IGTHasToolTip
{
    GTAdminParameterToolTip GetToolTip(string parameterName);
}
