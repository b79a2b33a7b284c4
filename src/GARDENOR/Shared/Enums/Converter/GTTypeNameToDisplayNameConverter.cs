/*
 * Turns a type name into upper-case display text for binding. Null or empty input is returned
 * unchanged. A resolvable type with a directly declared GTDisplayNameAttribute shows that
 * attribute's value, and anything else shows the name itself in upper case. Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

using Shared.Enums.Attributes;
using Shared.Extensions;

namespace GARDENOR.Shared.Enums.Converter
{
    public class GTTypeNameToDisplayNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string typeName = value?.ToString();
            if (typeName.IsEmpty())
            {
                return value;
            }

            // Type.GetType returns null for names it cannot resolve, such as a name without
            // assembly qualification for a type outside the calling assembly and mscorlib; such
            // names fall back to upper case.
            var type = Type.GetType(typeName);
            if (type == null)
            {
                return typeName.ToUpper();
            }
            // Passing false means only an attribute declared on the type itself counts, not one
            // inherited from a base type.
            var displayName = type.GetCustomAttribute<GTDisplayNameAttribute>(false);
            if (displayName != null)
            {
                return displayName.Value.ToString()?.ToUpper();
            }

            return typeName.ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
