/*
 * A bindable user-right group that holds a display name and colour brush, plus AutoMapper type
 * converters between the three-state GTYesNo enum and nullable shorts or "0"/"1" strings. A null
 * short or an input that IsEmpty reports as empty becomes Inherit, 1 or "1" becomes Yes, and any
 * other value becomes No. In the reverse direction Yes and No become 1/"1" and 0/"0", and anything
 * else becomes null or an empty string.
 */
using AutoMapper;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.ViewModel;
using System.Windows.Media;

namespace GARDENOR.Shared.DB.DTO
{
    public class GTUserRightGroupDto : GTBindableBase
    {
        private string _ErrorText;
        private SolidColorBrush _ColorBrush;
        private string _GroupName;

        public override string Error
        {
            get
            {
                return _ErrorText;
            }
        }

        public SolidColorBrush GroupColor
        {
            get
            {
                return _ColorBrush;
            }

            set
            {
                _ColorBrush = value;
            }
        }

        public string GroupName
        {
            get
            {
                return _GroupName;
            }

            set
            {
                _GroupName = value;
            }
        }

        /// <summary>
        /// Every column name gets an empty string here, so this indexer never reports a per-column
        /// validation message.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Left empty, so a property change runs no extra logic for this type.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
        }
    }

    namespace Config
    {
        public class GTShortToYesNoEnumConverter : ITypeConverter<short?, GTYesNo>
        {
            public GTYesNo Convert(short? source, GTYesNo destination, ResolutionContext context)
            {
                if (!source.HasValue)
                {
                    return GTYesNo.Inherit;
                }

                // Any non-null value other than 1, such as 0 or 2, maps to No, not only 0.
                return source == 1 ? GTYesNo.Yes : GTYesNo.No;
            }
        }

        internal class GTStringToBoolEnumConverter : ITypeConverter<string, bool>
        {
            public bool Convert(string source, bool destination, ResolutionContext context)
            {
                // Empty input gives false instead of failing; any other text except exactly "1",
                // such as "true" or " 1", is also false.
                if (source.IsEmpty())
                    return false;

                return source == "1";
            }
        }

        public class GTStringToYesNoEnumConverter : ITypeConverter<string, GTYesNo>
        {
            public GTYesNo Convert(string source, GTYesNo destination, ResolutionContext context)
            {
                if (source.IsEmpty())
                    return GTYesNo.Inherit;

                return source == "1" ? GTYesNo.Yes : GTYesNo.No;
            }
        }

        internal class GTYesNoEnumToShortConverter : ITypeConverter<GTYesNo, short?>
        {
            public short? Convert(GTYesNo source, short? destination, ResolutionContext context)
            {
                switch (source)
                {
                    case GTYesNo.Yes:
                        return 1;

                    case GTYesNo.No:
                        return 0;

                    // Inherit and any unnamed enum value become null, which the short-to-enum
                    // converter reads back as Inherit.
                    default:
                        return null;
                }
            }
        }

        internal class GTYesNoEnumToStringConverter : ITypeConverter<GTYesNo, string>
        {
            public string Convert(GTYesNo source, string destination, ResolutionContext context)
            {
                switch (source)
                {
                    case GTYesNo.No:
                        return "0";

                    case GTYesNo.Yes:
                        return "1";
                }

                // Reached for Inherit or any value outside Yes and No.
                return string.Empty;
            }
        }
    }
}
