/*
 * Chooses a ComboBox item template by where the item is rendered: a container inside a
 * ComboBoxItem, which is the dropdown list, gets DropDownTemplate, and any other container, such
 * as the selection box, gets SelectedTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Shared.Ui
{
    public class GTComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DropDownTemplate { get; set; }
        public DataTemplate SelectedTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return GetVisualParent<ComboBoxItem>(container) == null ? SelectedTemplate : DropDownTemplate;
        }

        private static T? GetVisualParent<T>(object childObject) where T : Visual
        {
            // Get the parent of the child object
            var child = childObject as DependencyObject;

            // Iteratively traverse the visual tree
            var current = child;
            // The walk starts at the container itself and climbs the visual tree until it finds a
            // T or reaches the root. A container that is not a DependencyObject yields null and so
            // gets SelectedTemplate.
            while (current != null && current is not T)
                current = VisualTreeHelper.GetParent(current);

            // Return the found parent
            return current as T;
        }
    }
}
