/*
 * Holds Creo config file names, the process name, and a prefix and suffixes that are parts of UI
 * file names rather than whole names.
 */
namespace GARDENOR.Core.DApp.Creo;

internal static class GTCreoConsts {
  #region Constants

  public const string AdminUiSuffix = "_admin_customization.ui";
  public const string ConfigUiPrefix = "creo_";
  public const string Cpro = "config.pro";
  public const string Csup = "config.sup";
  public const string MapkeysPro = "mapkeys.pro";
  public const string CustomizationUiSuffix = "_customization.ui";
  public const string ProcessName = "xtop";

  #endregion
}
