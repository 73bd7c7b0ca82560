/*
 * Opens Explorer on the folder of a file with the file selected.
 */
using System.Diagnostics;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 打开文件位置
    /// </summary>
    public static class OpenFileHelper
    {
        public static void OpenFileLocation(string path)
        {
            Process.Start("explorer.exe", $"/select,\"{path}\"");
        }
    }
}
