/*
 * WPF converter that returns the error brush when a GTSatServer's last sync is overdue. In every
 * other case it returns UnsetValue, so the binding falls back to its default.
 */
using GARDENOR.Shared.ViewModel.Controls;
using Shared.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GARDENOR.Configurator.Converter;

public class GTSatSyncTimeColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not GTSatServer gardenor) return Application.Current.FindResource("GT.Brushes.ErrorColor");
        // With a zero interval or no recorded sync time there is nothing to measure against, so no
        // check is made.
        if (gardenor.SatInfo.SyncInterval == 0 || gardenor.SatInfo.LastSyncTime.IsEmpty()) return DependencyProperty.UnsetValue;

        try
        {
            // The time is parsed with the current culture. An unparsable string lands in the catch
            // and yields UnsetValue.
            var parsed = DateTime.Parse(gardenor.SatInfo.LastSyncTime);
            var now = DateTime.UtcNow;
            var diff = now.Subtract(parsed);
            // The allowed age is the interval plus 5 minutes, measured against UtcNow. For
            // example, interval 10 with a last sync 16 minutes ago gives 16 > 15, so the error
            // brush is returned.
            return diff.TotalMinutes > gardenor.SatInfo.SyncInterval + 5 ? Application.Current.FindResource("GT.Brushes.ErrorColor") : DependencyProperty.UnsetValue;
        }
        catch
        {
            return DependencyProperty.UnsetValue;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
