/*
 * Holds the settings for one selectable project option, with every string property defaulting to
 * empty rather than null.
 */
namespace GARDENOR.Shared.DApp.Creo;

using GARDENOR.Shared.Lics;

public class GTProjectOptionsCustomizationContext {

  public string AutoActivateBaseLic { get; set; } = string.Empty;
  public bool DefaultSelection { get; set; }
  public string Description { get; set; } = string.Empty;
  public string DisplayName { get; set; } = string.Empty;
  public bool HasChooseKeys { get; set; } = false;
  public bool HasLicenses { get; set; } = false;
  public string IsReadOnlyBaseLic { get; set; } = string.Empty;
  public bool IsDisabled { get; set; } = false;
  public bool IsSelectable { get; set; } = false;
  public string LicDisplayName { get; set; } = string.Empty;
  public string LicString { get; set; } = string.Empty;
  /// <summary>
  /// Defaults to int.MaxValue, so an option with no position set would come after every positioned
  /// option in an ascending sort.
  /// </summary>
  public int Position { get; set; } = int.MaxValue;
  public string RequiresBaseLic { get; set; } = string.Empty;
  public string SelectionName { get; set; } = string.Empty;
}
