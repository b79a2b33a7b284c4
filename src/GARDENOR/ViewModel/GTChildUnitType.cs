/*
 * Two child kinds, Unit and Type, each tagged with a display-name key.
 */
using Shared.Enums.Attributes;

namespace GARDENOR.ViewModel;

public enum GTChildUnitType
{
    [GTDisplayName("MultiUnit_TypeUnit")]
    Unit,

    [GTDisplayName("MultiUnit_TypeType")]
    Type,
}
