namespace GARDENOR.Shared.DApp.KeyVR.UI;

/// <summary>
/// Tab indices of the information panel of a model application.
/// </summary>
internal static class ModelAppHeaderIndex
{
    public const int Project = 0;
}
