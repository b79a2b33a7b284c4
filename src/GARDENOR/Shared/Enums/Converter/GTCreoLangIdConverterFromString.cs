/*
 * Turns a value's text form into a GTCreoLangId and shows its display name, or an empty string for
 * 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Api.Enums.SUT;
using Shared.Enums;

namespace GARDENOR.Shared.Enums.Converter;

internal class GTCreoLangIdConverterFromString : IValueConverter
{
    object? IValueConverter.Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var x = value?.ToString();
        // Null becomes "0". A failed parse, for example "abc", also leaves y at 0, so both cases
        // end in the empty string.
        x ??= "0";
        int.TryParse(x, out var y);
        var wt = (GTCreoLangId)y;
        if (wt != 0)
        {
            return GTEnumHelperUtil.GetDisplayNameAttribute(wt);
        }

        return string.Empty;
    }

    //ie. native to your value
    object? IValueConverter.ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Returns an empty string whatever the input, so no language id is written back.
        return string.Empty;
    }
}
