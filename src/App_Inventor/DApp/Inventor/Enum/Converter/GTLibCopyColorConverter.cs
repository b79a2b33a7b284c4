/*
 * Picks a MahApps theme brush for a bound value, for example to mark rows that carry a number.
 */
using Application = System.Windows.Application;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MahApps.Metro.Controls;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTLibCopyColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A boxed long gets the Gray8 brush, and anything else, including null or an int, gets
            // the theme background; FindResource throws if either key is missing from the
            // application resources.
            return value is not long ? Application.Current.FindResource("MahApps.Brushes.ThemeBackground") : Application.Current.FindResource("MahApps.Brushes.Gray8");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
