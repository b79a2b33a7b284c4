/*
 * Holds the SolidWorks display name, the process name and the config.sldreg file name.
 */
namespace GARDENOR.Core.DApp.SolidWorks;

internal static class GTSolidWorksConsts {
  #region Constants

  public const string Name = "SolidWorks";
  public const string ProcessName = "SLDWORKS";
  public const string ConfigSldreg = "config.sldreg";
  #endregion
}
