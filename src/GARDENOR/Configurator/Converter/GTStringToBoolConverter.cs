/*
 * Two-way converter between the strings "1" or "true" and bool, writing back "1" or "0".
 */
using System.Globalization;
using System.Windows.Data;

namespace GARDENOR.Configurator.Converter;

public class GTStringToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string txt) return false;
        // The match is exact and case-sensitive, so "True" converts to false.
        return txt is "1" or "true";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A value that is not a bool is written back as "0".
        if (value is not bool b) return "0";
        return !b ? "0" : "1";
    }
}
