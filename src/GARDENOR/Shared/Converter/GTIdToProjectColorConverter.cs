/*
 * Picks a brush from application resources for a project id, with an ordinary and a custom pair of
 * brushes. A non-"0" parameter switches to the selected variants of both.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GARDENOR.Shared.Converter;

public class GTIdToProjectColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var mahColor = System.Windows.Application.Current.Resources["MahApps.Brushes.Gray5"];
        var customColor = System.Windows.Application.Current.Resources["GT.Brushes.CustomProject"];
        var mahGray = System.Windows.Application.Current.Resources["GT.Brushes.ProjectSelected"];
        var mahSelected = System.Windows.Application.Current.Resources["GT.Brushes.CustomProjectSelected"];
        // A null parameter or the string "0" keeps the unselected pair. Anything else, such as
        // "1", swaps in the selected brushes.
        if (parameter != null && parameter.ToString() != "0")
        {
            mahColor = mahGray;
            customColor = mahSelected;
        }

        // Only a boxed long matches. A boxed int or a string falls to -1 and therefore gets the
        // ordinary brush.
        var ids = value switch
        {
            long id => id,
            _ => -1
        };

        // For example, 900000L or 912345L yields the custom brush, while 899999L yields the
        // ordinary one.
        if (ids >= 900000)
        {
            return customColor;
        }

        return mahColor;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
