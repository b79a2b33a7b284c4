/*
 * WPF value converter that turns a language string such as "Ced_Lang_French" into a flag image
 * from the project resources. Convert hands non-empty strings to GetFlag, which normalises the
 * name, picks a resource image and re-encodes it through ToBitmapImage. An unknown name, empty
 * input or any exception yields DependencyProperty.UnsetValue, so the binding target keeps its
 * fallback or default value.
 */
using Shared.Extensions;
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public class GTCedLangToImageConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    var val = value as string ?? string.Empty;
    return !val.IsEmpty() ? GetFlag(val) : DependencyProperty.UnsetValue;
  }

  public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    return string.Empty;
  }


  private static object GetFlag(string lang)
  {
    try
    {
      // Replace strips every occurrence of the prefix, so "Ced_Lang_French" becomes "french"; a
      // bare "German" without the prefix still maps to the German flag.
      var languageLower = lang.Replace("Ced_Lang_", "")
                              .ToLower();
      var image = languageLower switch
                  {
                    "english"  => Properties.Resources.us,
                    "french"   => Properties.Resources.fr,
                    "german"   => Properties.Resources.de,
                    "italian"  => Properties.Resources.it,
                    "system"   => Properties.Resources.sys,
                    "spanish"  => Properties.Resources.es,
                    "japanese" => Properties.Resources.jp,
                    ""         => null,
                    _          => null
                  };

      var bitmapImage = image != null ? ToBitmapImage(image) : null;
      return bitmapImage ?? DependencyProperty.UnsetValue;
    }
    catch
    {
      return DependencyProperty.UnsetValue;
    }
  }

  private static BitmapImage ToBitmapImage(Image bitmap)
  {
    if (bitmap == null) return null;

    using var memory = new MemoryStream();
    var bitmapImage = new BitmapImage();
    bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
    // Rewind after Save so the decoder reads the PNG from its first byte.
    memory.Position = 0;
    bitmapImage.BeginInit();
    bitmapImage.StreamSource = memory;
    // OnLoad makes EndInit read the whole stream, so the image stays usable after the using block
    // disposes the MemoryStream.
    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
    bitmapImage.EndInit();

    return bitmapImage;
  }
}
