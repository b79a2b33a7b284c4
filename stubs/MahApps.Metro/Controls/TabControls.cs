// Stand-in for MahApps.Metro MetroAnimatedSingleRowTabControl and MetroTabItem: the plain WPF tab control and tab
// item (no animation).
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public class MetroAnimatedSingleRowTabControl : TabControl
{
}

public class MetroTabItem : TabItem
{
}
