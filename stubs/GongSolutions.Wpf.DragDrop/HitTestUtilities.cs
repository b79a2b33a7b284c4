// Stand-in for gong-wpf-dragdrop: the Utilities namespace the callers import; finds the item container under the mouse.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class HitTestUtilities
    {
        public static bool TryGetItem(ItemsControl root, DependencyObject hit, out ItemsControl owner, out FrameworkElement container)
        {
            for (var d = hit; d != null && d != root; d = d is Visual or Visual3D ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            {
                owner = ItemsControl.ItemsControlFromItemContainer(d);
                if (owner != null && d is FrameworkElement fe && (owner == root || root.IsAncestorOf(owner)))
                {
                    container = fe;
                    return true;
                }
            }
            owner = null;
            container = null;
            return false;
        }
    }
}
