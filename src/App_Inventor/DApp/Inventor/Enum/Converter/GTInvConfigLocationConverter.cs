/*
 * Displays a GTInvConfigFileLocation by its display name attribute and maps an enum value back to
 * a number.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enums;
using Shared.Enums;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTInvConfigLocationConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Null or non-enum input falls back to the enum's default value before the lookup.
            return GTEnumHelperUtil.GetDisplayNameAttribute(value as GTInvConfigFileLocation? ?? default);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            if(value is not GTInvConfigFileLocation location) return 0;

            // ConvertBack returns a plain int, not the enum: Appdata gives 1, Custom gives 2, and
            // anything else, including Inherit or a non-enum value, gives 0.
            return location switch {
                GTInvConfigFileLocation.Appdata => 1,
                GTInvConfigFileLocation.Custom => 2,
                _ => 0
            };
        }
    }
}
