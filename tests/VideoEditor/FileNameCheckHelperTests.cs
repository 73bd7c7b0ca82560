/*
 * Checks that GetNewFileName returns the source name without its extension when the folder lacks
 * that file. Otherwise it returns the first free (n) suffix, so with 旅行.mp4 and 旅行(1).mp4 present
 * it gives 旅行(2).
 */
using System;
using System.IO;
using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class FileNameCheckHelperTests : IDisposable
    {
        readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GivesTheSourceNameFreeInTheFolder()
        {
            // The videos folder is never created, so the source file need not exist.
            string source = Path.Combine("videos", "旅行.mp4");
            Assert.Equal("旅行", FileNameCheckHelper.GetNewFileName(source, folder));

            File.WriteAllText(Path.Combine(folder, "旅行.mp4"), "");
            File.WriteAllText(Path.Combine(folder, "旅行(1).mp4"), "");
            Assert.Equal("旅行(2)", FileNameCheckHelper.GetNewFileName(source, folder));
        }
    }
}
