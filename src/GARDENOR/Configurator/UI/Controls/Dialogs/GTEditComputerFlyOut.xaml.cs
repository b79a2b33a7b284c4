/*
 * Edits a computer group entry in place, since the DTO itself is the data context. A clone is kept
 * as a snapshot so that cancelling can undo the edits. Close either deletes an entry whose Id went
 * from 0 to a new value, or restores the snapshot fields. Save and a confirmed Delete hand the
 * entry's Id to the registered computer-group view model and hide the flyout. Flyout messages are
 * sent through the UI dispatcher.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

/// <summary>
/// Interaktionslogik für GTEditComputerFlyOut.xaml
/// </summary>
public partial class GTEditComputerFlyOut : UserControl
{
    private readonly GTSimpleGroupEntryDto _model;
    private readonly GTSimpleGroupEntryDto _modelOld;

    public GTEditComputerFlyOut(GTSimpleGroupEntryDto model)
    {
        InitializeComponent();
        DataContext = model;
        _model = model;
        // The clone must be taken before any binding edits reach the model.
        _modelOld = model.Clone();
    }

    private void Close(object sender, RoutedEventArgs e)
    {
        // An Id that was 0 when the flyout opened and differs now marks an entry created during
        // this edit, so cancelling deletes it.
        if (_model.Id != _modelOld.Id && _modelOld.Id == 0)
        {
            Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.OnDelete(_model.Id);
        }
        else
        {
            // Only these four fields are reverted, and other edited properties keep their new
            // values.
            _model.Comment = _modelOld.Comment;
            _model.Name = _modelOld.Name;
            _model.DisplayName = _modelOld.DisplayName;
            _model.Locked = _modelOld.Locked;
        }

        GTDispatcherHelper.CheckBeginInvokeOnUI(
            () =>
                global::Shared.Messages.Impl.GTMessenger.Send(
                    new global::Shared.Messages.GTShowFlyout(global::Shared.Messages.GTShowFlyout.GTFlyoutPosition.Top, false)));
    }

    private void Delete(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(
            () =>
                GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_Computer",
                    "Dialog_Delete_Computer_Permanent", null,
                    _model.DisplayName,
                    MessageDialogStyle.AffirmativeAndNegative, ret =>
                    {
                        // On Negative the method returns, and the flyout stays open with the entry
                        // untouched.
                        if (ret == MessageDialogResult.Negative)
                        {
                            return;
                        }

                        // If no view model is registered, nothing is deleted but the flyout still
                        // closes.
                        Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.OnDelete(_model.Id);

                        GTMessenger.Send(
                            new global::Shared.Messages.GTShowFlyout(global::Shared.Messages.GTShowFlyout.GTFlyoutPosition.Top,
                                false));
                    }, GTAskUserMessage.YesNoDialogSettings)));
    }

    private void Save(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // The model is not reverted here, so the in-place edits stay as saved.
            Ioc.Default.GetService<GTComputerGroupEntryViewModel>()?.OnSave(_model.Id);

            GTMessenger.Send(
                        new global::Shared.Messages.GTShowFlyout(global::Shared.Messages.GTShowFlyout.GTFlyoutPosition.Top,
                            false));
        });
    }
}
