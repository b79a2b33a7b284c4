/*
 * Shows a GTUiFileLocation by its display name and converts it back to an int code.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Api.Enums.SUT;
using Shared.Enums;

namespace GARDENOR.Shared.Enums.Converter;

internal class GTGtCreoUiFileLocationConverter : IValueConverter
{
    object? IValueConverter.Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A null or non-enum value falls to the enum's zero member and shows that member's name.
        var type = (value as GTUiFileLocation?).GetValueOrDefault();

        return GTEnumHelperUtil.GetDisplayNameAttribute(type);
    }

    //ie. native to your value
    object IValueConverter.ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var type = value switch
        {
            GTUiFileLocation gtUiFileLocation => gtUiFileLocation,
            _ => GTUiFileLocation.AppData
        };

        // AppData gives 0 and Start gives 1. Any other member, or a non-enum input treated as
        // AppData, also gives 0.
        switch (type)
        {
            case GTUiFileLocation.AppData:
                return 0;

            case GTUiFileLocation.Start:
                return 1;

            default:
                return 0;
        }
    }
}
