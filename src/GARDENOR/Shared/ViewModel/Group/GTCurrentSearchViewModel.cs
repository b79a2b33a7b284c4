/*
 * Holds four search-text strings that raise change notifications through PostSharp's
 * NotifyPropertyChanged aspect.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.Group;

/// <summary>
/// The aspect adds change notification to each auto-property setter below.
/// </summary>
[NotifyPropertyChanged]
public class GTCurrentSearchViewModel : GTBindableBaseNoValidation
{
    public string ComputerUserSearch { get; set; }
    public string LdapSearch { get; set; }
    public string NamedUserSearch { get; set; }
    public string ProjectSearch { get; set; }
}
