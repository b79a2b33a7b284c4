namespace GARDENOR.Shared.DApp.SolidWorks.UI;

/// <summary>
/// Tab indices of the SolidWorks information panel.
/// </summary>
public enum GTAppInformationType
{
    Prj = 2,
    Licenses = 3,
    Save = 7,
}
