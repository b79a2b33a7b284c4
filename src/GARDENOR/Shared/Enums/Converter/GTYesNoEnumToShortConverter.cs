/*
 * Converts between a nullable short and GTYesNo by reusing the numeric value. Null maps to the
 * member numbered 2.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Shared.Enums.SUT;

namespace GARDENOR.Shared.Enums.Converter;

[ValueConversion(typeof(short?), typeof(GTYesNo))]
internal class GTYesNoEnumToShortConverter : IValueConverter
{
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        int res;
        if (value != null)
        {
            // The cast unboxes, so the value must be a boxed short. An int or a string throws
            // InvalidCastException.
            res = (short)value;
        }
        else
        {
            // Null becomes 2. Going back, that member returns (short)2, not null, so a null source
            // does not survive a round trip.
            res = 2;
        }

        var type = (GTYesNo)res;

        return type;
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
            return null;
        }

        // Returns the member's underlying number. For example, (short)1 gives (GTYesNo)1, which
        // comes back as (short)1.
        var v = (short)type;

        return v;
    }

    #endregion
}
