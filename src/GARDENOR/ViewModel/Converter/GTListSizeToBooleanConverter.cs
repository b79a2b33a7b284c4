using GARDENOR.Context;
using GARDENOR.ValidationContext;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GARDENOR.ViewModel.Converter;

/// <summary>
/// Converts a int size into a boolean
/// If it has more than the amount from the parameter it will return true
/// </summary>
internal class GTListSizeToBooleanConverter : IValueConverter
{
    private GTAppContext AppContext => GTContextProvider.AppContext;
    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
    private GTStarterContext StarterContext => _starterContextLazy.Value;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Admin read-only mode always yields false, so bound delete buttons stay hidden whatever
        // the list size.
        if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.AdminReadOnly))
        {
            return false;
        }

        // A null parameter means threshold 0, so any positive count returns true; a non-numeric
        // parameter makes int.Parse throw.
        var listLength = parameter == null ? 0 : int.Parse(parameter.ToString());
        // Strictly greater: with parameter "1", a count of 1 gives false and 2 gives true.
        return value is int ? (int)value > listLength : false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
