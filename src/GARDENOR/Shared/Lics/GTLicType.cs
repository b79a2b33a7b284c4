/*
 * Three-member enum naming licence types: Genius, Ptc and SolidWorks.
 */
namespace GARDENOR.Shared.Lics
{
    public enum GTLicType
    {
        Genius,
        Ptc,
        SolidWorks
    }
}
