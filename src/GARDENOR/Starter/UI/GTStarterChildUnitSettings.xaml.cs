/*
 * Shows one level of a unit selection: the current unit's name, comment tooltip and image, plus a
 * context menu with one GTUnitMenuItem per unit in the GTChildUnitsViewModel. The view model given
 * to the constructor becomes the DataContext and sets the control's level. PersonalSettingsChanged
 * compares that level with the level of each message. Handlers registered in the constructor
 * update the display on settings, theme and hide messages until unload or disposal unregisters
 * them. Settings and hide updates are marshalled through GTDispatcherHelper; theme updates are
 * applied directly.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.UI;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared.Converter;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using SVGImage.SVG;
using System;
using System.Collections.Generic;
using GARDENOR.Starter.UI.Dialogs;

namespace GARDENOR.Starter.UI;

public partial class GTStarterChildUnitSettings : UserControl, IDisposable
{
	/// <summary>
	/// Level of this control, used in PersonalSettingsChanged: a message from a lower level re-runs
	/// CheckVisibility instead of changing the displayed unit.
	/// </summary>
	private readonly int _level;

	private GTGlobals Globals => _globalsLazy.Value;

	private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

	protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

	private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

	protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

	private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

	public GTStarterChildUnitSettings(GTChildUnitsViewModel childViewModel)
	{
		InitializeComponent();
		base.DataContext = childViewModel;
		_level = childViewModel.Level;
		// Registration comes before the early returns below, so the handlers are active even when
		// the name, image and menu are never set up.
		GTMessenger.Register<GTPersonalSettingsChanged>(this, PersonalSettingsChanged);
		GTMessenger.Register<GTThemeChangedMessage>(this, ThemeChangedMessage);
		GTMessenger.Register<GTHideUnitSelectionMsg>(this, HideView);
		if (ModifySettings == null)
		{
			return;
		}
		// With no context menu the button is hidden and the name, tooltip and image stay unset.
		if (ModifySettings.ContextMenu == null)
		{
			ModifySettings.Visibility = Visibility.Collapsed;
			return;
		}
		ModifySettings.ContextMenu.Items.Clear();
		// The view model is enumerated as units; each one is wrapped in a menu item so
		// CheckVisibility can read it back through the item's DataContext.
		foreach (GTUnitMenuItem item in (base.DataContext as GTChildUnitsViewModel).Select((GTTreeViewUnitItemDto unit) => new GTUnitMenuItem(unit)))
		{
			ModifySettings.ContextMenu.Items.Add(item);
		}
		CheckVisibility();
		TxtUnitName.Text = childViewModel.CurrentUnit?.Unit?.TxtUnitName ?? string.Empty;
		UnitToolTip.Tag = childViewModel.CurrentUnit?.Unit?.TxtComment ?? string.Empty;
		try
		{
			// If the converter throws, the catch shows a bundled SVG icon instead of the image.
			UnitImage.Source = (ImageSource)new GTUriToCachedImageConverter().Convert(childViewModel.CurrentUnit?.Unit?.UnitImage, typeof(BitmapImage), null, null);
			UnitImage.Visibility = Visibility.Visible;
			UnitBackupIcon.Visibility = Visibility.Collapsed;
		}
		catch
		{
			string text = "gardenor_unit_stroke";
			// The unit type check runs after the id check, so a unit with id -10 and type "Last"
			// gets the "last" icon.
			if (childViewModel.CurrentUnit?.Unit?.IntId == -10)
			{
				text = "gardenor_unit_breakpoint";
			}
			if (childViewModel.CurrentUnit?.Unit?.UnitTyp == "Last")
			{
				text = "gardenor_unit_last";
			}
			UnitBackupIcon.Source = "GARDENOR;component/Icons/" + text + ".svg";
			UnitImage.Visibility = Visibility.Collapsed;
			UnitBackupIcon.Visibility = Visibility.Visible;
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		// Unregistering every message stops callbacks to a released control, and clearing
		// DataContext drops the view model reference.
		if (disposing)
		{
			GTMessenger.UnregisterAll(this);
			base.DataContext = null;
		}
	}

	private void AddPresetButton_Click(object sender, RoutedEventArgs e)
	{
		// The flyout opens only when the sender is a FrameworkElement with a context menu; the
		// menu itself is not used here.
		if ((!(sender is FrameworkElement frameworkElement)) || frameworkElement.ContextMenu == null)
		{
			return;
		}
		GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTMultiUnitSwitchDialog(false), null));
	}

	/// <summary>
	/// Walks the units depth first: a unit goes into itemList when it and the current unit are
	/// visible; otherwise its child units are loaded from the database and walked with
	/// currentUnitVisible set to true.
	/// </summary>
	private void CheckChildVisibility(List<GTTreeViewUnitItemDto> unitItems, List<GTTreeViewUnitItemDto> itemList, bool currentUnitVisible)
	{
		foreach (GTTreeViewUnitItemDto unitItem in unitItems)
		{
			if (unitItem.IsVisible && currentUnitVisible)
			{
				itemList.Add(unitItem);
				continue;
			}
			List<GTTreeViewUnitItemDto> list = SutDbContext.Db.GetChildUnits(unitItem.IntId).ToList();
			if (list.Any())
			{
				CheckChildVisibility(list, itemList, currentUnitVisible: true);
			}
		}
	}

	private void CheckVisibility()
	{
		ItemCollection items = ModifySettings.ContextMenu?.Items;
		List<GTTreeViewUnitItemDto> itemList = new List<GTTreeViewUnitItemDto>();
		CheckChildVisibility(items.Cast<object>().Select((object o) => o as GTUnitMenuItem).Select((GTUnitMenuItem item) => item?.DataContext as GTTreeViewUnitItemDto).ToList(), itemList, (base.DataContext as GTChildUnitsViewModel)?.CurrentUnit?.IsVisible ?? false);
		// The control collapses only when CurrentUnit.IsVisible is explicitly false; a missing
		// view model or current unit leaves it visible.
		base.Visibility = (((base.DataContext as GTChildUnitsViewModel)?.CurrentUnit?.IsVisible == false) ? Visibility.Collapsed : Visibility.Visible);
	}

	private void HideView(object recipient, GTHideUnitSelectionMsg obj)
	{
		GTDispatcherHelper.CheckBeginInvokeOnUI(delegate
		{
			base.Visibility = Visibility.Collapsed;
			ModifySettings.Visibility = Visibility.Collapsed;
		});
	}

	private void OnUnloaded(object sender, RoutedEventArgs e)
	{
		GTMessenger.UnregisterAll(this);
	}

	private void PersonalSettingsChanged(object recipient, GTPersonalSettingsChanged obj)
	{
		try
		{
			GTDispatcherHelper.CheckBeginInvokeOnUI(delegate
			{
				// A null message hides only the settings button.
				if (obj == null)
				{
					ModifySettings.Visibility = Visibility.Collapsed;
				}
				else if (obj.Level < _level)
				{
					CheckVisibility();
				}
				else if (obj.DisplayName.IsEmpty())
				{
					ModifySettings.Visibility = Visibility.Collapsed;
				}
				else
				{
					ModifySettings.Visibility = Visibility.Visible;
					TxtUnitName.Text = obj.DisplayName;
					UnitToolTip.Tag = obj.Unit?.TxtComment;
					try
					{
						UnitImage.Source = (ImageSource)new GTUriToCachedImageConverter().Convert(obj.Image, typeof(BitmapImage), null, null);
						UnitImage.Visibility = Visibility.Visible;
						UnitBackupIcon.Visibility = Visibility.Collapsed;
					}
					catch
					{
						string text = "gardenor_unit_stroke";
						if (obj.Unit?.IntId == -10)
						{
							text = "gardenor_unit_breakpoint";
						}
						if (obj.Unit?.UnitTyp == "Last")
						{
							text = "gardenor_unit_last";
						}
						UnitBackupIcon.Source = "GARDENOR;component/Icons/" + text + ".svg";
						UnitImage.Visibility = Visibility.Collapsed;
						UnitBackupIcon.Visibility = Visibility.Visible;
					}
				}
			});
		}
		catch
		{
		}
	}

	private void ThemeChangedMessage(object recipient, GTThemeChangedMessage obj)
	{
		// FindResource looks the brush up again, so the colours follow the newly applied theme.
		TxtUnitName.Foreground = FindResource("MahApps.Brushes.UnitForeGround") as Brush;
		UnitBackupIcon.Foreground = FindResource("MahApps.Brushes.UnitForeGround") as Brush;
	}

	~GTStarterChildUnitSettings()
	{
		// Exceptions from Dispose during finalization are swallowed.
		try
		{
			Dispose();
		}
		catch
		{
		}
	}
}
