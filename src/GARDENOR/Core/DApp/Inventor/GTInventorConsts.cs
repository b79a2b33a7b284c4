/*
 * Holds the Inventor display name and process name, plus two XML file names for application
 * options and customization.
 */
namespace GARDENOR.Core.DApp.Inventor;

internal static class GTInventorConsts {
  #region Constants

  public const string Name = "Inventor";
  public const string ProcessName = "Inventor";
  public const string ApplOptionsFile = "UserApplicationOptions.xml";
  public const string CustomizationFile = "InventorCustomization.xml";

  #endregion
}
