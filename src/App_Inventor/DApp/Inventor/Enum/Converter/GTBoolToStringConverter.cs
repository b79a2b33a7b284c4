/*
 * Binds a bool to the translated Global_Yes or Global_No text. Null or any non-bool value reads as
 * No, and converting back always returns false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Shared.i18n;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTBoolToStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is bool boolVal && boolVal ? GTLangUtil.GetTranslation("Global_Yes") : GTLangUtil.GetTranslation("Global_No");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return false;
        }
    }
}
