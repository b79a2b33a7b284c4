/*
 * Backs up and restores the user interface file named by the model, using a sibling file with
 * ".old" appended as the backup. Backup copies the file over the backup, asking first if a backup
 * already exists, then asks whether to delete the original. Restore copies the backup over the
 * file, asking first if the file exists, then asks whether to delete the backup. The delete
 * questions refresh the buttons after either answer, so Backup shows while the file exists and
 * Restore while the backup exists.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Shared.Messages;
using MahApps.Metro.Controls.Dialogs;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.Creo.UI.Starter
{
    /// <summary>
    /// Interaction logic for GTSaveRestoreUserConfig.xaml
    /// </summary>
    public partial class GTSaveRestoreUserConfig
    {
        private readonly GTCreoInfoViewModel _model;
        private readonly string _userCui;
        private readonly string _userCuiBak;

        public GTSaveRestoreUserConfig(GTCreoInfoViewModel model)
        {
            InitializeComponent();
            _model = model;
            DataContext = model;
            _userCui = model.UserUi;
            // Example: a UserUi of "name" gives a backup path of "name.old".
            _userCuiBak = model.UserUi + ".old";
            SetButtonVisibility();
        }

        private void DoAskDelete()
        {
            GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_User_Ui",
                "Dialog_Delete_User_Ui_Ask",
            null, _userCui, MessageDialogStyle.AffirmativeAndNegative,
            ret =>
            {
                // On a negative answer the file stays; visibility is refreshed either way.
                if (ret == MessageDialogResult.Affirmative) File.Delete(_userCui);
                SetButtonVisibility();
            },
            GTAskUserMessage.YesNoDialogSettings));
        }

        private void DoAskDeleteBackup()
        {
            GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_User_Ui_Bak",
                "Dialog_Delete_User_Ui_Bak_Ask",
            null, _userCui, MessageDialogStyle.AffirmativeAndNegative,
            ret =>
            {
                if (ret == MessageDialogResult.Affirmative) File.Delete(_userCuiBak);
                SetButtonVisibility();
            },
            GTAskUserMessage.YesNoDialogSettings));
        }

        private void DoBackup(object sender, RoutedEventArgs e)
        {
            // With a backup present, nothing is copied or asked further unless the user confirms
            // the overwrite.
            if (File.Exists(_userCuiBak))
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_Ui_Backup_Exists",
                    "Dialog_Overwrite_Ui_Backup", MessageDialogStyle.AffirmativeAndNegative, (ret) =>
                    {
                        if (ret != MessageDialogResult.Affirmative) return;
                        File.Copy(_userCui, _userCuiBak, true);
                        DoAskDelete();
                    },
                    GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                // The Backup button is visible only while the file exists, so the source is
                // expected to be present here.
                File.Copy(_userCui, _userCuiBak, true);
                DoAskDelete();
            }
        }

        private void DoRestore(object sender, RoutedEventArgs e)
        {
            // When the interface file exists the copy waits on the dialog, and the delete-backup
            // question follows only once the user has confirmed the overwrite.
            if (File.Exists(_userCui))
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_User_Ui_Exsists",
                    "Dialog_User_Ui_Overwrite_With_Backup",
                    MessageDialogStyle.AffirmativeAndNegative, (ret) =>
                {
                    if (ret != MessageDialogResult.Affirmative) return;
                    File.Copy(_userCuiBak, _userCui, true);
                    DoAskDeleteBackup();
                },
                    GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                // No interface file exists, so the backup is copied without asking.
                File.Copy(_userCuiBak, _userCui, true);
                DoAskDeleteBackup();
                // Runs immediately, before the delete question is answered; that answer refreshes
                // the buttons again.
                SetButtonVisibility();
            }
        }

        private void OpenFolder(object sender, RoutedEventArgs e)
        {
            // Reuses the mouse-down handler, which reads neither argument, so nulls are passed.
            UIElement_OnMouseDown(null, null);
        }

        private void SetButtonVisibility()
        {
            // Each pair of button and text follows whether its source file exists at the moment of
            // the call.
            Restore.Visibility = File.Exists(_userCuiBak) ? Visibility.Visible : Visibility.Hidden;
            RestoreTxt.Visibility = File.Exists(_userCuiBak) ? Visibility.Visible : Visibility.Hidden;
            Backup.Visibility = File.Exists(_userCui) ? Visibility.Visible : Visibility.Hidden;
            BackupTxt.Visibility = File.Exists(_userCui) ? Visibility.Visible : Visibility.Hidden;
        }

        private void UIElement_OnMouseDown(object? sender, MouseButtonEventArgs? e)
        {
            try
            {
                // UseShellExecute lets the shell open the destination path with its default
                // handler instead of treating it as an executable.
                Process.Start(new ProcessStartInfo()
                {
                    FileName = _model.UserUiDestination,
                    UseShellExecute = true
                });
            }
            catch
            {
                // Any failure to open the path shows a single-button dialog naming the
                // destination.
                GTMessenger.Send(new GTAskUserMessage("Folder_not_found",
                    "Can_not_find_folder", null, _model.UserUiDestination, MessageDialogStyle.Affirmative));
            }
        }
    }
}
