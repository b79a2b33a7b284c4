/*
 * A WPF value converter that shows a GTCedPdm as its display name and converts a GTCedPdm back to
 * a numeric code string.
 */
using Shared.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace App_CED.DApp.CoCreate.Enum.Converter
{
    public class GTCedPdmConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-GTCedPdm value falls back to the enum's default (zero) value, so its
            // display name is shown.
            return (value as GTCedPdm?).GetValueOrDefault().GetDisplayNameAttribute();
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Back-conversion expects the enum value itself, not the display text. Anything else
            // gives an empty string. Example: GTCedPdm.MM gives "2".
            if (!(value is GTCedPdm pdm))
            {
                return string.Empty;
            }

            return pdm switch
            {
                GTCedPdm.Both => "-1",
                GTCedPdm.No => "1",
                GTCedPdm.MM => "2",
                GTCedPdm.WGM => "3",
                _ => string.Empty,
            };
        }
    }
}
