/*
 * Shows a GTDisplayProjects value by its display name, with Inherit shown as an empty string.
 * ConvertBack turns the enum back into its numeric text code.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Api.Enums.SUT;
using Shared.Enums;

namespace GARDENOR.Shared.Enums.Converter;

internal class GTDisplayProjectsConverter : IValueConverter
{
    object IValueConverter.Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Null or any non-enum value is treated as Inherit.
        var type = value as GTDisplayProjects? ?? GTDisplayProjects.Inherit;
        if (type != GTDisplayProjects.Inherit)
        {
            return GTEnumHelperUtil.GetDisplayNameAttribute(type);
        }

        return "";
    }

    //ie. native to your value
    object IValueConverter.ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        GTDisplayProjects type;
        if (value is GTDisplayProjects gtDisplayProjects)
        {
            type = gtDisplayProjects;
        }
        else
        {
            return GTDisplayProjects.Inherit;
        }

        // The codes are Yes to "1", No to "0" and Deactivated to "2". Inherit and any unlisted
        // member give an empty string.
        switch (type)
        {
            case GTDisplayProjects.Inherit:
                return "";
            case GTDisplayProjects.Deactivated:
                return "2";
            case GTDisplayProjects.No:
                return "0";
            case GTDisplayProjects.Yes:
                return "1";
            default:
                return "";
        }
    }
}
