/*
 * Shows a bound element only when the GTInvConfigFileLocation value is Custom and collapses it for
 * every other value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enums;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTConfigLocationToVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A null or non-enum value becomes the enum's default through GetValueOrDefault, so it
            // collapses unless that default is Custom.
            return (value as GTInvConfigFileLocation?).GetValueOrDefault() == GTInvConfigFileLocation.Custom ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Converting back ignores the visibility and always returns Inherit.
            return GTInvConfigFileLocation.Inherit;
        }
    }
}
