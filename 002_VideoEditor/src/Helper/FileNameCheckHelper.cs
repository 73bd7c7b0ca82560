/*
 * Suggests an export name: the source file's name, numbered until no file of that name and the
 * source's extension is in the folder. The name comes back without the extension.
 */
using System.IO;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 文件名检查
    /// </summary>
    public static class FileNameCheckHelper
    {
        public static string GetNewFileName(string source, string folder)
        {
            string name = Path.GetFileNameWithoutExtension(source);
            string extension = Path.GetExtension(source);
            string newName = name;
            for (int i = 1; File.Exists(Path.Combine(folder, newName + extension)); i++)
            {
                newName = $"{name}({i})";
            }
            return newName;
        }
    }
}
