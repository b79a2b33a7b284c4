/*
 * Shows an element only for a non-empty string. Null, non-string values and strings that IsEmpty
 * reports as empty give Collapsed; anything else gives Visible. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Shared.Extensions;

namespace Shared.Converter;

public class GTStringToVisibilityConverter : IValueConverter
{
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    )
    {
        return value is not string val ?
            Visibility.Collapsed :
            val.IsEmpty() ? Visibility.Collapsed : Visibility.Visible;
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    ) => throw new NotImplementedException();
}
