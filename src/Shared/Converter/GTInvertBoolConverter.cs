/*
 * A WPF converter that negates a boolean in both directions; null counts as false, so it becomes
 * true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Shared.Converter;

[ValueConversion(typeof(bool), typeof(bool))]
public class GTInvertBoolConverter : IValueConverter
{
    #region IValueConverter Members
    /// <summary>
    /// A non-null value that is not a bool makes the cast throw.
    /// </summary>
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    ) => !((bool?)value ?? false);

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    ) => !((bool?)value ?? false);
    #endregion
}
