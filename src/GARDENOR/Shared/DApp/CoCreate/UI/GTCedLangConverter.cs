/*
 * WPF value converter that translates bound strings starting with "Ced_Lang_" through GTLangUtil
 * and passes other strings through unchanged; a non-string value becomes an empty string.
 */
using System;
using Shared.i18n;
using System.Windows.Data;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public class GTCedLangConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    var val = value as string ?? string.Empty;
    if (!val.StartsWith("Ced_Lang_")) return val;
    return GTLangUtil.GetTranslation(val);
  }

  public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    // A non-string value comes back as an empty string.
    return value as string ?? string.Empty;
  }
}
