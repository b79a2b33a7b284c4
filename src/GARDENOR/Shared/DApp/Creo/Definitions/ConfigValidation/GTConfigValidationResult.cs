/*
 * Three outcome values with implicit numbers 0 to 2; default(T) is Ok.
 */
namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation;

public enum GTConfigValidationResult
{
    Ok,
    KeyNotFound,
    ValueNotFound
}
