/*
 * Edits a user or group entry in a top flyout, binding straight to the passed DTO so edits change
 * it at once. A clone taken at construction is the undo snapshot for Abort. Save, Delete and Abort
 * act through GTUserGroupEntryViewModel from the IoC container by Id. Each exit hides the flyout
 * with a GTShowFlyout message sent on the UI thread.
 */
using GARDENOR.ViewModel;
using GARDENOR.Shared.DB.DTO;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Dialogs
{
  /// <summary>
  /// Interaction logic for GTEditUserFlyOut.xaml
  /// </summary>
  public partial class GTEditUserFlyOut : UserControl
  {
    private readonly GTSimpleGroupEntryDto _model;
    private readonly GTSimpleGroupEntryDto _modelOld;

    public GTEditUserFlyOut(GTSimpleGroupEntryDto model)
    {
      this.InitializeComponent();
      this.DataContext = model;
      this._model = model;
      // The snapshot must be taken before any edits, because Abort copies values back from it.
      this._modelOld = model.Clone();
    }

    private void Abort(object sender, RoutedEventArgs e)
    {
        // An original Id of 0 that has since changed marks an entry created while this flyout was
        // open. Cancelling therefore deletes that entry instead of restoring fields.
        if (_model.Id != _modelOld.Id && _modelOld.Id == 0L)
        {
            CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.OnDelete(_model.Id);
        }
        else
        {
            // Otherwise only these eight fields are rolled back into the bound object.
            _model.Comment = this._modelOld.Comment;
            _model.Name = this._modelOld.Name;
            _model.Alias = this._modelOld.Alias;
            _model.AliasLong = this._modelOld.AliasLong;
            _model.AliasShort = this._modelOld.AliasShort;
            _model.DisplayName = this._modelOld.DisplayName;
            _model.Email = this._modelOld.Email;
            _model.Locked = this._modelOld.Locked;
        }

        this.Close();
    }

    private void Close()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null));
        });
    }

    private void Delete(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_User", "Dialog_Delete_User_Permanent", null, _model.DisplayName, MessageDialogStyle.AffirmativeAndNegative, new System.Action<MessageDialogResult>(ret =>
            {
                // A Negative answer reopens this same control in the top flyout so editing can
                // continue. Any other result deletes the entry by Id and hides the flyout.
                if (ret == MessageDialogResult.Negative)
                {
                    GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, this, null));
                }
                else
                {
                    CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.OnDelete(_model.Id);
                    GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null));
                }
                
            }), GTAskUserMessage.YesNoDialogSettings));
        });
    }

    private void Save(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // The save is keyed by Id only; the view model is expected to hold the edited data,
            // since the DTO itself is not passed.
            CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTUserGroupEntryViewModel>()?.OnSave(this._model.Id);
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null));
        });
    }
  }
}
