/*
 * Recursively yields each descendant of a visual element that is of type T, depth first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GARDENOR.Shared.UI
{
    public class GTPage : Page
    {
        protected static new IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
                yield break;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                // A match is yielded before its own descendants, which are still searched, so
                // nested matches come back too; a null root yields nothing.
                if (child is T t)
                    yield return t;

                foreach (var childOfChild in FindVisualChildren<T>(child)) yield return childOfChild;
            }
        }
    }
}
