namespace GARDENOR.Shared.DApp.Creo.UI;

/// <summary>
/// Marks a view-model property that is not copied when a view model is copied.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class DoNotCopyAttribute : Attribute
{
}
