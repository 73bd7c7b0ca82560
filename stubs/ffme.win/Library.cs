/*
 * Stand-in for the FFME media library's set-up (Library) and for the load-mode flags of its
 * FFmpeg binding (FFmpeg.AutoGen). Nothing native is loaded: the stand-in MediaElement reads
 * media through FFMpegCore's FFProbe, so LoadFFmpeg only checks that the given folder holds
 * ffprobe and tells whether it does.
 */
using System.IO;
using System.Linq;

namespace Unosquare.FFME
{
    public static class Library
    {
        public static string FFmpegDirectory { get; set; }

        public static int FFmpegLoadModeFlags { get; set; } = FFmpeg.AutoGen.FFmpegLoadMode.FullFeatures;

        public static bool LoadFFmpeg()
        {
            return Directory.Exists(FFmpegDirectory)
                && Directory.EnumerateFiles(FFmpegDirectory, "ffprobe*").Any();
        }
    }
}

namespace FFmpeg.AutoGen
{
    public static class FFmpegLoadMode
    {
        /// <summary>Every FFmpeg library.</summary>
        public const int FullFeatures = -1;
    }
}
