/*
 * Binds a GTYesNo to a boolean control. Forward, only Yes becomes true, and No, Inherit, null or
 * other types become false.
 */
using Shared.Enums.SUT;
using System;
using System.Globalization;
using System.Windows.Data;

namespace App_CED.DApp.CoCreate.Enum.Converter
{
    public class GTYesNoEnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is GTYesNo yesNo && yesNo == GTYesNo.Yes;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // true becomes Yes and false becomes No. A non-bool value, such as null from a
            // three-state checkbox, becomes Inherit.
            return value is bool ? (bool)value ? GTYesNo.Yes : GTYesNo.No : GTYesNo.Inherit;
        }
    }
}
