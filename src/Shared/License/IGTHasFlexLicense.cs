/*
 * An interface that declares no members; implementing it only tags a type.
 */
namespace Shared.License;

public interface IGTHasFlexLicense
{
}
