/*
 * A WPF converter that shows or collapses an element depending on a GTCedPdm value and the
 * binding's ConverterParameter.
 */
using Shared.Extensions;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App_CED.DApp.CoCreate.Enum.Converter
{

    public class GTCedPdmToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-GTCedPdm value is treated as the enum's zero value.
            var pdm = value is GTCedPdm valuePdm ? valuePdm : 0;
            // No and Both are visible whatever the parameter is.
            if (pdm is GTCedPdm.No or GTCedPdm.Both)
            {
                return Visibility.Visible;
            }
            if (!(parameter is string para))
            {
                return Visibility.Collapsed;
            }

            // Parameter "MM" shows the element only for MM, and "WGM" only for WGM. Example: value
            // WGM with parameter "MM" gives Collapsed. Any other parameter collapses.
            return para switch
            {
                "MM" => pdm == GTCedPdm.MM ? Visibility.Visible : Visibility.Collapsed,
                "WGM" => pdm == GTCedPdm.WGM ? Visibility.Visible : Visibility.Collapsed,
                _ => Visibility.Collapsed,
            };
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. Back-conversion always gives an empty string.
            return string.Empty;
        }
    }
}
