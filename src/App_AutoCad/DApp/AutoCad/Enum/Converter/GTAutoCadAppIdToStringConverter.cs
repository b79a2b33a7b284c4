/*
 * Shows a GTAutoCadAppId as the text of its string attribute; null or a value of another type
 * becomes the enum's default value before the lookup.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using App_AutoCad.DApp.AutoCad.Enums;

using GARDENOR.Shared.Enums;
using Shared.Enums;

namespace App_AutoCad.DApp.AutoCad.Enum.Converter
{
    public class GTAutoCadAppIdToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var av = value as GTAutoCadAppId?;
            return av.GetValueOrDefault().GetStringAttribute();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GTAutoCadAppId.AutoCad;
        }
    }
}
