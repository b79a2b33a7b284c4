// Stand-in for Microsoft.WindowsAPICodePack (Shell): the open-file / folder picker the program opens, shown
// through the Windows Forms FolderBrowserDialog or OpenFileDialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public string InitialDirectory { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using CommonDialog dialog = IsFolderPicker
                ? new FolderBrowserDialog { InitialDirectory = InitialDirectory ?? "", Multiselect = Multiselect }
                : new OpenFileDialog { InitialDirectory = InitialDirectory ?? "", Multiselect = Multiselect };
            if (dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
            // Only the first chosen path reaches FileName, and there is no FileNames list even
            // with Multiselect set, unlike the Code Pack dialog.
            FileName = dialog is FolderBrowserDialog folder ? folder.SelectedPath : ((OpenFileDialog)dialog).FileName;
            return CommonFileDialogResult.Ok;
        }
    }
}
