/*
 * A standard menu item that also carries an optional badge colour and badge text.
 */
using System.Windows.Media;

namespace Shared.ViewModel;

public class GTBadgedStandardMenuItem : GTStandardMenuItem
{
    public SolidColorBrush? BadgeColor { get; set; }
    public string? BadgeValue { get; set; }
}
