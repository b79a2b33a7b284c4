/*
 * Menu item that holds keys for its label and tooltip text.
 */
namespace Shared.ViewModel.MenuItem;

public interface IGTMenuItem {
    string LabelLangKey { get; set; }
    string ToolTipLangKey { get; set; }
}
