namespace Shared.UI.Enums;

/// <summary>
/// Tab indices of the modeling information panel.
/// </summary>
public enum GTAppInformationMode
{
    ProjectInformation = 0,
    About = 1,
    UserCustomization = 2,
    Config = 3,
}
