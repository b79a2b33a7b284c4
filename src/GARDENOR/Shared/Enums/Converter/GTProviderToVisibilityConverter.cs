/*
 * Collapses an element when the bound provider name is exactly "Windows User", ordinal and
 * case-sensitive. Any other string, null or a non-string value keeps it Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GARDENOR.Shared.Enums.Converter;

public class GTProviderToVisibilityConverter : IValueConverter
{
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var type = value as string;

        return type == "Windows User" ? Visibility.Collapsed : Visibility.Visible;
    }

    //ie. native to your value
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Returns an empty string for any input.
        return string.Empty;
    }

    #endregion
}
