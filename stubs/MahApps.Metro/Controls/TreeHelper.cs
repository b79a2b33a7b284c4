// Stand-in for MahApps.Metro TreeHelper: FindChildren walks the logical tree (the visual tree when asked, or below
// visuals that are not framework elements) and yields every descendant of type T.
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro.Controls;

public static class TreeHelper
{
    public static IEnumerable<T> FindChildren<T>(this DependencyObject source, bool forceUsingTheVisualTreeHelper = false)
        where T : DependencyObject
    {
        foreach (var child in Children(source, forceUsingTheVisualTreeHelper))
        {
            if (child is T t) yield return t;
            foreach (var c in child.FindChildren<T>(forceUsingTheVisualTreeHelper)) yield return c;
        }
    }

    private static IEnumerable<DependencyObject> Children(DependencyObject parent, bool visual)
    {
        if (!visual && parent is FrameworkElement or FrameworkContentElement)
            return LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>();
        return parent is Visual
            ? Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(parent)).Select(i => VisualTreeHelper.GetChild(parent, i))
            : [];
    }
}
