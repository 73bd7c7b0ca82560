/*
 * Stand-in for the folder/file picker of Microsoft.WindowsAPICodePack.Dialogs. It hands on to
 * WPF's own pickers: OpenFolderDialog when IsFolderPicker is set, otherwise OpenFileDialog, and
 * puts the chosen path in FileName.
 */
using Microsoft.Win32;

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
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                var folder = new OpenFolderDialog();
                if (folder.ShowDialog() != true) return CommonFileDialogResult.Cancel;
                FileName = folder.FolderName;
            }
            else
            {
                var file = new OpenFileDialog();
                if (file.ShowDialog() != true) return CommonFileDialogResult.Cancel;
                FileName = file.FileName;
            }
            return CommonFileDialogResult.Ok;
        }
    }
}
