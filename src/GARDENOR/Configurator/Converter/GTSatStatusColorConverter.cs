/*
 * WPF converter that picks a colour for a GTSatServer's status. It returns the error resource for
 * non-server values, transparent for inactive servers, error when the status is "Stopped" or null,
 * and success otherwise.
 */
using GARDENOR.Shared.ViewModel.Controls;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GARDENOR.Configurator.Converter;

public class GTSatStatusColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not GTSatServer gardenor) return Application.Current.FindResource("GT.Colors.Error");
        // The inactive check comes before the status, so an inactive server shows no colour
        // whatever its status.
        if (!gardenor.IsActive) return Colors.Transparent;

        // Any other status string, including an empty one, counts as success.
        return gardenor.SatInfo.Status switch
        {
            "Stopped" or null => Application.Current.FindResource("GT.Colors.Error"),
            _ => Application.Current.FindResource("GT.Colors.Success")
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
