/*
 * Holds one GTTreeViewUnitItem, given to the constructor and kept in a settable property.
 */
using GARDENOR.Configurator.ViewModel;

namespace GARDENOR.Messages
{
    public class GTAddedPrjTreeItemMessage
    {
        public GTTreeViewUnitItem TreeItem { get; set; }

        public GTAddedPrjTreeItemMessage(GTTreeViewUnitItem item)
        {
            TreeItem = item;
        }
    }
}
