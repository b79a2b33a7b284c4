namespace GARDENOR.ValidationContext;

/// <summary>
/// The starter context as other parts see it; GTStarterContext implements it.
/// </summary>
public interface IGTStarterContext
{
}
