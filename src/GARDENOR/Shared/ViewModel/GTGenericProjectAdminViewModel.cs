/*
 * Provides file and folder pickers for project admin view-models. The plain file and folder
 * pickers wrap a common open dialog and return null on cancel. The image picker picks the project
 * image folder from sync server record 1 and the app status, and creates that folder if needed. It
 * then makes sure the chosen image sits in that folder and returns its name relative to it, also
 * copying it into the default image folder in sync mode.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GARDENOR.ViewModel;
using System.Windows;
using System.Windows.Input;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel
{
    public abstract class GTGenericProjectAdminViewModel : GTBindableBase
    {
        #region Fileds

        protected ICommand TxTBoxButtonCmdWithParameter;

        #endregion

        #region Methods

        protected static string OpenFileDialog(string rootDir)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog
            {
                InitialDirectory = rootDir,
                IsFolderPicker = false,
                Multiselect = false
            };

            // Anything but Ok gives null; otherwise the full path of the single selected file is
            // returned.
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
            {
                return null;
            }

            return dialog.FileName;
        }

        protected string OpenFileDialogForImg()
        {
            var dto = SutDbContext.Db.GetSyncServer(1);
            var projectImgFolder = GTAppUtil.GetProjectsImageFolder();

            if (dto?.TxtPath != null && dto.Active == GTYesNo.Yes)
            {
                // The folder is redirected under the server path unless the status holds both
                // Local and Network.
                if (!AppContext.AppStatus.Contains(GTAppStates.Local) || !AppContext.AppStatus.Contains(GTAppStates.Network))
                {
                    projectImgFolder = GTAppUtil.GetProjectsImageFolder(dto.TxtPath, true);
                }
            }

            // If the folder can't be created, the user is warned and the pick ends with an empty
            // string.
            if (!GTFileUtil.DirectoryExists(projectImgFolder))
            {
                try
                {
                    Directory.CreateDirectory(projectImgFolder);
                }
                catch
                {
                    MessageBox.Show($"Can not create folder {projectImgFolder}. Please check permissions.");
                    return string.Empty;
                }
            }

            OpenFileDialog dlg = new OpenFileDialog
            {
                InitialDirectory = projectImgFolder,
                Filter = "Image files (*.jpg, *.png, *.svg) | *.jpg; *.png; *.svg"
            };

            bool? result = dlg.ShowDialog();
            // Cancel gives an empty string here, not null as in the other pickers.
            if (result != true)
                return string.Empty;

            var chosenFile = dlg.FileName;
            var dir = Path.GetFullPath(GTPathUtil.GetParentDirectory(chosenFile));
            var projectImgFolder2 = Path.GetFullPath(projectImgFolder);

            // Only the direct parent is compared, so files in subfolders get copied. For example,
            // folder C:\Img with file C:\Img\a.png returns a.png, where the +1 drops the
            // separator.
            if (string.Equals(dir, projectImgFolder2, StringComparison.OrdinalIgnoreCase))
                return chosenFile.Substring(projectImgFolder.Length + 1);


            // chosen file, not in staging folder
            var destFileName = GTFileUtil.PathCombine(projectImgFolder, Path.GetFileName(chosenFile));

            // The copy happens only on an Affirmative answer, but the file name is returned
            // whatever the answer.
            if (File.Exists(destFileName))
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_File_Already_Exists",
                    "Dialog_File_Already_Exists_Overwrite",
                    MessageDialogStyle.AffirmativeAndNegative,
                    (ret) =>
                    {
                        if (ret == MessageDialogResult.Affirmative)
                        {
                            File.Copy(chosenFile, destFileName, true);
                        }
                    },
                    GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                File.Copy(chosenFile, destFileName, true);
            }

            // In sync mode the image is also copied into the default project image folder,
            // overwriting a file of the same name.
            if (AppContext.AppStatus.Contains(GTAppStates.SyncMode))
            {
                var syncProjectImgFolder = GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), Path.GetFileName(chosenFile));
                File.Copy(chosenFile, syncProjectImgFolder, true);
            }

            return Path.GetFileName(chosenFile);
        }

        protected static string OpenFolderDialog(string rootDir, bool folderNameOnly = true)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog
            {
                InitialDirectory = rootDir,
                IsFolderPicker = true,
                Multiselect = false
            };

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // With folderNameOnly, C:\Projects\Alpha gives Alpha; otherwise the full path is
                // returned.
                if (!folderNameOnly)
                {
                    return dialog.FileName;
                }
                return Path.GetFileName(dialog.FileName);
            }
            return null;
        }

        #endregion
    }
}
