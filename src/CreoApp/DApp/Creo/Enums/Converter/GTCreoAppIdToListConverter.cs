/*
 * Turns an enum value into the list of all values of its enum type, for binding as a selection
 * list. A parameter of "Creo7" returns every value unfiltered. Any other parameter keeps only the
 * values whose valid-releases attribute contains it. If that filtering throws, the full set is
 * returned instead. Input that is not an enum gives null, and converting back is not supported.
 */
using System.Globalization;
using System.Windows.Data;
using Shared.Enums;
using Api.Enums.SUT;

namespace CreoApp.DApp.Creo.Enums.Converter;

public class GTCreoAppIdToListConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not Enum)
        {
            return null;
        }

        Type type = value.GetType();
        var filters = parameter?.ToString() ?? string.Empty;
        Array enumValues = Enum.GetValues(type);

        if (filters == "Creo7")
        {
            return enumValues;
        }

        try
        {
            // A value type other than GTCreoAppId fails the cast, and a null attribute fails
            // Contains; both land in the catch below.
            return (from GTCreoAppId v in enumValues
                where GTEnumHelperUtil.GetValidReleasesAttribute(v)!.Contains(filters)
                select v).ToList();
        }
        catch
        {
            return enumValues;
        }
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
