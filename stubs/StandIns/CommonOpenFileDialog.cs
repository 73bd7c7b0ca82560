/*
 * Stand-in for the folder picker of Microsoft.WindowsAPICodePack.Dialogs. The program only picks
 * folders (IsFolderPicker), so it hands on to WPF's OpenFolderDialog and puts the chosen folder in
 * FileName.
 */
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            var folder = new OpenFolderDialog();
            if (folder.ShowDialog() != true) return CommonFileDialogResult.Cancel;
            FileName = folder.FolderName;
            return CommonFileDialogResult.Ok;
        }
    }
}
