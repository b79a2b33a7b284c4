/*
 * Single Name constant, equal to the display name on GTProjectType.FreeStyle.
 */
namespace GARDENOR.Shared.DApp.FreeStyle;

public static class GTFreeStyleConsts
{
    public const string Name = "Apps";
}
