/*
 * A hamburger menu icon item that also exposes a UI object, a list of strings and language keys
 * for its label and tooltip. IsNavigation is true once a NavigationDestination is set.
 */
using System;
using System.Collections.Generic;
using MahApps.Metro.Controls;
using Shared.ViewModel.MenuItem;

namespace Shared.ViewModel;

public class GTMenuIconItem : HamburgerMenuIconItem, IGTMenuHasUi, IGTMenuItem
{
    public bool IsNavigation => NavigationDestination != null;
    public string LabelLangKey { get; set; }
    public List<string> ListToShow { get; set; }
    public Uri NavigationDestination { get; set; }
    public string ToolTipLangKey { get; set; }
    public object Ui { get; set; }
}
