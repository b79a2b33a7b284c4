namespace Shared;

/// <summary>
/// Command-line switches; most carry the "gardenor:" prefix.
/// </summary>
public static class GTCommandArgs
{
    public const string LicServer = "gardenor:licServer";
    public const string AdminGardenor = "gardenor:admin";
    public const string Home = "gardenor:home";
    public const string Temp = "gardenor:temp";
    public const string NoChecksumCheck = "gardenor:noChecksum";
    public const string LicDebug = "gardenor:licDebug";
    public const string NoSync = "gardenor:noSync";
    public const string NoGui = "gardenor:noGui";
    public const string Lang = "gardenor:lang";
    /// <summary>
    /// The two language switches have similar names but different values; check which one a caller
    /// really means.
    /// </summary>
    public const string CreoLang = "gardenor:L";
    public const string GardenorLang = "gardenor:CL";
    public const string GardenorDebug = "gardenor:debug";
    /// <summary>
    /// The short "p" and "pui" forms have no prefix, unlike their prefixed twins "gardenor:p" and
    /// "gardenor:pui".
    /// </summary>
    public const string Project = "p";
    public const string ProjectGardenor = "gardenor:p";
    public const string Worker = "gardenor:worker";
    public const string ProjectUiGardenor = "gardenor:pui";
    public const string ProjectUi = "pui";
    public const string NoProjectAutostart = "gardenor:noProjectAutostart";
    public const string Expcfg = "gardenor:expcfg";
    public const string NetworkTimeout = "gardenor:networkTimeout";
    public const string Hotline = "gardenor:hotline";
    public const string Appdata = "gardenor:appdata";
    public const string GardenorLicTimeout = "gardenor:licTimeout";
    public const string Units = "gardenor:units";
    /// <summary>
    /// This one uses an underscore instead of a colon, so a "gardenor:forceSyncAll" switch would not
    /// match it.
    /// </summary>
    public const string GardenorForceSyncAll = "gardenor_forceSyncAll";
    public const string RestartDelay = "gardenor:restartDelay";
    public const string Db = "gardenor:db";
    public const string AllowLocalSync = "gardenor:allowLocalSync";
    public const string Inneose509 = "gardenor:inneose509";
    public const string StartMinimized = "gardenor:minimized";
    public const string WorkingDir = "gardenor:workingDir";
    public const string DevMode4992 = "gardenor:devMode4992";
    public const string BorrowTimeout = "gardenor:borrowTimeout";
}
