/*
 * Holds one GTTreeViewUnitItem, passed to the constructor and exposed as TreeItem.
 */
using GARDENOR.Configurator.ViewModel;

namespace GARDENOR.Messages
{
    public class GTReloadTreeItemMessage
    {
        public GTTreeViewUnitItem TreeItem { get; set; }

        public GTReloadTreeItemMessage(GTTreeViewUnitItem treeitem)
        {
            TreeItem = treeitem;
        }
    }
}
