/*
 * Adds ProjectFolder to Name and ProcessName; the folder value is the lower-case form of Name.
 */
namespace GARDENOR.Shared.DApp.Schematics;

public static class GTSchematicsConsts
{
    public const string Name = "Schematics";
    public const string ProcessName = "creoschematics";
    public const string ProjectFolder = "schematics";
}
