/*
 * Hides list-holding controls that have nothing to show. User and computer grids are hidden when
 * they have no items. The auth member control is hidden when it has fewer than two items. Any
 * other value is hidden.
 */
using GARDENOR.Configurator.UI.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GARDENOR.Configurator.Converter;

/// <summary>
/// This converter hide a `Grid` container, for example DataGrid, template etc. which hold user template as listed item.
/// </summary>
public class GTUiElementToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Hidden keeps the element's layout space, unlike Collapsed. The auth control's threshold
        // is 2, so a single query item still hides it.
        return value switch
        {
            GTNamedUserGrid uGrid => uGrid.UserList.Items.Count == 0 ? Visibility.Hidden : Visibility.Visible,
            GTNamedComputerGrid cGrid => cGrid.DataGrid.Items.Count == 0 ? Visibility.Hidden : Visibility.Visible,
            GTAuthMemberControl gAuth => gAuth.QueryList.Items.Count < 2 ? Visibility.Hidden : Visibility.Visible,
            _ => Visibility.Hidden,
        };
    }

    /// <summary>
    /// The converter is one-way, so any binding that writes back will throw.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
