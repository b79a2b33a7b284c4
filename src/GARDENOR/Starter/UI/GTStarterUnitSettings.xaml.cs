/*
 * Code-behind for the unit-selection control. It registers messenger handlers and fills the
 * display from the GTUnitsViewModel set as DataContext: a context menu of unit entries, either a
 * single-unit panel or the ModifySettings button, and a name, tooltip and image or fallback icon.
 * The message-driven Load checks the current selection in Globals.CurrentUnits against the
 * database and asks for a forced unit switch dialog when the selection no longer fits, then always
 * rebuilds the display. Personal-settings messages update only the shown name and image.
 * Globals.CurrentUnits and Globals.HasMultiUnits are the state shared with the rest of the
 * program.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.Util;
using GARDENOR.Starter.UI.Dialogs;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared;
using Shared.Const;
using Shared.Converter;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Starter.UI;

public partial class GTStarterUnitSettings
{
    /// <summary>
    /// Each context is resolved on first use through its property, not when the control is built.
    /// </summary>
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

    private GTGlobals Globals => _globalsLazy.Value;

    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public GTStarterUnitSettings()
    {
        InitializeComponent();
        // Handlers are registered before the first Load, so later messages reach this instance;
        // the parameterless Load then builds the display from whatever DataContext is set at that
        // point.
        GTMessenger.Register<GTPersonalSettingsChanged>(this, PersonalSettingsChanged);
        GTMessenger.Register<GTThemeChangedMessage>(this, ThemeChangedMessage);
        GTMessenger.Register<GTLoadSettingsBeforeValidationMessage>(this, Load);
        GTMessenger.Register<GTHideUnitSelectionMsg>(this, HideView);
        GTMessenger.Register<GTReloadUnitsMessage>(this, ReloadUnitSettings);
        Load();
    }

    private void AddPresetButton_Click(object sender, RoutedEventArgs e)
    {
        // Only a sender with a context menu opens the dialog, and here the dialog can be dismissed
        // (force is false).
        if (sender is not FrameworkElement { ContextMenu: not null })
        {
            return;
        }

        ShowMultiUnitSwitchDialog(false);
    }

    private void HideView(object recipient, GTHideUnitSelectionMsg obj)
    {
        // Both the control and its button are hidden; nothing else changes until a later Load or
        // settings message shows them again.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            Visibility = Visibility.Hidden;
            ModifySettings.Visibility = Visibility.Hidden;
        });
    }

    private void Load(object recipient, GTLoadSettingsBeforeValidationMessage obj)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            try
            {
                // A root unit is selectable when it is not locked and the user is in its group;
                // with none left the selection is cleared, and the finally block still rebuilds
                // the display.
                var rootUnitsSelectable = SutDbContext.Db.GetAllRootUnits().Where(x => x.Unit.BlnLocked != GTYesNo.Yes && x.Unit.UserIsInGroup()).ToList();
                if (rootUnitsSelectable.Count == 0)
                {
                    Globals.CurrentUnits.ClearUnits();
                    return;
                }

                foreach (var currentUnit in Globals.CurrentUnits)
                {
                    // Each selected unit must still be in the user's group and still in the tree
                    // under its AncestorId; the first one that fails forces a new choice.
                    if (!currentUnit.Unit.UserIsInGroup() || !SutDbContext.Db.CheckChildUnitIsInTree(currentUnit.AncestorId, currentUnit.Unit.IntId))
                    {
                        ShowMultiUnitSwitchDialog(true);
                        return;
                    }
                }

                var units = SutDbContext.Db.GetAllUnits().Where(x => x.UserIsInGroup()).ToList();

                // With nothing selected: no visible units, all of them locked, or exactly one
                // unlocked needs no dialog. For example A locked with B and C unlocked gives two
                // unlocked units, so the user must choose.
                if (Globals.CurrentUnits.Count == 0)
                {
                    if (!units.Any())
                    {
                        return;
                    }

                    if (units.All(x => x.BlnLocked is GTYesNo.Yes))
                    {
                        return;
                    }

                    if (units.Count(x => x.BlnLocked is not GTYesNo.Yes) == 1)
                    {
                        return;
                    }

                    if (units.Count(x => x.BlnLocked is not GTYesNo.Yes) > 1)
                    {
                        ShowMultiUnitSwitchDialog(true);
                        return;
                    }
                }

                // The user has lost access to every unit, so the old selection is dropped.
                if (Globals.CurrentUnits.Count != 0 && !units.Any())
                {
                    Globals.CurrentUnits.ClearUnits();
                    return;
                }

                // Every path with an empty selection has already returned, so Count - 1 is in
                // range. A selection whose last entry is not a leaf is incomplete and forces the
                // dialog.
                var last = Globals.CurrentUnits[Globals.CurrentUnits.Count - 1];
                if (!GTUnitDto.IsLeaf(last.IntId))
                {
                    ShowMultiUnitSwitchDialog(true);
                }
            }
            catch
            {
                // Any failure in the checks above also makes the user choose again.
                ShowMultiUnitSwitchDialog(true);
            }
            finally
            {
                // The finally block runs on every path, including the early returns. So the
                // display is rebuilt and GTLoadChildUnitSettings is sent after each validation.
                Load();
                GTMessenger.Send(new GTLoadChildUnitSettings());
            }
        });
    }

    private void Load()
    {
        // Returns while the named ModifySettings element is not set.
        if (ModifySettings is null)
        {
            return;
        }

        if (ModifySettings.ContextMenu is null)
        {
            // Without a context menu no unit list can be offered, so the button is hidden.
            ModifySettings.Visibility = Visibility.Hidden;
            return;
        }

        // The menu is cleared first so that repeated loads do not add duplicate entries.
        ModifySettings.ContextMenu.Items.Clear();

        (DataContext as GTUnitsViewModel)?.Fetch();
        // Fetch refreshes the view model first, and then each unit becomes one GTUnitMenuItem.
        foreach (var menuItem in (DataContext as GTUnitsViewModel)!.Select(unit => new GTUnitMenuItem(unit)))
        {
            ModifySettings.ContextMenu.Items.Add(menuItem);
        }

        var unitsViewModel = DataContext as GTUnitsViewModel;
        if (unitsViewModel is null || unitsViewModel.Count == 0)
        {
            // The empty check runs after the menu is rebuilt. With no units the control is hidden
            // and multi-unit mode is turned off.
            Globals.HasMultiUnits = false;
            Visibility = Visibility.Hidden;
            ModifySettings.Visibility = Visibility.Hidden;
            return;
        }

        // The control is hidden only when IsVisible is explicitly false; a null current unit
        // leaves it visible.
        Visibility = unitsViewModel.CurrentUnit?.IsVisible is false
            ? Visibility.Hidden
            : Visibility.Visible;

        // With one menu entry the button stays useful only if the current unit has children the
        // user may access. For example, two accessible children show the button and hide the
        // single-unit panel, and none show the panel instead.
        if (ModifySettings.ContextMenu.Items.Count == 1)
        {
            var units = SutDbContext.Db.GetChildUnits(unitsViewModel.CurrentUnit!.IntId)
                .Where(x => x.Unit.UserIsInGroup()).ToList();
            ModifySettings.Visibility = units.Any() ? Visibility.Visible : Visibility.Hidden;
            SingleUnit.Visibility = !units.Any() ? Visibility.Visible : Visibility.Hidden;

            // The panel's name and tooltip come from the menu entry's model, but its image comes
            // from CurrentUnit; a conversion failure switches to the backup icon.
            if (ModifySettings.ContextMenu.Items[0] is GTUnitMenuItem { DataContext: GTTreeViewUnitItemDto model })
            {
                SingleTxtUnitName.Text = model.Unit.TxtUnitName;
                SingleUnitToolTip.Tag = model.Unit.TxtComment;
                try
                {
                    SingleUnitImage.Source = (ImageSource)new GTUriToCachedImageConverter().Convert(unitsViewModel.CurrentUnit.Unit?.UnitImage!, typeof(ImageSource), null, null)!;
                    SingleUnitImage.Visibility = Visibility.Visible;
                    SingleUnitBackupIcon.Visibility = Visibility.Hidden;
                }
                catch
                {
                    SingleUnitImage.Visibility = Visibility.Hidden;
                    SingleUnitBackupIcon.Visibility = Visibility.Visible;
                }
            }
        }
        else
        {
            SingleUnit.Visibility = Visibility.Hidden;
            ModifySettings.Visibility = Visibility.Visible;
        }

        // Falls back from the current unit to the first view-model entry, then to an empty string.
        TxtUnitName.Text = unitsViewModel.CurrentUnit?.Unit?.TxtUnitName ?? unitsViewModel.FirstOrDefault()?.Unit?.TxtUnitName ?? string.Empty;
        UnitToolTip.Tag = unitsViewModel.CurrentUnit?.Unit?.TxtComment ?? unitsViewModel.FirstOrDefault()?.Unit?.TxtComment ?? string.Empty;
        try
        {
            // The image comes from the first entry of Globals.CurrentUnits. Any exception from
            // that lookup or from the conversion selects a fallback icon.
            UnitImage.Source = (ImageSource)new GTUriToCachedImageConverter().Convert(Globals.CurrentUnits?[0]?.Unit?.UnitImage!, typeof(ImageSource), null, null)!;
            UnitImage.Visibility = Visibility.Visible;
            UnitBackupIcon.Visibility = Visibility.Hidden;
        }
        catch
        {
            string icon = "gardenor_unit_stroke";
            // The default is the stroke icon. A unit whose IntId is -10 gets the breakpoint icon,
            // and UnitTyp "Last" overrides both because it is checked second.
            if (unitsViewModel.CurrentUnit?.Unit?.IntId == -10L)
            {
                icon = "gardenor_unit_breakpoint";
            }

            if (unitsViewModel.CurrentUnit?.Unit?.UnitTyp == "Last")
            {
                icon = "gardenor_unit_last";
            }

            UnitBackupIcon.Source = $"GARDENOR;component/Icons/{icon}.svg";

            UnitImage.Visibility = Visibility.Hidden;
            UnitBackupIcon.Visibility = Visibility.Visible;
        }

        var rootUnits = SutDbContext.Db.GetAllUnits().Where(u => u.BlnLocked != GTYesNo.Yes && u.UserIsInGroup()).Select(x => x.IntId).ToList();
        var allChildUnits = SutDbContext.Db.GetAllChildUnits().ToList();
        // Multi-unit mode is on when any unlocked, accessible unit id is also a child id. For
        // example ids {1,2,5} and child ids {5,7} intersect in {5}, so it is true.
        Globals.HasMultiUnits = rootUnits.Intersect(allChildUnits).Any();
    }

    private void PersonalSettingsChanged(object recipient, GTPersonalSettingsChanged obj)
    {
        try
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only level 0 messages change this control; all other levels are ignored.
                if (obj.Level != 0)
                {
                    return;
                }

                if (obj.DisplayName.IsEmpty())
                {
                    // An empty display name hides the button and leaves the shown name and image
                    // as they were.
                    ModifySettings.Visibility = Visibility.Hidden;
                    return;
                }

                ModifySettings.Visibility = Visibility.Visible;
                // Uses the same visibility rule as Load: only an explicit false hides the control.
                Visibility = (DataContext as GTUnitsViewModel)?.CurrentUnit?.IsVisible == false
                    ? Visibility.Hidden
                    : Visibility.Visible;

                TxtUnitName.Text = obj.DisplayName;
                UnitToolTip.Tag = obj.Unit.TxtComment;
                try
                {
                    UnitImage.Source = (ImageSource)new GTUriToCachedImageConverter().Convert(obj.Image, typeof(ImageSource), null, null)!;
                    UnitImage.Visibility = Visibility.Visible;
                    UnitBackupIcon.Visibility = Visibility.Hidden;
                }
                catch
                {
                    string icon = "gardenor_unit_stroke";
                    if (obj.Unit?.IntId == -10L)
                    {
                        icon = "gardenor_unit_breakpoint";
                    }

                    if (obj.Unit?.UnitTyp == "Last")
                    {
                        icon = "gardenor_unit_last";
                    }

                    UnitBackupIcon.Source = $"GARDENOR;component/Icons/{icon}.svg";
                    UnitImage.Visibility = Visibility.Hidden;
                    UnitBackupIcon.Visibility = Visibility.Visible;
                }
            });
        }
        catch
        {
            // ignored
        }
    }

    private void ReloadUnitSettings(object recipient, GTReloadUnitsMessage message)
    {
        // A reload only rebuilds the display; it skips the validation done by the message-driven
        // Load.
        GTDispatcherHelper.CheckBeginInvokeOnUI(Load);
    }

    private void ShowMultiUnitSwitchDialog(bool force)
    {
        // The dialog is delivered as a top flyout through the messenger, and force is passed
        // straight to GTMultiUnitSwitchDialog.
        GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTMultiUnitSwitchDialog(force), null));
    }

    private void ThemeChangedMessage(object recipient, GTThemeChangedMessage obj)
    {
        // Both brushes are read again after a theme change; a resource that is not a Brush becomes
        // null through the as-cast.
        TxtUnitName.Foreground = FindResource("MahApps.Brushes.UnitForeGround") as System.Windows.Media.Brush;
        UnitBackupIcon.Foreground = FindResource("MahApps.Brushes.UnitForeGround") as System.Windows.Media.Brush;
    }
}
