/*
 * Backs up, restores, deletes or resets a SolidWorks user configuration kept as a registry subkey
 * under SOFTWARE\SolidWorks. The subkey name comes from the model's version, and the backup subkey
 * is that name plus " Old". Backup and restore copy one subkey onto the other, ask for
 * confirmation through GTAskUserMessage dialogs whose callbacks run when the user answers, and
 * then offer to delete the source. SetButtonVisibility reads both subkeys again after each action,
 * so only the buttons that apply are shown. Registry failures are reported in error dialogs and
 * are not thrown.
 */
namespace GARDENOR.Shared.DApp.SolidWorks.UI.Starter
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GARDENOR.Core.DApp.SolidWorks;
    using MahApps.Metro.Controls.Dialogs;
    using global::Shared.Messages.Impl;
    using Microsoft.Win32;
    using global::Shared.Enums;
    using global::Shared.Extensions;
    using global::Shared.Messages;
    using global::Shared.Util;

    /// <summary>
    /// Interaction logic for GTSaveRestoreSwUserConfig.xaml
    /// </summary>
    public partial class GTSaveRestoreSwUserConfig
    {
        private const string ParentRegKey = @"SOFTWARE\SolidWorks";

        private readonly GTSolidWorksInfoViewModel _model;
        private readonly string _userConfigKey;
        private readonly string _userConfigKeyBak;

        public GTSaveRestoreSwUserConfig(GTSolidWorksInfoViewModel model)
        {
            this.InitializeComponent();
            _model = model;
            this.DataContext = model;

            // For the Path version, the display name is replaced by "SOLIDWORKS " plus the running
            // release when a project is available. For example, release R gives the key
            // "SOLIDWORKS R" and the backup "SOLIDWORKS R Old". Without a project, the display
            // name stays in use.
            var versionName = GTEnumHelperUtil.GetDisplayNameAttribute(model.Version);
            if (model.Version == App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksVersion.Path)
            {
                _model.Prj.TryGetTarget(out GTSolidWorksProject prj);
                if (prj != null)
                {
                    versionName = "SOLIDWORKS " + prj.App.GetRelease();
                }
            }

            _userConfigKey = versionName;
            _userConfigKeyBak = versionName + " Old";
            this.SetButtonVisibility();
        }

        /// <summary>
        /// Copies subkey configToCopy to newName under ParentRegKey. Any exception is swallowed and
        /// shown as an error dialog, with errorMessage used as its text key. Callers carry on
        /// either way, so after a failed backup the delete prompt still appears.
        /// </summary>
        private static void CopyConfig(string configToCopy, string newName, string errorMessage)
        {
            try
            {
                GTRegistryReaderUtil.CopyRegKey(ParentRegKey, configToCopy, newName);
            }
            catch
            {
                GTMessenger.Send(new GTAskUserMessage(
                    "Global_Error",
                    errorMessage,
                    MessageDialogStyle.Affirmative,
                    GTAskUserMessage.OkCancelDialogSettings));
            }
        }

        /// <summary>
        /// Deletes a subkey under ParentRegKey. As with CopyConfig, any failure becomes an error
        /// dialog and the caller continues.
        /// </summary>
        private static void DeleteConfig(string configToDelete, string errorMessage)
        {
            try
            {
                GTRegistryReaderUtil.DeleteUserKey(ParentRegKey, configToDelete);
            }
            catch
            {
                GTMessenger.Send(new GTAskUserMessage("Global_Error", errorMessage, MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
            }
        }

        /// <summary>
        /// Runs after a backup and offers to remove the live configuration. The callback refreshes
        /// the buttons whether or not the user agrees, because the copy has already changed which
        /// keys exist.
        /// </summary>
        private void DoAskDelete()
        {
            GTMessenger.Send(new GTAskUserMessage(
                "Dialog_Sw_Delete_User_Config",
                "Dialog_Sw_Delete_User_Config_Ask",
                MessageDialogStyle.AffirmativeAndNegative,
                ret =>
                    {
                        if (ret == MessageDialogResult.Affirmative)
                        {
                            DeleteConfig(_userConfigKey, "Dialog_Sw_Error_Config_Delete");
                        }

                        this.SetButtonVisibility();
                    },
                GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// Runs after a restore and offers to remove the backup key. It refreshes the buttons in
        /// the callback for the same reason as DoAskDelete.
        /// </summary>
        private void DoAskDeleteBackup()
        {
            GTMessenger.Send(new GTAskUserMessage(
                "Dialog_Sw_Delete_User_Config_Bak",
                "Dialog_Sw_Delete_User_Config_Bak_Ask",
                MessageDialogStyle.AffirmativeAndNegative,
                ret =>
                    {
                        if (ret == MessageDialogResult.Affirmative)
                        {
                            DeleteConfig(_userConfigKeyBak, "Dialog_Sw_Error_Config_Backup_Delete");
                        }

                        this.SetButtonVisibility();
                    },
                GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// An existing backup is only overwritten after the user confirms. If the user declines,
        /// nothing is copied, no delete prompt follows and the buttons are not refreshed. With no
        /// backup present, the copy happens at once.
        /// </summary>
        private void DoBackup(object sender, RoutedEventArgs e)
        {
            var backup = GTRegistryReaderUtil.ReadCurrentUser(@"SOFTWARE\SolidWorks\" + _userConfigKeyBak, false);
            if (backup != null)
            {
                GTMessenger.Send(new GTAskUserMessage(
                    "Dialog_Sw_Config_Backup_Exists",
                    "Dialog_Sw_Overwrite_Config_Backup",
                    MessageDialogStyle.AffirmativeAndNegative,
                    ret =>
                        {
                            if (ret != MessageDialogResult.Affirmative)
                            {
                                return;
                            }

                            CopyConfig(_userConfigKey, _userConfigKeyBak, "Dialog_Sw_Error_Config_Backup");
                            this.DoAskDelete();
                        },
                    GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                CopyConfig(_userConfigKey, _userConfigKeyBak, "Dialog_Sw_Error_Config_Backup");
                this.DoAskDelete();
            }
        }

        /// <summary>
        /// If a live configuration exists, the backup is only copied over it on confirmation.
        /// Otherwise the backup is copied straight into place.
        /// </summary>
        private void DoRestore(object sender, RoutedEventArgs e)
        {
            var userConfig = GTRegistryReaderUtil.ReadCurrentUser($@"SOFTWARE\SolidWorks\{_userConfigKey}", false);
            if (userConfig != null)
            {
                GTMessenger.Send(new GTAskUserMessage(
                    "Dialog_Sw_User_Config_Exsists",
                    "Dialog_Sw_User_Config_Overwrite_With_Backup",
                    MessageDialogStyle.AffirmativeAndNegative,
                    ret =>
                        {
                            if (ret == MessageDialogResult.Affirmative)
                            {
                                CopyConfig(_userConfigKeyBak, _userConfigKey, "Dialog_Sw_Error_Config_Restore");
                            }
                        },
                    GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                CopyConfig(_userConfigKeyBak, _userConfigKey, "Dialog_Sw_Error_Config_Restore");
            }

            this.DoAskDeleteBackup();
            this.SetButtonVisibility();
        }

        /// <summary>
        /// Needs a live project, because LoadDefaultConfig runs through the project's application;
        /// without one, the click does nothing.
        /// </summary>
        private void DoSetToDefault(object sender, RoutedEventArgs e)
        {
            _model.Prj.TryGetTarget(out GTSolidWorksProject prj);
            if (prj == null)
            {
                return;
            }

            // The current user configuration is removed before the default is loaded, but only if
            // it exists. A failed delete shows an error and the default load still goes ahead.
            var userConfig = GTRegistryReaderUtil.ReadCurrentUser($@"SOFTWARE\SolidWorks\{_userConfigKey}", false);
            if (userConfig != null)
            {
                DeleteConfig(_userConfigKey, "Dialog_Sw_Error_Config_Delete");
            }

            // The boolean result of LoadDefaultConfig picks the message: true shows the success
            // dialog and false shows the error dialog.
            GTMessenger.Send(prj.App.LoadDefaultConfig(prj, prj.App) ?
                                 new GTAskUserMessage(
                                     "Dialog_Sw_Default_Config_Title",
                                     "Dialog_Sw_Default_Config_Message",
                                     MessageDialogStyle.Affirmative,
                                     GTAskUserMessage.OkCancelDialogSettings) :
                                 new GTAskUserMessage(
                                     "Global_Error",
                                     "Dialog_Sw_Error_Default_Config",
                                     MessageDialogStyle.Affirmative,
                                     GTAskUserMessage.OkCancelDialogSettings));

            this.SetButtonVisibility();
        }

        private void OpenFolder(object sender, RoutedEventArgs e)
        {
            // Reuses the mouse handler to open the default configuration folder; that handler does
            // not read its sender or event arguments, so nulls are fine here.
            this.UIElement_OnMouseDown(null, null);
        }

        /// <summary>
        /// Shows each group of controls according to what exists. If a backup exists, the Restore
        /// controls show; otherwise NoBackup shows. If the user configuration exists, the Backup
        /// controls show; otherwise NoUserConfig shows. An empty DefaultConfig shows NoDefault in
        /// place of the default panel. For example, with no user key but a backup present, Restore
        /// is shown, Backup is hidden and NoUserConfig is visible.
        /// </summary>
        private void SetButtonVisibility()
        {
            var userConfig = GTRegistryReaderUtil.ReadCurrentUser($@"SOFTWARE\SolidWorks\{_userConfigKey}", false);
            var backup = GTRegistryReaderUtil.ReadCurrentUser(@"SOFTWARE\SolidWorks\" + _userConfigKeyBak, false);

            this.Restore.Visibility = backup != null ? Visibility.Visible : Visibility.Collapsed;
            this.RestoreTxt.Visibility = backup != null ? Visibility.Visible : Visibility.Collapsed;
            this.NoBackup.Visibility = backup != null ? Visibility.Collapsed : Visibility.Visible;

            this.Backup.Visibility = userConfig != null ? Visibility.Visible : Visibility.Collapsed;
            this.BackupTxt.Visibility = userConfig != null ? Visibility.Visible : Visibility.Collapsed;
            this.NoUserConfig.Visibility = userConfig != null ? Visibility.Collapsed : Visibility.Visible;

            this.NoDefault.Visibility = _model.DefaultConfig.IsEmpty() ? Visibility.Visible : Visibility.Collapsed;
            this.DefaultPanel.Visibility = _model.DefaultConfig.IsEmpty() ? Visibility.Collapsed : Visibility.Visible;
            this.SetToDefaultTxt.Visibility = _model.DefaultConfig.IsEmpty() ? Visibility.Collapsed : Visibility.Visible;
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // UseShellExecute hands the destination path to the shell, which opens it with its
                // default handler; the returned process is discarded.
                _ = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = _model.DefaultConfigDestination, UseShellExecute = true });
            }
            catch
            {
                // Any failure to start, such as a missing folder, is shown as a "Folder_not_found"
                // dialog that includes the path that was tried.
                GTMessenger.Send(new GTAskUserMessage(
                    "Folder_not_found",
                    "Can_not_find_folder",
                    null,
                    _model.DefaultConfigDestination,
                    MessageDialogStyle.Affirmative,
                    null,
                    null));
            }
        }
    }
}
