/*
 * An empty interface that declares no members of its own.
 */
namespace Shared.DApp.Interfaces;

public interface IGTDAppLicManager
{
}
