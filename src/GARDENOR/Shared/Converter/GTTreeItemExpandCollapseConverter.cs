/*
 * Multi-value converter that hides a tree item's expander glyph. It hides it only when the item is
 * selected and none of its children has a GroupingType other than "Last".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.Configurator.ViewModel;

namespace GARDENOR.Shared.Converter;

public class GTTreeItemExpandCollapseConverter : IMultiValueConverter
{
    /// <inheritdoc />
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Expects the TreeViewItem in slot 0 and its selection flag in slot 1. Fewer bindings,
        // wrong types or a different DataContext all fall back to Visible.
        if (values.Length < 2)
        {
            return Visibility.Visible;
        }

        if (values[0] is TreeViewItem { DataContext: GTTreeViewUnitItem gtTreeViewUnitItem } && values[1] is bool isSelected)
        {
            // Any on an empty Children list is false, so a selected item with no children is
            // Hidden too, just like one whose children are all "Last".
            if (isSelected && !gtTreeViewUnitItem.Children.Any(x => x.GroupingType != "Last"))
            {
                return Visibility.Hidden;
            }

            return Visibility.Visible;
        }

        return Visibility.Visible;
    }

    /// <inheritdoc />
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
