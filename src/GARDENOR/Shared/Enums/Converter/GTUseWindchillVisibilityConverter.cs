/*
 * Shows an element only when the GTTbxSearchMode is Yes or the enum's zero member, and collapses
 * it for every other member.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Api.Enums.SUT;

namespace GARDENOR.Shared.Enums.Converter;

internal class GTUseWindchillVisibilityConverter : IValueConverter
{
    object IValueConverter.Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A null or non-enum value becomes the zero member, so it counts as Visible.
        var type = value switch
        {
            GTTbxSearchMode tbxSearchMode => tbxSearchMode,
            _ => default
        };

        return type == GTTbxSearchMode.Yes || type == default(GTTbxSearchMode) ? Visibility.Visible : Visibility.Collapsed;
    }

    //ie. native to your value
    object IValueConverter.ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Returns an empty string for any input.
        return string.Empty;
    }
}
