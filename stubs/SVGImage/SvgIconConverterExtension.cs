// Stand-in for DotNetProjects.SVGImage: turns an .svg address into an ImageSource; without an SVG renderer it
// returns the placeholder drawing the SVGImage control shows.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace SVGImage.SVG
{
    public class SvgIconConverterExtension
    {
        public SvgIconConverterExtension(Uri baseUri)
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var image = new DrawingImage(SvgPlaceholder.Create(Brushes.Black, new Size(16, 16)));
            image.Freeze();
            return image;
        }
    }
}
