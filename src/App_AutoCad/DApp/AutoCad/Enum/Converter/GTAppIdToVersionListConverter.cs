/*
 * Turns a bound GTAutoCadAppId into the GTAutoCadVersion values offered for it, filtering the full
 * enum by deprecation and numeric range; any other input, null included, yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using App_AutoCad.DApp.AutoCad.Enums;

using GARDENOR.Shared.Enums;
using Shared.Enums;

namespace App_AutoCad.DApp.AutoCad.Enum.Converter
{
    public class GTAppIdToVersionListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not GTAutoCadAppId appId)
                return new List<GTAutoCadVersion>();

            var acadVersions = System.Enum.GetValues(typeof(GTAutoCadVersion)).Cast<GTAutoCadVersion>();

            // For every app except AutoCadLt, only non-deprecated versions whose numeric value is
            // below 100 are kept, so a member valued 99 passes and one valued 100 does not.
            return appId != GTAutoCadAppId.AutoCadLt
                ? acadVersions.Where(x => !x.IsDeprecated() && (int)x < 100)
                : acadVersions.Where(x => !x.IsDeprecated() && x == 0 || (int)x > 100);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GTAutoCadAppId.AutoCad;
        }
    }
}
