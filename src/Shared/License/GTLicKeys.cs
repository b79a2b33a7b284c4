/*
 * License constants used for key names and the license version.
 */
namespace Shared.License;

/// <summary>
/// Keys are built as "gardenor_" plus a suffix; InstallKey equals CreoKey.
/// </summary>
public static class GTLicKeys {
    /// <summary>
    /// Version is the text "11.0", not a number.
    /// </summary>
    public const string Version = "11.0";
    public const string MainKey = "gardenor_" + "main";
    public const string CreoKey = "gardenor_" + "creo";
    public const string AppKey = "gardenor_" + "apps";
    public const string AdvExt = "gardenor_" + "adv_ext";
    public const string CedKey = "gardenor_" + "ced";
    public const string SolidWorks = "gardenor_" + "solid_works";
    public const string Inventor = "gardenor_" + "inventor";
    public const string InstallKey = "gardenor_" + "creo";
    /// <summary>
    /// A single string of eleven Creo version names separated by a comma and a space, not an array.
    /// </summary>
    public const string SupportedCreoVersionsParametric = "Creo2, Creo3, Creo4, Creo5, Creo6, Creo7, Creo8, Creo9, Creo10, Creo10Plus, Creo11";
}
