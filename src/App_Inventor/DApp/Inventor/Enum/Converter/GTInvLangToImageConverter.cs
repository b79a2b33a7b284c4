/*
 * Turns a GTInventorLang into a WPF flag image. Convert rejects None, GetFlag picks the matching
 * System.Drawing image from the project resources, and ToBitmapImage re-encodes that image as PNG
 * into a BitmapImage. Whenever no image can be produced, the converter returns
 * DependencyProperty.UnsetValue, so the binding uses its fallback or default value instead of
 * showing a broken image. Converting back always yields an empty string.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enums;
using Image = System.Drawing.Image;

namespace App_Inventor.DApp.Inventor.Enum.Converter {
    public class GTInvLangToImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Null or a non-enum value becomes the enum's default value.
            GTInventorLang location = value as GTInventorLang? ?? default;

            // None short-circuits to UnsetValue without touching the resources.
            return location != GTInventorLang.None ? GetFlag(location) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return string.Empty;
        }

        /// <summary>
        /// Returns a BitmapImage or UnsetValue; any exception from loading or encoding is swallowed
        /// and also yields UnsetValue.
        /// </summary>
        private static object GetFlag(GTInventorLang v) {
            try {
                System.Windows.Media.Imaging.BitmapImage image;
                Image flag;
                // Each language maps to one resource image, for example Portuguese to br and
                // ChineseTraditional to tw.
                switch(v) {
                    case GTInventorLang.English:
                        flag = GARDENOR.Properties.Resources.us;
                        break;
                    case GTInventorLang.ChineseSimple:
                        flag = GARDENOR.Properties.Resources.ch;
                        break;
                    case GTInventorLang.Korean:
                        flag = GARDENOR.Properties.Resources.ko;
                        break;
                    case GTInventorLang.French:
                        flag = GARDENOR.Properties.Resources.fr;
                        break;
                    case GTInventorLang.German:
                        flag = GARDENOR.Properties.Resources.de;
                        break;
                    case GTInventorLang.Italian:
                        flag = GARDENOR.Properties.Resources.it;
                        break;
                    case GTInventorLang.System:
                        flag = GARDENOR.Properties.Resources.sys;
                        break;
                    case GTInventorLang.Spanish:
                        flag = GARDENOR.Properties.Resources.es;
                        break;
                    case GTInventorLang.Japanese:
                        flag = GARDENOR.Properties.Resources.jp;
                        break;
                    case GTInventorLang.Russian:
                        flag = GARDENOR.Properties.Resources.ru;
                        break;
                    case GTInventorLang.Portuguese:
                        flag = GARDENOR.Properties.Resources.br;
                        break;
                    case GTInventorLang.Czech:
                        flag = GARDENOR.Properties.Resources.cz;
                        break;
                    case GTInventorLang.Polish:
                        flag = GARDENOR.Properties.Resources.pl;
                        break;
                    case GTInventorLang.ChineseTraditional:
                        flag = GARDENOR.Properties.Resources.tw;
                        break;
                    // None and any unlisted value leave flag null, which ends as UnsetValue below.
                    case GTInventorLang.None:
                    default:
                        flag = null;
                        break;
                }

                image = null;
                if(flag != null) {
                    image = ToBitmapImage(flag);
                }
                // A null image is also turned into UnsetValue, so callers never receive null.
                return image ?? DependencyProperty.UnsetValue;
            } catch {
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Copies a System.Drawing image into a WPF BitmapImage through an in-memory PNG; returns
        /// null for null input.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage ToBitmapImage(System.Drawing.Image bitmap) {
            if(bitmap == null) {
                return null;
            }

            using MemoryStream memory = new();
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new();
            bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            // Rewinds after Save; otherwise the decoder would start reading at the end of the
            // stream and find no data.
            memory.Position = 0;
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = memory;
            // OnLoad makes EndInit decode the whole stream immediately, which is required because
            // the using declaration disposes the MemoryStream when this method returns.
            bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            return bitmapImage;
        }
    }
}
