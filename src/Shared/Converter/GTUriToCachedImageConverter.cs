/*
 * Turns a relative image path into an image source resolved against GTAbstractGlobals.BaseUri. SVG
 * paths go through SvgIconConverterExtension to produce a DrawingImage; other paths become a
 * BitmapImage that is fully loaded and frozen. Null, empty input and any failure give UnsetValue.
 * Values that are not strings are returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Shared.Extensions;
using SVGImage.SVG;

namespace Shared.Converter;

public class GTUriToCachedImageConverter : IValueConverter
{
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    )
    {
        try
        {
            switch (value)
            {
                case null:
                    {
                        return DependencyProperty.UnsetValue;
                    }
                case not string:
                    {
                        return value;
                    }
            }

            if (value.ToString().IsEmpty())
            {
                return DependencyProperty.UnsetValue;
            }

            Uri uri = new(GTAbstractGlobals.BaseUri, value.ToString());
            // The check is case-sensitive, so a path ending in ".SVG" takes the bitmap branch.
            if (value.ToString().EndsWith(".svg"))
            {
                SvgIconConverterExtension extension = new(uri);
                object result = extension.Convert(
                    uri.ToString(),
                    typeof(System.Windows.Media.DrawingImage),
                    parameter,
                    culture
                );
                return result;
            }

            BitmapImage bitmap = new();
            bitmap.BeginInit();
            bitmap.UriSource = uri;
            // OnLoad reads the whole image into memory during EndInit instead of on demand.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            // A frozen bitmap is read-only and can be used from threads other than the one that
            // created it.
            bitmap.Freeze();

            return bitmap;
        }
        catch
        {
            // Any exception, such as one from a malformed path or an unreadable file, leaves the
            // target unset instead of breaking the binding.
            return DependencyProperty.UnsetValue;
        }
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture
    ) => Binding.DoNothing;
}
