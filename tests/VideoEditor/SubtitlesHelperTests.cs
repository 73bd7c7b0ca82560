using System.IO;
using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class SubtitlesHelperTests
    {
        // The subtitles export writes the srt into the chosen folder and hands ffmpeg this form.
        [Fact]
        public void FormatPathEscapesTheRootAndDoublesEachSeparator()
        {
            string root = Path.GetPathRoot(Path.GetTempPath());
            string escapedRoot = root.Replace(":", "\\:\\");

            Assert.Equal(escapedRoot + "a\\\\b\\\\", Path.Combine(root, "a", "b").FormatPath());
            Assert.Equal(escapedRoot + "a\\\\", Path.Combine(root, "a").FormatPath());
            Assert.Equal(escapedRoot, root.FormatPath());
        }
    }
}
