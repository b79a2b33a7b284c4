/*
 * Holds one setting's key, its value and whether it compared equal.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;

/// <summary>
/// PostSharp adds change notifications to these auto-properties, so bindings refresh when they are
/// set.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTEnvironmentSettingCompare : GTBindableBaseNoValidation
{
    public GTEnvironmentSettingCompare(string key, string value, bool isEquals)
    {
        Key = key;
        Value = value;
        IsEquals = isEquals;
    }

    public bool IsEquals { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
}
