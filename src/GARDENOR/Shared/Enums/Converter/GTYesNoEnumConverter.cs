/*
 * Shows a GTYesNo by its display name, with non-enum input shown as Inherit, and converts it back
 * to a text code.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Shared.Enums;
using Shared.Enums.SUT;

namespace GARDENOR.Shared.Enums.Converter;

[ValueConversion(typeof(GTYesNo), typeof(string))]
internal class GTYesNoEnumConverter : IValueConverter
{
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var type = value as GTYesNo? ?? GTYesNo.Inherit;
        return GTEnumHelperUtil.GetDisplayNameAttribute(type);
    }

    //ie. native to your value
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        GTYesNo type;
        if (value is GTYesNo yesNo)
        {
            type = yesNo;
        }
        else
        {
            return string.Empty;
        }

        // Only Inherit ("0") and Yes ("1") have codes. Every other member falls through to the
        // empty string, as does a non-enum value.
        switch (type)
        {
            case GTYesNo.Inherit:
                return "0";
            case GTYesNo.Yes:
                return "1";
        }

        return string.Empty;
    }

    #endregion
}
