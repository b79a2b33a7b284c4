/*
 * Displays a GTInventorLang by its display name attribute and shows an empty string for None. Null
 * or non-enum input is treated as the enum's default value; converting back always returns an
 * empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enums;
using Shared.Enums;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTInventorLangConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            GTInventorLang location = value as GTInventorLang? ?? default;

            return location == GTInventorLang.None ? string.Empty : GTEnumHelperUtil.GetDisplayNameAttribute(location);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return string.Empty;
        }
    }
}
