using Shared.Enums.SUT;

namespace Database.Model.Templates.Sut;

/// <summary>
/// Values of the CreateDesktopLink setting (a GTYesNo).
/// </summary>
public static class GTCreateDesktopLinkType
{
    public const GTYesNo Disabled = GTYesNo.No;
}
