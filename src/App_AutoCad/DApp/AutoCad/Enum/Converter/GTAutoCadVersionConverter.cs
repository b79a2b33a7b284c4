/*
 * Shows a GTAutoCadVersion by its display-name attribute; null or a value of another type falls
 * back to Acad2023 instead of reaching the lookup as null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using App_AutoCad.DApp.AutoCad.Enums;

using GARDENOR.Shared.Enums;
using Shared.Enums;

namespace App_AutoCad.DApp.AutoCad.Enum.Converter
{
    internal class GTAutoCadVersionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var av = value as GTAutoCadVersion?;
            return (av ?? GTAutoCadVersion.Acad2023).GetDisplayNameAttribute();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
