/*
 * WPF value converters between installer and Creo option enums and their display text. Each
 * Convert shows the enum's display name from GTEnumHelperUtil and uses a default member when the
 * bound value is null or not that enum. Each ConvertBack expects the enum, not the text, and maps
 * it to a fixed code: ints for extract mapkeys, install method and config location, and the
 * strings "0" to "3" for install type. For input that is not the enum, two converters return 0 and
 * the install type and install method converters return their Inherit member.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Api.Enums.SUT;
using CreoApp.Install.Enum;
using Shared.Enums;
namespace GARDENOR.Shared.Enums.Converter
{
	internal class GTCreoExtractMapkeysProConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null, or a value of another type, is shown as Inherit.
			GTExtractMapkeysPro mapkeysPro = (value as GTExtractMapkeysPro?) ?? GTExtractMapkeysPro.Inherit;
			return GTEnumHelperUtil.GetDisplayNameAttribute(mapkeysPro);
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unlisted members and input that is not this enum fall through to 0.
			if (value is GTExtractMapkeysPro)
			{
				GTExtractMapkeysPro mapkeysPro = (GTExtractMapkeysPro)value;
				switch (mapkeysPro)
				{
				case GTExtractMapkeysPro.Yes:
					return 1;
				case GTExtractMapkeysPro.YesAll:
					return 2;
				case GTExtractMapkeysPro.Inherit:
					return 3;
				}
			}
			return 0;
		}
	}
	[ValueConversion(typeof(GTCreoInstallType), typeof(string))]
	internal class GTCreoInstallTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// default(GTCreoInstallType) is the member with value zero.
			GTCreoInstallType installType = (value as GTCreoInstallType?) ?? default(GTCreoInstallType);
			return GTEnumHelperUtil.GetDisplayNameAttribute(installType);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is GTCreoInstallType))
			{
				return GTCreoInstallType.Inherit;
			}
			GTCreoInstallType installType = (GTCreoInstallType)value;
			switch (installType)
			{
			case GTCreoInstallType.Inherit:
				return "0";
			case GTCreoInstallType.Upgrade:
				return "1";
			case GTCreoInstallType.Parallel:
				return "2";
			case GTCreoInstallType.Deinstall:
				return "3";
			default:
				return "0";
			}
		}
	}
	[ValueConversion(typeof(GTCreoInstallMethod), typeof(string))]
	internal class GTCreoInstallMethodConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			GTCreoInstallMethod installMethod = (value as GTCreoInstallMethod?) ?? default(GTCreoInstallMethod);
			// The zero-valued member, and so also null input, is shown as an empty string instead
			// of a display name.
			if (installMethod != default(GTCreoInstallMethod))
			{
				return GTEnumHelperUtil.GetDisplayNameAttribute(installMethod);
			}
			return "";
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is GTCreoInstallMethod))
			{
				return GTCreoInstallMethod.Inherit;
			}
			GTCreoInstallMethod installMethod = (GTCreoInstallMethod)value;
			switch (installMethod)
			{
			case GTCreoInstallMethod.Inherit:
				return 0;
			case GTCreoInstallMethod.Manual:
				return 1;
			case GTCreoInstallMethod.Automatic:
				return 2;
			default:
				return 0;
			}
		}
	}
	/// <summary>
	/// Txt, HomeFolder and Start convert back to 1, 2 and 3; anything else converts back to 0.
	/// </summary>
	internal class GTGtCreoConfigLocationConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			GTConfigFileLocation location = (value as GTConfigFileLocation?) ?? default(GTConfigFileLocation);
			return GTEnumHelperUtil.GetDisplayNameAttribute(location);
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is GTConfigFileLocation)
			{
				GTConfigFileLocation location = (GTConfigFileLocation)value;
				switch (location)
				{
				case GTConfigFileLocation.Txt:
					return 1;
				case GTConfigFileLocation.HomeFolder:
					return 2;
				case GTConfigFileLocation.Start:
					return 3;
				}
			}
			return 0;
		}
	}
}
