using App_AutoCad.DApp.AutoCad.Enums;

namespace GARDENOR.Shared.DApp.AutoCad.UI;

/// <summary>
/// AutoCAD version choices named by the view model: Any is the project's own install folder (Path).
/// </summary>
internal static class GTAcadVersion
{
    public const GTAutoCadVersion Any = GTAutoCadVersion.Path;
}
