/*
 * Explicit numbers 0 to 4 keep each member's value stable if members are reordered.
 */
namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation;

public enum GTDetailLocation
{
    Standard = 0,
    Unit = 1,
    Project = 2,
    User = 3,
    UserServer = 4
}
