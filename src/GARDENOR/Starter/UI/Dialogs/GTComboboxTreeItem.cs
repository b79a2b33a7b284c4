/*
 * Pairs one unit item DTO with a parent string and a visibility flag, forming a single entry for a
 * tree-style combobox.
 */
using PostSharp.Patterns.Model;
using Shared.DB.DTO;
using Shared.ViewModel;

namespace GARDENOR.Starter.UI.Dialogs
{
    /// <summary>
    /// PostSharp's aspect raises PropertyChanged when these auto-properties are set, so bindings
    /// update without hand-written setters.
    /// </summary>
    [NotifyPropertyChanged]
    public class GTComboboxTreeItem : GTBindableBaseNoValidation
    {
        public GTComboboxTreeItem(string parent, GTTreeViewUnitItemDto item)
        {
            Parent = parent;
            Item = item;
        }

        /// <summary>
        /// The constructor leaves this unset, so it starts false.
        /// </summary>
        public bool IsParentVisible { get; set; }
        public GTTreeViewUnitItemDto Item { get; set; }
        public string Parent { get; set; }
    }
}
