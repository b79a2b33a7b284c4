/*
 * A glyph-based hamburger menu item with a UI object, a string list and language keys for its
 * label and tooltip. IsNavigation follows whether NavigationDestination is set.
 */
using System;
using System.Collections.Generic;
using MahApps.Metro.Controls;
using Shared.ViewModel.MenuItem;

namespace Shared.ViewModel;

public class GTMenuImageItem : HamburgerMenuGlyphItem, IGTMenuHasUi, IGTMenuItem
{
    public bool IsNavigation => NavigationDestination != null;
    public string LabelLangKey { get; set; }
    public List<string> ListToShow { get; set; }
    public Uri NavigationDestination { get; set; }
    public string ToolTipLangKey { get; set; }
    public object Ui { get; set; }
}
