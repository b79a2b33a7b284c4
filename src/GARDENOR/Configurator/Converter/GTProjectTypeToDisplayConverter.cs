/*
 * A one-way WPF converter that shows a GTProjectType by its display-name attribute and falls back
 * to the enum name. Any other value passes through unchanged, and converting back throws.
 */
using System.Globalization;
using System.Windows.Data;
using GARDENOR.Shared.DApp.Generic;
using Shared.Enums;

namespace GARDENOR.Configurator.Converter;

public class GTProjectTypeToDisplayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is GTProjectType type ? type.GetDisplayNameAttribute() ?? type.ToString() : value;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
