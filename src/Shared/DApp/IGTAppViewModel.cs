namespace Shared.DApp;

/// <summary>
/// View model of an application's project, as the view model handler hands it out.
/// </summary>
public interface IGTAppViewModel
{
}
