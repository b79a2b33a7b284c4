/*
 * Name and ProcessName; the process name differs from Name and has no extension.
 */
namespace GARDENOR.Shared.DApp.GeomagicDesignX;

public static class GTGeomagicDesignXConsts
{
    public const string Name = "GeomagicDesignX";
    public const string ProcessName = "RapidformMain";
}
