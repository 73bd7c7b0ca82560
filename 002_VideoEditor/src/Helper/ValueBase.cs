/*
 * The shared base folder is set up once, on first use of the type, under the user's Documents
 * folder and is created if absent; a later assignment does not create its folder.
 */
using System;
using System.IO;

namespace VideoEditor.Helper
{
    public class ValueBase
    {
        private static string baseFolder;
        public static string BaseFolder { get { return baseFolder; } set { baseFolder = value; } }

        static ValueBase()
        {
            BaseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MeldaVex");
            if (!Directory.Exists(BaseFolder))
            {
                Directory.CreateDirectory(BaseFolder);
            }
        }
    }
}
