/*
 * Holds two GTTreeViewUnitItem references, DataItem and TargetItem, both settable.
 */
using GARDENOR.Configurator.ViewModel;

namespace GARDENOR.Messages
{
    public class GTReorderUnitMessage
    {
        public GTTreeViewUnitItem DataItem { get; set; }

        public GTTreeViewUnitItem TargetItem { get; set; }

        /// <summary>
        /// Arguments come in data-then-target order; assigning them in reverse has no effect.
        /// </summary>
        public GTReorderUnitMessage(GTTreeViewUnitItem dataItem, GTTreeViewUnitItem targetItem)
        {
            TargetItem = targetItem;
            DataItem = dataItem;
        }
    }
}
