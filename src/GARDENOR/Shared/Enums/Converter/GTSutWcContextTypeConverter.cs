/*
 * Shows a GTSutWcContextType by its display name and converts it back to the numeric text code.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Api.Enums.SUT;
using Shared.Enums;

namespace GARDENOR.Shared.Enums.Converter;

internal class GTSutWcContextTypeConverter : IValueConverter
{
    object IValueConverter.Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A null or non-enum value is displayed as Projekt.
        var type = value as GTSutWcContextType? ?? GTSutWcContextType.Projekt;
        return GTEnumHelperUtil.GetDisplayNameAttribute(type);
    }

    //ie. native to your value
    object IValueConverter.ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        GTSutWcContextType type;
        if (value is GTSutWcContextType gtSutWcContextType)
        {
            type = gtSutWcContextType;
        }
        else
        {
            return GTSutWcContextType.Inherit;
        }

        // Produkt gives "3", Projekt "2" and Bibliothek "4". Inherit and any unlisted member give
        // "0".
        switch (type)
        {
            case GTSutWcContextType.Inherit:
                return "0";
            case GTSutWcContextType.Produkt:
                return "3";
            case GTSutWcContextType.Projekt:
                return "2";
            case GTSutWcContextType.Bibliothek:
                return "4";
            default:
                return "0";
        }
    }
}
