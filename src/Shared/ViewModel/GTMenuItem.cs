/*
 * A hamburger menu icon item with fixed visibilities: the backup icon is always shown and the
 * image is always collapsed. IsNavigation is true when a NavigationDestination is set.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;
using Shared.ViewModel.MenuItem;

namespace Shared.ViewModel;

public class GTMenuItem : HamburgerMenuIconItem, IGTMenuItem
{
    public bool IsNavigation => NavigationDestination != null;
    public string? LabelLangKey { get; set; }
    public Uri? NavigationDestination { get; set; }
    public string? ToolTipLangKey { get; set; }
    public Visibility VisibilityBackupIcon => Visibility.Visible;

    public Visibility VisibilityImage => Visibility.Collapsed;
}
