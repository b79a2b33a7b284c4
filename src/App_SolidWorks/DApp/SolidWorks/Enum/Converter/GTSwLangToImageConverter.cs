/*
 * WPF one-way converter that turns a SolidWorks language enum value into a flag image for binding.
 * Flags come from the embedded bitmap resources. Each flag is re-encoded as PNG into a memory
 * stream and loaded as a WPF BitmapImage. None, unmapped languages and any conversion error all
 * give DependencyProperty.UnsetValue, which makes the binding use its fallback value.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using App_SolidWorks.DApp.SolidWorks.Enums;
using GARDENOR.Properties;

namespace App_SolidWorks.DApp.SolidWorks.Enum.Converter;

public class GTSwLangToImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Null or a non-language value is treated as None, so no image is produced.
        var enumValue = value as GTSolidWorksLang? ?? GTSolidWorksLang.None;

        if (enumValue != GTSolidWorksLang.None)
        {
            return GetFlag(enumValue);
        }

        return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return string.Empty;
    }

    private static object GetFlag(GTSolidWorksLang v)
    {
        try
        {
            // Languages without a case here map to null and end up as UnsetValue.
            var img = v switch
            {

                GTSolidWorksLang.English => Resources.us,
                GTSolidWorksLang.ChineseSimple => Resources.ch,
                GTSolidWorksLang.Korean => Resources.ko,
                GTSolidWorksLang.French => Resources.fr,
                GTSolidWorksLang.German => Resources.de,
                GTSolidWorksLang.Italian => Resources.it,
                GTSolidWorksLang.System => Resources.sys,
                GTSolidWorksLang.Spanish => Resources.es,
                GTSolidWorksLang.Japanese => Resources.jp,
                GTSolidWorksLang.Russian => Resources.ru,
                GTSolidWorksLang.Portuguese => Resources.br,
                GTSolidWorksLang.Czech => Resources.cz,
                GTSolidWorksLang.Polish => Resources.pl,
                GTSolidWorksLang.Turkish => Resources.tr,
                _ => null
            };
            BitmapImage? bitmapImg = null;

            if (img != null)
            {
                bitmapImg = ToBitmapImage(img);
            }

            return bitmapImg ?? DependencyProperty.UnsetValue;
        }
        catch
        {
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Bridges System.Drawing images to WPF by saving them as PNG and decoding that stream.
    /// </summary>
    private static BitmapImage? ToBitmapImage(Image bitmap)
    {
        if (bitmap == null)
        {
            return null;
        }

        using var memory = new MemoryStream();
        var image = new BitmapImage();

        bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
        // The stream must be rewound after Save, or the decoder would start reading at the end.
        memory.Position = 0;
        image.BeginInit();
        image.StreamSource = memory;
        // OnLoad decodes the whole image during EndInit, so the stream can be disposed by the
        // using when the method returns.
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.EndInit();
        return image;
    }
}
