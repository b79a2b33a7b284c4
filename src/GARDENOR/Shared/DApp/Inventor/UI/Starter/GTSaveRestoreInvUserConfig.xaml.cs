/*
 * Lets the user back up and restore two user files whose paths come from the view model, the
 * customization file and the app-options file; each is backed up to the same path with ".old"
 * added. A button whose Tag is "AppOptions" works on the app-options pair, and any other Tag works
 * on the customization pair. A copy that would overwrite an existing file waits for a yes in a
 * GTAskUserMessage callback. A backup then offers to delete the live file, and a restore offers to
 * delete the backup. SetButtonVisibility ties each button to whether its source file exists and
 * runs again after every delete prompt.
 */
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using MahApps.Metro.Controls.Dialogs;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.Inventor.UI.Starter
{
    public partial class GTSaveRestoreInvUserConfig : UserControl
    {
        /// <summary>
        /// Besides the file paths, the model supplies the two folders opened by the mouse-down
        /// handlers.
        /// </summary>
        private readonly GTInventorInfoViewModel _model;
        private readonly string _userConfig;
        /// <summary>
        /// Backup paths are fixed at construction by adding ".old", so ui.xml is backed up as
        /// ui.xml.old; later changes to the model do not move them.
        /// </summary>
        private readonly string _userConfigBak;
        private readonly string _userUi;
        private readonly string _userUiBak;

        public GTSaveRestoreInvUserConfig(GTInventorInfoViewModel model)
        {
            InitializeComponent();
            _model = model;
            DataContext = model;
            _userUi = model.InvCustomization;
            _userUiBak = model.InvCustomization + ".old";
            _userConfig = model.InvAppOptions;
            _userConfigBak = model.InvAppOptions + ".old";
            // Runs once here so the buttons match the files already on disk before any click.
            SetButtonVisibility();
        }

        /// <summary>
        /// Asks whether to delete the live file that was just backed up; the dialog gets the file
        /// name, and the full path and the name as arguments. Buttons are refreshed on either
        /// answer, so after a yes the backup button hides and the restore button shows, because the
        /// .old file now exists.
        /// </summary>
        private void DoAskDelete(string file)
        {
            GTMessenger.Send(new GTAskUserMessage("Dialog_Inv_Delete_User_Ui",
                                                  "Dialog_Inv_Delete_User_Ui_Ask",
                                                  Path.GetFileName(file),
                                                  new object[] { file, Path.GetFileName(file) },
                                                  MessageDialogStyle.AffirmativeAndNegative,
                                                  ret =>
                                                  {
                                                      if (ret == MessageDialogResult.Affirmative)
                                                      {
                                                          File.Delete(file);
                                                      }

                                                      SetButtonVisibility();
                                                  },
                                                  GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// The question shows the live file's name and path, but a yes deletes only the backup
        /// path, which hides the matching restore button on the refresh that follows.
        /// </summary>
        private void DoAskDeleteBackup(string file, string fileBak)
        {
            GTMessenger.Send(new GTAskUserMessage("Dialog_Inv_Delete_User_Ui_Bak",
                                                  "Dialog_Delete_User_Ui_Bak_Ask",
                                                  Path.GetFileName(file),
                                                  file,
                                                  MessageDialogStyle.AffirmativeAndNegative,
                                                  ret =>
                                                  {
                                                      if (ret == MessageDialogResult.Affirmative)
                                                      {
                                                          File.Delete(fileBak);
                                                      }

                                                      SetButtonVisibility();
                                                  },
                                                  GTAskUserMessage.YesNoDialogSettings));
        }

        private void DoBackup(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button whose Tag is set: a null Tag throws here, and any Tag
            // other than "AppOptions" selects the customization files.
            string isType = ((Button)sender).Tag.ToString();
            string userFile = isType == "AppOptions"
                                  ? _userConfig
                                  : _userUi;
            string userFileBak = isType == "AppOptions"
                                     ? _userConfigBak
                                     : _userUiBak;
            // An existing backup is only replaced after a yes; on No nothing is copied and no
            // delete question follows.
            if (File.Exists(userFileBak))
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_Ui_Backup_Exists",
                                                      "Dialog_Overwrite_Ui_Backup",
                                                      MessageDialogStyle.AffirmativeAndNegative,
                                                      ret =>
                                                      {
                                                          if (ret != MessageDialogResult.Affirmative)
                                                          {
                                                              return;
                                                          }

                                                          // Overwrite must be true because the backup exists.
                                                          // File.Copy throws on failure, so the delete
                                                          // question only appears once the copy has succeeded.
                                                          File.Copy(userFile, userFileBak, true);
                                                          DoAskDelete(userFile);
                                                      },
                                                      GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                // There is no backup yet, so no question is needed; if the live file has vanished
                // in the meantime, File.Copy throws here.
                File.Copy(userFile, userFileBak, true);
                DoAskDelete(userFile);
            }
        }

        private void DoRestore(object sender, RoutedEventArgs e)
        {
            string isType = ((Button)sender).Tag.ToString();
            string userFile = isType == "AppOptions"
                                  ? _userConfig
                                  : _userUi;
            string userFileBak = isType == "AppOptions"
                                     ? _userConfigBak
                                     : _userUiBak;
            string name = Path.GetFileName(userFile);
            // Restoring over an existing live file needs a yes; the file name fills both the title
            // and the text arguments.
            if (File.Exists(userFile))
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_Inv_User_Ui_Exsists",
                                                      "Dialog_Inv_User_Ui_Overwrite_With_Backup",
                                                      name,
                                                      name,
                                                      MessageDialogStyle.AffirmativeAndNegative,
                                                      ret =>
                                                      {
                                                          if (ret == MessageDialogResult.Affirmative)
                                                          {
                                                              File.Copy(userFileBak, userFile, true);
                                                          }
                                                      },
                                                      GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                // There is no live file, so the backup is copied back without asking.
                File.Copy(userFileBak, userFile, true);
            }

            // The delete-backup question is sent after either branch, from outside the overwrite
            // callback.
            DoAskDeleteBackup(userFile, userFileBak);
            // Refreshes now for the direct-copy branch; the delete-backup callback refreshes again
            // once it is answered.
            SetButtonVisibility();
        }

        private void OpenAppOptionsFolder(object sender, RoutedEventArgs e)
        {
            // The shared handlers ignore sender and event args, so passing nulls lets these
            // buttons reuse the mouse-down code.
            UIElement_OnMouseDown_AppOptions(null, null);
        }

        private void OpenFolder(object sender, RoutedEventArgs e)
        {
            UIElement_OnMouseDown(null, null);
        }

        /// <summary>
        /// Each button shows or hides together with its text label, keyed to one file: restore
        /// buttons to the .old file, backup buttons to the live file. File.Exists returns false for
        /// null or invalid paths, so such a path just hides the buttons.
        /// </summary>
        private void SetButtonVisibility()
        {
            RestoreCustom.Visibility = File.Exists(_userUiBak)
                                           ? Visibility.Visible
                                           : Visibility.Collapsed;
            RestoreCustomTxt.Visibility = File.Exists(_userUiBak)
                                              ? Visibility.Visible
                                              : Visibility.Collapsed;

            BackupCustom.Visibility = File.Exists(_userUi)
                                          ? Visibility.Visible
                                          : Visibility.Collapsed;
            BackupCustomTxt.Visibility = File.Exists(_userUi)
                                             ? Visibility.Visible
                                             : Visibility.Collapsed;

            Restore.Visibility = File.Exists(_userConfigBak)
                                     ? Visibility.Visible
                                     : Visibility.Collapsed;
            RestoreTxt.Visibility = File.Exists(_userConfigBak)
                                        ? Visibility.Visible
                                        : Visibility.Collapsed;

            Backup.Visibility = File.Exists(_userConfig)
                                    ? Visibility.Visible
                                    : Visibility.Collapsed;
            BackupTxt.Visibility = File.Exists(_userConfig)
                                       ? Visibility.Visible
                                       : Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the customization folder through the shell so the system's default handler shows
        /// it. Any exception, such as a missing folder, becomes a one-button message that names the
        /// path and has no callback.
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = _model.InvCustomDestination,
                    UseShellExecute = true
                });
            }
            catch
            {
                GTMessenger.Send(new GTAskUserMessage("Folder_not_found",
                                                      "Can_not_find_folder",
                                                      null,
                                                      _model.InvCustomDestination,
                                                      MessageDialogStyle.Affirmative,
                                                      null,
                                                      null));
            }
        }

        /// <summary>
        /// Works like UIElement_OnMouseDown, but for the app-options folder.
        /// </summary>
        private void UIElement_OnMouseDown_AppOptions(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = _model.InvAppOptionsDestination,
                    UseShellExecute = true
                });
            }
            catch
            {
                GTMessenger.Send(new GTAskUserMessage("Folder_not_found",
                                                      "Can_not_find_folder",
                                                      null,
                                                      _model.InvAppOptionsDestination,
                                                      MessageDialogStyle.Affirmative,
                                                      null,
                                                      null));
            }
        }
    }
}
