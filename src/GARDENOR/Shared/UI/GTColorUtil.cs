/*
 * Picks black or white text for a background, given either as a colour string or as a brush, by
 * comparing a weighted brightness against 186. It also formats a System.Drawing.Color as an
 * #AARRGGBB string. Every failure falls back to white text or opaque black.
 */
using System.Windows.Media;

namespace GARDENOR.Shared.UI;

public static class GTColorUtil
{
    public static SolidColorBrush CalcOptimalForegroundColor(string value)
    {
        try
        {
            BrushConverter converter = new();
            // An invalid colour string makes ConvertFrom throw, and the catch then returns white.
            var t = (SolidColorBrush?) converter.ConvertFrom(value);
            // Yellow (255,255,0) weighs 76.2+149.7+0=225.9, which is above 186, so the text is
            // black. Blue (0,0,255) weighs 29.1, so the text is white. Alpha is ignored.
            return t != null
                ? new SolidColorBrush(int.Parse(t.Color.R.ToString()) * 0.299 +
                                      int.Parse(t.Color.G.ToString()) * 0.587 +
                                      int.Parse(t.Color.B.ToString()) * 0.114 > 186
                    ? Colors.Black
                    : Colors.White)
                : new SolidColorBrush(Colors.White);
        }
        catch
        {
            return new SolidColorBrush(Colors.White);
        }
    }
    
    public static SolidColorBrush CalcOptimalForegroundColor(System.Windows.Media.SolidColorBrush? brush)
    {
        try
        {
            return brush != null
                ? new SolidColorBrush(int.Parse(brush.Color.R.ToString()) * 0.299 +
                                      int.Parse(brush.Color.G.ToString()) * 0.587 +
                                      int.Parse(brush.Color.B.ToString()) * 0.114 > 186
                    ? Colors.Black
                    : Colors.White)
                : new SolidColorBrush(Colors.White);
        }
        catch
        {
            return new SolidColorBrush(Colors.White);
        }
    }

    public static string ColorToHexConverter(System.Drawing.Color c)
    {
        try
        {
            // Each channel is two uppercase hex digits in alpha-red-green-blue order, so ARGB
            // (255,0,128,255) becomes "#FF0080FF".
            return "#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }
        catch
        {
            return "#FF000000";
        }
    }
}
