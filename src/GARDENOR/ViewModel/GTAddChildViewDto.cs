/*
 * Bindable row for a child unit that can be picked for adding, with change notification supplied
 * by the PostSharp attribute.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTAddChildViewDto : GTBindableBaseNoValidation
{
    public long Id { get; set; }
    public bool IsSelected { get; set; }
    public string Name { get; set; }

    public GTChildUnitType Type { get; set; }
}
