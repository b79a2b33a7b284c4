/*
 * WPF one-way converter that shows a SolidWorks version enum value as text: its string attribute,
 * or its display name for the Path member.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Shared.Enums;

namespace App_SolidWorks.DApp.SolidWorks.Enum.Converter;

internal class GTSolidWorksVersionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null or a value of another type falls back to Sldworks2021.
        var enumValue = value as GTSolidWorksVersion? ?? GTSolidWorksVersion.Sldworks2021;

        if (enumValue != GTSolidWorksVersion.Path)
        {
            return enumValue.GetStringAttribute();
        }

        return enumValue.GetDisplayNameAttribute()!;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Converting back always returns an empty string.
        return string.Empty;
    }
}
