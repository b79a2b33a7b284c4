/*
 * Shows a flag image for a GTCreoLangId. The enum member selects a bitmap from the project
 * resources, and that bitmap is re-encoded as PNG into a WPF BitmapImage. Whenever there is no
 * image, DependencyProperty.UnsetValue is returned so the binding falls back to its FallbackValue
 * or default. A new BitmapImage is built on every conversion.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Api.Enums.SUT;
using GARDENOR.Properties;
using Shared.Enums;

namespace GARDENOR.Shared.Enums.Converter;

internal class GTCreoLangToImageConverter : IValueConverter
{
    object? IValueConverter.Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Anything that is not a boxed GTCreoLangId, including null, becomes 0 and yields
        // UnsetValue.
        var lang = (value as GTCreoLangId?).GetValueOrDefault();

        if (lang != 0)
        {
            return GetFlag(lang);
        }

        return DependencyProperty.UnsetValue;
    }

    //ie. native to your value
    object? IValueConverter.ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Writes back an empty string regardless of input.
        return string.Empty;
    }

    /// <summary>
    /// Members without a case, and any exception while loading or converting the resource, yield
    /// UnsetValue instead of throwing into the binding engine.
    /// </summary>
    private static object GetFlag(GTCreoLangId v)
    {
        try
        {
            var bitmap = v switch
            {
                GTCreoLangId.English => Resources.us,
                GTCreoLangId.Chinesise => Resources.tw,
                GTCreoLangId.ChinesiseSimple => Resources.ch,
                GTCreoLangId.Corean => Resources.ko,
                GTCreoLangId.France => Resources.fr,
                GTCreoLangId.German => Resources.de,
                GTCreoLangId.Italian => Resources.it,
                GTCreoLangId.System => Resources.sys,
                GTCreoLangId.Spanish => Resources.es,
                GTCreoLangId.Japanise => Resources.jp,
                GTCreoLangId.Russian => Resources.ru,
                GTCreoLangId.Portuguese => Resources.br,
                _ => null
            };

            BitmapImage? image = null;

            if (bitmap != null)
            {
                image = ToBitmapImage(bitmap);
            }

            return image ?? DependencyProperty.UnsetValue;
        }
        catch
        {
            return DependencyProperty.UnsetValue;
        }
    }

    private static BitmapImage? ToBitmapImage(Image bitmap)
    {
        if (bitmap == null)
        {
            return null;
        }

        // The using disposes the stream when the method returns, after the image has been
        // initialised.
        using var memoryStream = new MemoryStream();
        var bitmapImage = new BitmapImage();
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        // Save leaves the stream position at the end, so it is rewound before the stream is handed
        // to the decoder.
        memoryStream.Position = 0;

        bitmapImage.BeginInit();
        bitmapImage.StreamSource = memoryStream;
        // OnLoad decodes the whole stream during EndInit. The image therefore stays usable after
        // the memory stream is disposed.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.EndInit();

        return bitmapImage;
    }
}
