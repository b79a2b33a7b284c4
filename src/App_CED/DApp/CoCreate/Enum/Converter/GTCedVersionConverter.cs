/*
 * A WPF converter that shows a GTCedVersion's display name. A null or non-GTCedVersion value shows
 * DM204's name, and back-conversion always gives an empty string.
 */
using Shared.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace App_CED.DApp.CoCreate.Enum.Converter
{
    internal class GTCedVersionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as GTCedVersion?).GetValueOrDefault(GTCedVersion.DM204).GetDisplayNameAttribute();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
