using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Shared.Converter;

/// <summary>
/// Strikes text through when the value is false; true clears the decoration.
/// </summary>
public class GTStrikeThroughConverter : IValueConverter
{
    #region IValueConverter Members
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    )
    {
        // Null passes through as null; other values go through Convert.ToBoolean, so "False" or 0
        // also strike through.
        return value == null ? null :
            !System.Convert.ToBoolean(value) ?
                TextDecorations.Strikethrough :
            // a null will remove the current decoration (which should be none
            // in case someone is changing the run property directly)
            null;
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    ) => throw new NotSupportedException();
    #endregion
}
