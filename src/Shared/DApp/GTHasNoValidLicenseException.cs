/*
 * An exception with no members of its own; catchers recognise it by its type.
 */
namespace Shared.DApp;

public class GTHasNoValidLicenseException : Exception
{
}
