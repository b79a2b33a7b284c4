/*
 * Hosts a dialog of cascading unit comboboxes in which the user drills down from a top-level unit
 * to the deepest unit they may use, then applies the choice. The constructor builds the first
 * combobox and lets AddChildUnits append one combobox per level, recording each level's selection
 * in _choices. UnitHasChanged cuts both lists back to the changed level and rebuilds below it.
 * Apply resolves the current units from the last choice, stores them and asks for a project
 * reload. Messenger handlers hide the help browser while progress dialogs are open and show it
 * again afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Shared.Messages;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using NLog;
using Shared.AppStatus;
using Shared.Const;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;


namespace GARDENOR.Starter.UI.Dialogs;

public partial class GTMultiUnitSwitchDialog
{
    private GTSutDatabaseContext DbContext => this._dbContextLazy.Value;

    private GTGlobals Globals => this._globalsLazy.Value;

    private GTUserDatabaseContext UserDbContext => this._dbUserContextLazy.Value;

    private static readonly NLog.Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// Selected unit per level: index 0 holds the view model's current unit, and index k (k ≥ 1)
    /// pairs with the combobox at Units.Children[k].
    /// </summary>
    private readonly List<GTTreeViewUnitItemDto> _choices = [];
    private readonly Lazy<GTSutDatabaseContext> _dbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly Lazy<GTUserDatabaseContext> _dbUserContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

    /// <summary>
    /// Number of progress dialogs open; the help browser is shown again only when it drops to zero.
    /// </summary>
    private int _count;
    /// <summary>
    /// Stays false during construction and during a rebuild, so the messenger handlers and
    /// UnitHasChanged return early while comboboxes are being created.
    /// </summary>
    private bool _isInit;

    public GTMultiUnitSwitchDialog(bool force)
    {
        this.InitializeComponent();
        var unitsViewModel = this.DataContext as GTUnitsViewModel;
        if (unitsViewModel == null)
        {
            // Without a GTUnitsViewModel nothing can be built, so the dialog sends its close
            // status and stops.
            this.Close(null, null);
            return;
        }

        // force fetch
        unitsViewModel.Fetch();

        GTMessenger.Register<GTOpenProgressDialogMessage>(this, this.HideBrowser);
        GTMessenger.Register<GTCloseProgressDialogMessage>(this, this.ShowBrowser);
        GTMessenger.Register<GTAskUserMessage>(this, this.SetWebBrowser);

        this._choices.Add(unitsViewModel.CurrentUnit);

        var first = new GTUnitComboboxView(new GTComboboxUnitsViewModel(-1, 0, this.UnitHasChanged), 0);
        this.Units.Children.Add(first);

        var unitId = unitsViewModel.CurrentUnit.IntId;
        var firstItem = (first.DataContext as GTComboboxUnitsViewModel)?.CurrentItem?.Item;

        // A hidden current unit is replaced by the first combobox's current item as the root of
        // the child levels, when that item exists and differs.
        if (!unitsViewModel.CurrentUnit.IsVisible && firstItem != null && firstItem.IntId != unitsViewModel.CurrentUnit.IntId)
            unitId = firstItem.IntId;

        this.AddChildUnits(unitId, 1);

        // A forced switch cannot be cancelled, and Apply is usable at once; otherwise Apply is
        // enabled only after a selection changes.
        this.CancelButton.IsEnabled = !force;
        this.ApplyButton.IsEnabled = force;
        this.Units.Children[0].Visibility = Visibility.Visible;

        this.Navigate();

        GTMessenger.Send(new GTAddAppStatus(GTAppStates.ChangeUnit, null));
        this._isInit = true;
    }

    private void AddChildUnits(long parentId, int level)
    {
        // Indentation grows only past visible comboboxes, so hidden levels add no indent: starting
        // at level 1 the margin is 15, and the next is 30 only if that first view was visible.
        var marginLevel = level;
        while (true)
        {
            try
            {
                var units = new GTComboboxUnitsViewModel(parentId, level, this.UnitHasChanged);

                var gtUnitComboboxView = new GTUnitComboboxView(units, 15 * marginLevel);
                if (gtUnitComboboxView.Visibility == Visibility.Visible)
                    marginLevel++;

                // The combobox is added before the checks, so the last level shown may have no
                // selection.
                this.Units.Children.Add(gtUnitComboboxView);
                if (units.CurrentItem?.Item == null)
                    break;

                this._choices.Add(units.CurrentItem.Item);

                List<GTUnitDto> userUnits;
                try
                {
                    // Only children whose unit the user is in the group of and that are not locked
                    // count; if none remain, the drill-down stops at this level.
                    userUnits =
                        units.CurrentItem.Item.Unit?.GetChildren(units.CurrentItem.Item.AncestorId)
                            .Where(x => x.Unit.UserIsInGroup() && x.Unit.BlnLocked != GTYesNo.Yes)
                            .Select(x => x.Unit).ToList()
                        ?? new List<GTUnitDto>(0);
                }
                catch
                {
                    // ignore
                    userUnits = [];
                }

                if (!userUnits.Any())
                    break;

                parentId = units.CurrentItem.Item.IntId;
                level++;
            }
            catch
            {
                // Any failure while building a level ends the cascade, keeping the levels added so
                // far.
                break;
            }
        }
    }

    private void Apply(object? sender, RoutedEventArgs? e)
    {
        this.Close(sender, e);
        // The deepest selection decides the current units; with no choices LastOrDefault passes
        // null.
        var unitItems = this.DbContext.Db.GetCurrentUnits(this._choices.LastOrDefault());
        this.Globals.CurrentUnits.AddOrReplace(unitItems);

        this.UserDbContext.Db.SaveLastUsedUnit(this.Globals.CurrentUnits);

        (this.DataContext as GTUnitsViewModel)?.Fetch();

        try
        {
            // First throws when no current unit is visible; that case is logged at debug level and
            // the rest of Apply still runs.
            GTMessenger.Send(new GTPersonalSettingsChanged(this.Globals.CurrentUnits.First(x => x.IsVisible)));
        }
        catch (Exception exception)
        {
            Logger.Debug(exception);
        }

        this.Globals.TelemetryProxy.SendStoryLine("Unit_Change", "units: " + string.Join(';', this.Globals.CurrentUnits.Select(x => x.Unit?.TxtUnitName)));

        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // The project-reload progress dialog is opened on the UI thread, and
            // SendDatabaseSelected is passed along with the message.
            GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.Project, GTLangUtil.GetTranslation("Dialog_Refresh_Projects"),
                                                             GTLangUtil.GetTranslation("Dialog_Refresh_Projects_Validate"), SendDatabaseSelected));
        });
    }

    private void Close(object? sender, RoutedEventArgs? e)
    {
        // Removing the ChangeUnit status added in the constructor carries a callback that runs
        // SendClose.
        GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.ChangeUnit, _ => { this.SendClose(); }));
    }

    private void HideBrowser(object recipient, GTOpenProgressDialogMessage obj)
    {
        if (!this._isInit)
            return;

        this._count++;
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => { this.HelpBrowser.Visibility = Visibility.Collapsed; });
    }

    private void Navigate()
    {
        try
        {
            var helpFile = SearchCustomHelpFiles();
            // A custom unit help file is preferred; the bundled help file is the fallback, and
            // nothing is shown if neither exists.
            if (!File.Exists(helpFile))
                helpFile = GTAppUtil.GetHelpFile(" app_selectunits.html");
            if (File.Exists(helpFile))
                this.HelpBrowser.Navigate(new Uri(helpFile));
        }
        catch
        {
            //
        }
    }

    /// <summary>
    /// Tries the current-language HTML, English HTML, current-language text and English text in
    /// that order; the last path is returned even if missing, so callers must check it exists.
    /// </summary>
    private static string SearchCustomHelpFiles()
    {
        var unitInformationCustom = GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder(""), "_Information");
        var helpFile = GTFileUtil.PathCombine(unitInformationCustom, "unit_custom_information_" + (GTLangUtil.CurrentLang ?? "en") + ".html");
        if (File.Exists(helpFile))
            return helpFile;

        helpFile = GTFileUtil.PathCombine(unitInformationCustom, "unit_custom_information_en.html");
        if (File.Exists(helpFile))
            return helpFile;

        helpFile = GTFileUtil.PathCombine(unitInformationCustom, "unit_custom_information_" + (GTLangUtil.CurrentLang ?? "en") + ".txt");
        if (File.Exists(helpFile)) return helpFile;

        helpFile = GTFileUtil.PathCombine(unitInformationCustom, "unit_custom_information_en.txt");
        return helpFile;
    }

    private void SendClose()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
        });
    }

    /// <summary>
    /// Waits 300 ms before asking for the project reload. If sending fails it tries once more,
    /// and a second failure is ignored without calling again.
    /// </summary>
    private static void SendDatabaseSelected()
    {
        try
        {
            Thread.Sleep(300);
            GTMessenger.Send<GTLoadProjectsMessage>();
        }
        catch
        {
            // ignore
            try
            {
                Thread.Sleep(300);
                GTMessenger.Send<GTLoadProjectsMessage>();
            }
            catch
            {
                // ignore
            }
        }
    }

    private void SetWebBrowser(object recipient, GTAskUserMessage obj)
    {
        if (!this._isInit)
            return;

        // The help browser is handed to the asking message's WebBrowser collection and hidden
        // here.
        obj.WebBrowser.Add(this.HelpBrowser);
        this.HelpBrowser.Visibility = Visibility.Collapsed;
    }

    private void ShowBrowser(object recipient, GTCloseProgressDialogMessage obj)
    {
        if (!this._isInit)
            return;

        this._count--;
        if (this._count > 0)
            return;

        GTDispatcherHelper.CheckBeginInvokeOnUI(() => { this.HelpBrowser.Visibility = Visibility.Visible; });
    }

    private void UnitHasChanged(int level, GTTreeViewUnitItemDto item)
    {
        if (!this._isInit || item == null)
            return;

        // A change at a level deeper than the recorded choices is ignored.
        if (this._choices.Count < level)
            return;

        var removeLevel = level + 1;

        this._isInit = false;
        // Example: with four choices and four comboboxes, a change at level 1 keeps choice [0] and
        // comboboxes [0, 1]. The new item becomes choice [1], and levels from 2 down are rebuilt
        // under it.
        this._choices.RemoveRange(level, this._choices.Count - level);
        this.Units.Children.RemoveRange(removeLevel, this.Units.Children.Count - removeLevel);

        this._choices.Add(item);
        this.AddChildUnits(item.IntId, removeLevel);
        this.ApplyButton.IsEnabled = true;

        this._isInit = true;
    }
}
