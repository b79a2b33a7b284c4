/*
 * One entry of the main server's push directory list, holding a directory string and a selection
 * flag; entries parsed from a stored list start selected, and the trailing blank one does not.
 */
using PostSharp.Patterns.Model;
using PostSharp.Extensibility;
using PostSharp.Patterns.Xaml;
using Shared;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.Controls
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTWhiteListItem : GTBindableBaseNoValidation
    {
        public GTWhiteListItem(string item) => this.item = item;

        bool isSelected = false;
        public bool IsSelected
        {
            get => isSelected;
            set => isSelected = value;
        }

        string item = string.Empty;
        public string Item
        {
            get => item;
            set => item = value;
        }
    }

}
