/*
 * Stand-in for WMPLib, the interop library of the Windows Media Player host program. The program
 * only asks it for a file's length: newMedia reads the duration in seconds with FFMpegCore's
 * FFProbe (an unreadable file throws FFProbe's error), and close has nothing to release because
 * no file is kept open between calls.
 */
using FFMpegCore;

namespace WMPLib
{
    public interface IWMPMedia
    {
        /// <summary>Length of the media in seconds.</summary>
        double duration { get; }
    }

    public class WindowsMediaPlayer
    {
        public IWMPMedia newMedia(string bstrURL)
        {
            return new Media(FFProbe.Analyse(bstrURL).Duration.TotalSeconds);
        }

        public void close()
        {
        }

        private sealed class Media : IWMPMedia
        {
            public Media(double seconds) { duration = seconds; }

            public double duration { get; }
        }
    }
}
