/*
 * A base icon menu item holding nullable language keys for its label and tooltip. It counts as
 * navigation only when NavigationDestination is non-null.
 */
using System;
using MahApps.Metro.Controls;
using Shared.ViewModel.MenuItem;

namespace Shared.ViewModel;

public class GTStandardMenuItem : HamburgerMenuIconItem, IGTMenuItem
{
    public bool IsNavigation => NavigationDestination != null;
    public string? LabelLangKey { get; set; }
    public Uri? NavigationDestination { get; set; }
    public string? ToolTipLangKey { get; set; }
}
