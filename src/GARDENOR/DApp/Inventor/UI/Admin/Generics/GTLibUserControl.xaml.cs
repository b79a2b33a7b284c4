/*
 * Code-behind for a grid of Inventor library entries that belong to one usage id, usage type and
 * library type. The constructor subscribes to database-loaded, text-box-focus and reload messages
 * and loads the entries through the shared model. Button handlers read the library Id from the
 * button's Tag, where "0" marks the unsaved placeholder row. Edits are tracked by taking a cloned
 * snapshot when editing begins and setting _changed. Save writes only when a snapshot was taken
 * after loading and focus has not since been lost. A copied library (OriginalId set) is saved only
 * after the user confirms detaching it from its original.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using App_Inventor.DApp.Inventor.Enums;
using CommunityToolkit.Mvvm.Messaging;
using Database.Model.Templates.System.Dto;
using GARDENOR.Configurator.UI;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using GARDENOR.Messages;
using MahApps.Metro.Controls.Dialogs;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.DApp.Inventor.UI.Admin.Generics;

public class GTLibUserControl : UserControl
{
    /// <summary>
    /// Usage id that owns the shown libraries; it filters incoming messages and is written into
    /// every entry before saving.
    /// </summary>
    private readonly long _id;

    private readonly GTInvLibType _libType;
    private readonly IGTInvLibEntryModel _model;

    private readonly string _unitName;
    private readonly GTUsageType _usageType;

    /// <summary>
    /// Set when GetOldValue takes a snapshot and cleared by LostFocusHandler; Save does nothing
    /// while it is false.
    /// </summary>
    private bool _changed;

    /// <summary>
    /// False only while LoadAllLibs runs, so snapshots are not taken during loading.
    /// </summary>
    private bool _isInit;

    /// <summary>
    /// Clone taken before editing; used to restore values when the user declines to modify a copied
    /// library.
    /// </summary>
    private IGTInvLibDto? _oldDto;

    public GTLibUserControl(long id, GTUsageType usageType, GTInvLibType libType, IGTInvLibEntryModel model,
        string unitName)
    {
        _id = id;
        _usageType = usageType;
        _libType = libType;
        _model = model;
        _unitName = unitName;

        // A database-loaded message goes straight to LoadLibs, so that reload does not toggle
        // _isInit the way LoadAllLibs does.
        GTMessenger.Register<GTDatabaseLoaded>(this, LoadLibs);
        GTMessenger.Register<GTTextBoxCommandTriggered>(this, StartGotFocus);
        GTMessenger.Register<GTInvLibReloadMessage>(this, StartReload);
        LoadAllLibs();
    }

    /// <summary>
    /// Commits the row edit and leaves edit mode instead of discarding the changes.
    /// </summary>
    protected void CancelEdit(object sender, RoutedEventArgs e) => ((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);

    protected void Copy(object sender, RoutedEventArgs e)
    {
        var btn = sender as Button;
        // A missing Tag or the placeholder Tag "0" means there is no stored library to act on.
        if (btn?.Tag == null || btn.Tag.ToString() == "0")
        {
            return;
        }

        var libToCopy = _model?.Find(btn.Tag.ToString()!);

        // libToCopy is null when no entry has that Id; the flyout receives it as it is.
        GTMessenger.Send(
            new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTCopyLibFlyout(libToCopy, _unitName), null));
    }

    protected void Delete(object sender, RoutedEventArgs e)
    {
        var btn = sender as Button;

        if (btn?.Tag == null || btn.Tag.ToString() == "0")
        {
            return;
        }

        var items = _model?.Find(btn.Tag.ToString()!);

        // The entry is deleted only on an affirmative answer; the Tag must parse as an int at that
        // point, or int.Parse throws.
        GTMessenger.Send(new GTAskUserMessage("Dialog_Inv_Delete_Lib", "Dialog_Inv_Delete_Lib_Message",
            null, items?.DisplayName ?? string.Empty, MessageDialogStyle.AffirmativeAndNegative, ret =>
            {
                if (ret != MessageDialogResult.Affirmative)
                {
                    return;
                }

                _model?.OnDelete(int.Parse(btn.Tag.ToString()!));
            }, GTAskUserMessage.YesNoDialogSettings));
    }

    protected void GetOldValue(object sender, RoutedEventArgs e)
    {
        var control = sender as Control;

        if (control == null)
        {
            return;
        }

        if (control.DataContext is not IGTInvLibDto dto)
        {
            return;
        }

        GetOldValue(dto);
    }

    protected void LostFocusHandler(object sender, RoutedEventArgs e) => _changed = false;

    protected void Save(object sender, RoutedEventArgs e)
    {
        // Ignores saves during loading and saves with no snapshot taken since focus was last lost.
        if (!_isInit || !_changed)
        {
            return;
        }

        var btn = sender as Control;
        if (btn == null)
        {
            return;
        }

        var dtoVal = btn.DataContext;
        if (dtoVal is not IGTInvLibDto ctx)
        {
            return;
        }

        // Entries without a name are not saved, so the placeholder row stays unsaved until it is
        // given one.
        if (ctx.DisplayName.IsEmpty())
        {
            return;
        }

        if (ctx.UsageId != _id)
        {
            ctx.UsageId = _id;
        }

        if (ctx.OriginalId.HasValue)
        {
            // Captured now because a later focus event can replace _oldDto before the dialog is
            // answered.
            var original = _oldDto;

            GTMessenger.Send(new GTAskUserMessage("Global_Warning_Title",
                "Dialog_Inv_Modify_Copied_Lib", MessageDialogStyle.AffirmativeAndNegative,
                ret =>
                {
                    if (ret == MessageDialogResult.Affirmative)
                    {
                        // Clearing OriginalId detaches the entry from the library it was copied
                        // from before it is stored.
                        ctx.OriginalId = null;
                        SaveLib(btn, ctx);
                    }
                    else
                    {
                        ctx.ResetChangeableValues(original);
                    }
                }, GTAskUserMessage.YesNoDialogSettings));
        }
        else
        {
            SaveLib(btn, ctx);
        }
    }

    /// <summary>
    /// Depth-first walk of the visual tree that yields every descendant of type T, including nested
    /// ones; a null root yields nothing.
    /// </summary>
    private static IEnumerable<T?> FindVisualChildren<T>(DependencyObject? depObj)
        where T : DependencyObject
    {
        if (depObj == null)
        {
            yield break;
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            var child = VisualTreeHelper.GetChild(depObj, i);

            if (child is T t)
            {
                yield return t;
            }

            foreach (var childOfChild in FindVisualChildren<T>(child))
            {
                yield return childOfChild;
            }
        }
    }

    /// <summary>
    /// Snapshots are skipped while loading, so loaded values never count as user changes.
    /// </summary>
    private void GetOldValue(IGTInvLibDto dto)
    {
        if (!_isInit)
        {
            return;
        }

        _changed = true;
        _oldDto = dto.Clone() as IGTInvLibDto;
    }

    private void LoadAllLibs()
    {
        _isInit = false;
        LoadLibs();
        _isInit = true;
    }

    private void LoadLibs(object? recipient = null, GTDatabaseLoaded? message = null)
    {
        // Marshals loading onto the UI thread, because the model is an observable collection that
        // bound controls read.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => { _model?.LoadAllLibraries(_id, _usageType, _libType); });
    }

    /// <summary>
    /// After a save, every other button tagged with the saved Id is shown if the Id is nonzero and
    /// collapsed otherwise. For example, a saved Id of 42 shows each button tagged "42" except the
    /// sender.
    /// </summary>
    private void SaveLib(Control? btn, IGTInvLibDto ctx)
    {
        var saved = _model?.OnSave(ctx.Id, ctx.UsageType, ctx.LibType);

        if (saved == null)
        {
            return;
        }

        var buttons = FindVisualChildren<Button>(this)
            .Where(x => x.Tag != null && x.Tag.ToString() == saved.Id.ToString())
            .Where(b => !Equals(b, btn));

        foreach (var button in buttons)
        {
            button.Visibility = saved.Id != 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    private void StartGotFocus(object recipient, GTTextBoxCommandTriggered message)
    {
        // Focus messages for entries of another usage id are ignored.
        if (message.OriginalDto.UsageId != _id)
        {
            return;
        }

        GetOldValue(message.OriginalDto);
    }

    private void StartReload(object recipient, GTInvLibReloadMessage message)
    {
        // Reloads only for the same library type, and only when the message has no usage id or
        // this control's one. A null UsageId therefore reloads every control of that type.
        if (_libType != message?.LibType || (message.UsageId.HasValue && message.UsageId != _id))
        {
            return;
        }

        LoadAllLibs();
    }
}
