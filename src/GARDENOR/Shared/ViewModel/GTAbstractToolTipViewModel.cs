/*
 * Builds the text of admin parameter tooltips. A per-property translation entry supplies the
 * display name and the source property name. GenerateGroup fills the parameter name, the chosen
 * project value and a default value read by reflection from a source object. GetToolTip locates a
 * view model's tooltip property by name.
 */
namespace GARDENOR.Shared.ViewModel;

using System.Collections.Generic;

using GARDENOR.ViewModel;

using global::Shared.Extensions;
using global::Shared.i18n;
using global::Shared.ViewModel;

public abstract class GTAbstractToolTipViewModel : GTBindableBaseNoValidation
{
  /// <summary>
  /// Keys are view-model property names; each value pairs a display name with a property name on
  /// the default-value source.
  /// </summary>
  protected readonly Dictionary<string, GTTranslationObj> ParameterTranslation;

  internal abstract void             GenerateTooltip(string propertyName, string? projectValue, bool isGlobal);
  internal abstract GTAdminParameterToolTip? GetToolTip(string propertyName);

  protected void GenerateGlobal(GTAdminParameterToolTip? tooltip, string propertyName, string? projectValue, object? source)
  {
    this.GenerateGroup(tooltip, propertyName, projectValue, source, true);
  }

  protected void GenerateGroup(GTAdminParameterToolTip? tooltip, string propertyName, string? projectValue, object? source, bool isGlobal)
  {
    // The indexer throws KeyNotFoundException for an unknown key, so the branch below only handles
    // keys that are mapped to null.
    GTTranslationObj? tbl = this.ParameterTranslation[propertyName];
    if (tbl == null)
    {
      tooltip.SetParameter(string.Empty);
      tooltip.SetValue(string.Empty, string.Empty);
      tooltip.SetDefaultValue(string.Empty, string.Empty);
      return;
    }

    tooltip.SetParameter(tbl.PropertyName); // The display value of the property

    if (!projectValue.IsEmpty())
      tooltip.SetValue(GTLangUtil.GetTranslation("Tooltip_Group_Choosed"), projectValue);
    else
      tooltip.SetValue(string.Empty, string.Empty);

    // Without a source the default value keeps whatever it held before.
    if (source == null)
      return;

    // For example, a source with MaxRetries = 3 and a TblPropertyName of "MaxRetries" yields "3".
    // A missing property or a null value yields an empty string.
    string defaultValue = source.GetType().GetProperty(tbl.TblPropertyName)?.GetValue(source)?.ToString() ?? string.Empty;
    // In global mode the label reads as the default value. Otherwise the source value is labelled
    // as the global one.
    tooltip.SetDefaultValue(isGlobal ? GTLangUtil.GetTranslation("Tooltip_DefaultValue") : GTLangUtil.GetTranslation("Tooltip_Global"), defaultValue);
  }

  protected static GTAdminParameterToolTip? GetToolTip(object obj, string propertyName)
  {
    try
    {
      // Returns null if the property is missing or is not a GTAdminParameterToolTip. Any exception
      // from the getter is also turned into null.
      return obj.GetType().GetProperty(propertyName)?.GetValue(obj) as GTAdminParameterToolTip;
    }
    catch
    {
      return null;
    }
  }
}

/// <summary>
/// Pairs the display name shown in a tooltip with the name of the property that holds its default
/// value.
/// </summary>
public class GTTranslationObj
{
  public string PropertyName    { get; }
  public string TblPropertyName { get; }

  public GTTranslationObj(string propertyName, string tblPropertyName)
  {
    this.PropertyName    = propertyName;
    this.TblPropertyName = tblPropertyName;
  }
}
