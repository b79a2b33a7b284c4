namespace GARDENOR.Shared.DApp.Generic.ViewModel;

/// <summary>
/// A list of the option entries of one configuration scope.
/// </summary>
public interface IGTConfigViewModel
{
}
