/*
 * Lets the user back up a modeling user folder into a zip file beside it, restore the folder from
 * that zip, open the folder, and delete either copy after confirmation. The folder path comes from
 * the model at construction and the zip path is that path plus "_old.zip". Backup and restore each
 * continue into a delete question: after a backup the user is asked to delete the folder, after a
 * restore to delete the zip. Every question is sent as a GTAskUserMessage whose callback does the
 * file work, and button visibility is recomputed from what exists on disk after each step.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;
using Shared.Const;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.DApp.CoCreate.UI.Starter
{
  public partial class GTSaveRestoreModelingUserUi
  {
    private readonly string _userFolder;
    /// <summary>
    /// Sibling zip of the folder: a folder path ending in user gives a file ending in user_old.zip
    /// in the same parent directory.
    /// </summary>
    private readonly string _userFolderBak;

    public GTSaveRestoreModelingUserUi(GTModelingUserFolder model)
    {
      InitializeComponent();
      DataContext    = model;
      // ResolveSetting turns the model's FolderPath into the path used for every file operation
      // here.
      _userFolder    = model.ResolveSetting(model.FolderPath);
      _userFolderBak = _userFolder + "_old.zip";

      // Buttons reflect the disk state at construction; later calls refresh them after file
      // changes.
      SetButtonVisibility();
    }


    private void DoAskDelete()
    {
      GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_Modeling_User_Dir",
                                            "Dialog_Delete_Modeling_User_Dir_Ask",
                                            MessageDialogStyle.AffirmativeAndNegative, ret =>
                                                                                       {
                                                                                         // Only a yes deletes the folder recursively; both
                                                                                         // answers refresh the buttons so Backup hides once
                                                                                         // the folder is gone.
                                                                                         if (ret ==
                                                                                             MessageDialogResult.
                                                                                               Affirmative)
                                                                                         {
                                                                                           GTFileUtil
                                                                                             .DeleteFolder(
                                                                                               _userFolder,
                                                                                               true);
                                                                                         }

                                                                                         SetButtonVisibility();
                                                                                       },
                                            GTAskUserMessage.YesNoDialogSettings));
    }

    private void DoAskDeleteBackup()
    {
      GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_Modeling_User_Dir_Bak",
                                            "Dialog_Delete_Modeling_User_Dir_Bak_Ask",
                                            MessageDialogStyle.AffirmativeAndNegative, ret =>
                                                                                       {
                                                                                         // Only a yes deletes the zip; the refresh hides
                                                                                         // Restore when the backup file no longer exists.
                                                                                         if (ret ==
                                                                                             MessageDialogResult.
                                                                                               Affirmative)
                                                                                         {
                                                                                           GTFileUtil.Delete(
                                                                                             _userFolderBak, true);
                                                                                         }

                                                                                         SetButtonVisibility();
                                                                                       },
                                            GTAskUserMessage.YesNoDialogSettings));
    }

    private void DoBackup(object sender, RoutedEventArgs e)
    {
      // An existing zip must be removed first because ZipFile.CreateFromDirectory throws when the
      // destination file already exists, so overwriting needs a confirmed delete.
      if (File.Exists(_userFolderBak))
      {
        GTMessenger.Send(new GTAskUserMessage("Dialog_Ui_Backup_Exists",
                                              "Dialog_Overwrite_Ui_Backup",
                                              MessageDialogStyle.AffirmativeAndNegative, ret =>
                                                                                         {
                                                                                           // Declining leaves the old backup and the folder
                                                                                           // untouched and skips the delete question.
                                                                                           if (ret !=
                                                                                               MessageDialogResult
                                                                                                 .Affirmative)
                                                                                           {
                                                                                             return;
                                                                                           }

                                                                                           GTFileUtil.Delete(
                                                                                             _userFolderBak, true);
                                                                                           ZipFile
                                                                                             .CreateFromDirectory(
                                                                                               _userFolder,
                                                                                               _userFolderBak);
                                                                                           // After a new backup the folder can be removed,
                                                                                           // since its content now lives in the zip.
                                                                                           DoAskDelete();
                                                                                         },
                                              GTAskUserMessage.YesNoDialogSettings));
      }
      else
      {
        // With no earlier zip the backup is written straight away and the delete question follows.
        ZipFile.CreateFromDirectory(_userFolder, _userFolderBak);
        DoAskDelete();
      }
    }

    private void DoRestore(object sender, RoutedEventArgs e)
    {
      // ZipFile.ExtractToDirectory without an overwrite flag throws if a file it extracts already
      // exists, so an existing folder is deleted, and only after the user confirms.
      if (GTFileUtil.DirectoryExists(_userFolder))
      {
        GTMessenger.Send(new GTAskUserMessage("Dialog_Modeling_User_Dir_Exsists",
                                              "Dialog_Modeling_User_Dir_Overwrite_With_Backup",
                                              MessageDialogStyle.AffirmativeAndNegative, ret =>
                                                                                         {
                                                                                           if (ret !=
                                                                                               MessageDialogResult
                                                                                                 .Affirmative)
                                                                                           {
                                                                                             return;
                                                                                           }

                                                                                           GTFileUtil
                                                                                             .DeleteFolder(
                                                                                               _userFolder,
                                                                                               true);
                                                                                           ZipFile
                                                                                             .ExtractToDirectory(
                                                                                               _userFolderBak,
                                                                                               _userFolder);
                                                                                           // After restoring, the user is offered to delete the
                                                                                           // zip that was just unpacked.
                                                                                           DoAskDeleteBackup();
                                                                                         },
                                              GTAskUserMessage.YesNoDialogSettings));
      }
      else
      {
        // No folder exists, so the zip is unpacked directly, which creates the folder.
        ZipFile.ExtractToDirectory(_userFolderBak, _userFolder);
        DoAskDeleteBackup();
      }

      // Runs right after the question is sent in the folder-exists branch, independent of the
      // answer; the callbacks refresh again after their own file work.
      SetButtonVisibility();
    }

    private void OpenFolder(object sender, RoutedEventArgs e)
    {
      // Reuses the mouse-down handler, which ignores both arguments, so null is passed.
      UIElement_OnMouseDown(null, null);
    }

    private void SetButtonVisibility()
    {
      // Restore and its text depend on the zip file, Backup and its text on the folder; each is
      // checked on disk at every call.
      Restore.Visibility    = File.Exists(_userFolderBak) ? Visibility.Visible : Visibility.Collapsed;
      RestoreTxt.Visibility = File.Exists(_userFolderBak) ? Visibility.Visible : Visibility.Collapsed;
      Backup.Visibility     = Directory.Exists(_userFolder) ? Visibility.Visible : Visibility.Collapsed;
      BackupTxt.Visibility  = Directory.Exists(_userFolder) ? Visibility.Visible : Visibility.Collapsed;
    }

    private void UIElement_OnMouseDown(object                            sender,
                                       MouseButtonEventArgs? e)
    {
      try
      {
        // UseShellExecute lets the shell open the folder path with its default handler; any
        // exception, such as one for a missing folder, is caught and reported by a message naming
        // the path.
        Process.Start(new ProcessStartInfo(_userFolder) { UseShellExecute = true });
      }
      catch
      {
        GTMessenger.Send(new GTAskUserMessage("Folder_not_found",
                                              "Can_not_find_folder",
                                              null,
                                              _userFolder, MessageDialogStyle.Affirmative));
      }
    }
  }
}
