/*
 * Displays a GTInventorVersion by its display name attribute. Null or non-enum input is shown as
 * Inv2023, and converting back always returns an empty string.
 */
using System;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enums;
using Shared.Enums;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    class GTInventorVersionConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return GTEnumHelperUtil.GetDisplayNameAttribute(value as GTInventorVersion? ?? GTInventorVersion.Inv2023);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return string.Empty;
        }
    }
}
