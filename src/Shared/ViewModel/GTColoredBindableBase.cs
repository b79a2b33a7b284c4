/*
 * Derives six brushes from one color string: background and foreground for the normal, hover and
 * selected states, for view models to bind to. SetCustomBackground parses the string, darkens it
 * by two amounts for hover and selected, and picks a foreground for each background through
 * GTColorUtil. Any failure along the way switches every brush to a fallback set, and all six
 * brushes are frozen at the end.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Shared.Extensions;
using GARDENOR.Shared.UI;
using DrawingColor = System.Drawing.Color;

using PostSharp.Patterns.Model;

namespace Shared.ViewModel;

/// <summary>
/// PostSharp raises property-changed notifications when these brush properties are assigned.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public abstract class GTColoredBindableBase : GTBindableBaseNoValidation
{
    #region Colors

    public SolidColorBrush BackgroundColor { get; set; }

    public SolidColorBrush BackgroundHover { get; set; }

    public SolidColorBrush BackgroundSelected { get; set; }

    public SolidColorBrush ForegroundColor { get; set; }

    public SolidColorBrush ForegroundHover { get; set; }

    public SolidColorBrush ForegroundSelected { get; set; }

    #endregion

    #region Functions

    /// <summary>
    /// Subclasses pass a string that BrushConverter accepts, such as "#FF336699" or a named color.
    /// </summary>
    protected void SetCustomBackground(string color)
    {
        // Any exception in this block lands in the catch, including an unparseable string or a
        // null conversion result.
        try
        {
            BackgroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom(color);
            // Copies the WPF color into a System.Drawing color so that the Lerp extension can be
            // applied to it.
            var img = DrawingColor.FromArgb(
                BackgroundColor?.Color.A ?? throw new ArgumentNullException("BackgroundColor can not be null"),
                BackgroundColor.Color.R, BackgroundColor.Color.G, BackgroundColor.Color.B);
            // Hover uses the smaller factor toward black (0.2) and selected the larger one (0.4).
            var overSel = img.Lerp(DrawingColor.Black, 0.2f);
            var infSel = img.Lerp(DrawingColor.Black, 0.4f);

            BackgroundSelected = new SolidColorBrush(Color.FromArgb(infSel.A, infSel.R, infSel.G, infSel.B));
            BackgroundHover = new SolidColorBrush(Color.FromArgb(overSel.A, overSel.R, overSel.G, overSel.B));

            ForegroundColor = GTColorUtil.CalcOptimalForegroundColor(color);

            ForegroundSelected = GTColorUtil.CalcOptimalForegroundColor(BackgroundSelected);
            ForegroundHover = GTColorUtil.CalcOptimalForegroundColor(BackgroundHover);
        }
        catch
        {
            // The fallback background comes from an application resource, and the other five
            // brushes become transparent.
            BackgroundColor = (SolidColorBrush)Application.Current.TryFindResource("GT.Brushes.ProjectSelected");
            BackgroundSelected =
                new SolidColorBrush(Color.FromArgb(DrawingColor.Transparent.A, DrawingColor.Transparent.R, DrawingColor.Transparent.G,
                    DrawingColor.Transparent.B));
            BackgroundHover =
                new SolidColorBrush(Color.FromArgb(DrawingColor.Transparent.A, DrawingColor.Transparent.R, DrawingColor.Transparent.G,
                    DrawingColor.Transparent.B));

            ForegroundColor =
                new SolidColorBrush(Color.FromArgb(DrawingColor.Transparent.A, DrawingColor.Transparent.R, DrawingColor.Transparent.G,
                    DrawingColor.Transparent.B));
            ForegroundSelected =
                new SolidColorBrush(Color.FromArgb(DrawingColor.Transparent.A, DrawingColor.Transparent.R, DrawingColor.Transparent.G,
                    DrawingColor.Transparent.B));
            ForegroundHover =
                new SolidColorBrush(Color.FromArgb(DrawingColor.Transparent.A, DrawingColor.Transparent.R, DrawingColor.Transparent.G,
                    DrawingColor.Transparent.B));
        }

        // Freezing makes the brushes read-only, which lets them be shared across threads and skips
        // change tracking.
        BackgroundColor.Freeze();
        BackgroundSelected.Freeze();
        BackgroundHover.Freeze();
        ForegroundColor.Freeze();
        ForegroundSelected.Freeze();
        ForegroundHover.Freeze();
    }

    #endregion
}
