// Stand-in for DotNetProjects.SVGImage: an image control for the icon file named in Source. No SVG renderer is at
// hand, so it draws a placeholder frame (in OverrideColor, else Foreground) and shows the file name as its tooltip.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SVGImage.SVG
{
    public class SVGImage : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(string),
            typeof(SVGImage), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnSourceChanged));

        public static readonly DependencyProperty OverrideColorProperty = DependencyProperty.Register(nameof(OverrideColor), typeof(Color?),
            typeof(SVGImage), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        static SVGImage()
        {
            ForegroundProperty.OverrideMetadata(typeof(SVGImage), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color? OverrideColor
        {
            get => (Color?)GetValue(OverrideColorProperty);
            set => SetValue(OverrideColorProperty, value);
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((SVGImage)d).ToolTip = e.NewValue is string s ? Path.GetFileNameWithoutExtension(s) : null;

        /// <summary>
        /// This stub takes the whole available size and uses 16 only for an infinite side, so
        /// (Infinity, 24) gives 16x24. The library sizes the control from the loaded SVG drawing
        /// instead.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) =>
            new(double.IsInfinity(constraint.Width) ? 16 : constraint.Width, double.IsInfinity(constraint.Height) ? 16 : constraint.Height);

        protected override void OnRender(DrawingContext dc)
        {
            if (string.IsNullOrEmpty(Source)) return;
            var brush = OverrideColor is { } c ? new SolidColorBrush(c) : Foreground;
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            dc.DrawDrawing(SvgPlaceholder.Create(brush, RenderSize));
        }
    }

    internal static class SvgPlaceholder
    {
        internal static Drawing Create(Brush brush, Size size)
        {
            double w = size.Width, h = size.Height, t = System.Math.Max(1, System.Math.Min(w, h) / 10);
            var frame = new RectangleGeometry(new Rect(t / 2, t / 2, System.Math.Max(0, w - t), System.Math.Max(0, h - t)), t, t);
            var mark = new EllipseGeometry(new Point(w / 2, h / 2), w / 5, h / 5);
            return new GeometryDrawing(null, new Pen(brush, t), new GeometryGroup { Children = { frame, mark } });
        }
    }
}
