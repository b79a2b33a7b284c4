/*
 * WPF value converter that turns a GTAccessGroupType into display text. Unit becomes the plural
 * "Units" and every other member shows its enum name; converting back always yields an empty
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enums;
using Shared.DB.Enums;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTAccessTypeToStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Null or any non-enum value gives an empty string instead of throwing.
            if(value is not GTAccessGroupType type) return string.Empty;
            return type == GTAccessGroupType.Unit ? "Units" : type.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return string.Empty;
        }
    }
}
