/*
 * A hamburger menu icon item like GTMenuIconItem but without a Ui object. IsNavigation is true
 * when NavigationDestination is set.
 */
using System;
using System.Collections.Generic;
using MahApps.Metro.Controls;
using Shared.ViewModel.MenuItem;

namespace Shared.ViewModel;

public class GTMenuIconItemDropDown : HamburgerMenuIconItem, IGTMenuItem
{
    public bool IsNavigation => NavigationDestination != null;
    public string LabelLangKey { get; set; }
    public List<string> ListToShow { get; set; }
    public Uri NavigationDestination { get; set; }
    public string ToolTipLangKey { get; set; }
}
