/*
 * WPF converter that maps a GTAccessGroupType to an icon resource path. Role and Project each get
 * their own icon. Any other enum value, and any value that is not the enum at all, gets the unit
 * icon.
 */
using Shared.DB.Enums;
using System.Globalization;
using System.Windows.Data;

namespace GARDENOR.Configurator.Converter;

public class GTAccessGroupTypeToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        GTAccessGroupType state;
        if (value is GTAccessGroupType groupType)
        {
            state = groupType;
        }
        else
        {
            // A non-enum input, such as null, gets the same unit icon as the default case.
            return "GARDENOR;component/Icons/gardenor_unit_stroke.svg";
        }

        switch (state)
        {
            case GTAccessGroupType.Role:
                return "GARDENOR;component/Icons/Role.svg";
            case GTAccessGroupType.Project:
                return "GARDENOR;component/Icons/gardenor_project_stroke.svg";
            default:
                return "GARDENOR;component/Icons/gardenor_unit_stroke.svg";
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The converter is one-way, so any binding that writes back will throw.
        throw new NotImplementedException();
    }
}
