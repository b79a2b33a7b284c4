/*
 * WPF converter that returns false for non-DTO values and for two built-in groups, and true for
 * every other access group.
 */
using GARDENOR.Shared.DB.DTO;
using System.Globalization;
using System.Windows.Data;

namespace GARDENOR.Configurator.Converter;

public class GTAccessGroupEnabledConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not GTTblAccessGroupDto contact) return false;
        switch (contact.IntId)
        {
            // Both the id and the name must match, so id 1 with any name other than "Everyone"
            // yields true.
            case 1 when contact.TxtGroupName == "Everyone":
            case 2 when contact.TxtGroupName == "Administrator":
                return false;
        }

        return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // ConvertBack ignores its input and always returns a new empty DTO.
        return new GTTblAccessGroupDto();
    }
}
