/*
 * Runs ffmpeg through CmdHelper inside a temporary folder that Dispose deletes. Run fills in a
 * no-op progress callback and a new token source when the caller gives none. The tests read
 * results right after construction, so the constructor must run the command to its end. One test
 * builds a six-second test clip and then trims seconds 1 to 4 by stream copy. The other cancels a
 * long real-time encode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using FFMpegCore;
using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class CmdHelperTests : IDisposable
    {
        readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        static void Run(string args, Action<TimeSpan> progress = null, CancellationTokenSource tokenSource = null)
        {
            new CmdHelper(args, progress ?? (t => { }), tokenSource ?? new CancellationTokenSource());
        }

        [Fact]
        public void ClipExportTrimsAndReportsProgress()
        {
            string src = Path.Combine(folder, "src.mp4"), output = Path.Combine(folder, "out.mp4");
            // lavfi generates the 6 s video and sine audio, and -shortest ends the file with the
            // shorter stream.
            Run($"-f lavfi -i testsrc=duration=6:size=160x120:rate=25 -f lavfi -i sine=duration=6 -shortest -c:v libx264 -c:a aac \"{src}\"");
            var times = new List<TimeSpan>();
            // The arguments ExportViewModel builds for a clip (ExportEnum.VideoClip).
            Run(string.Format("-ss {0}  -i \"{1}\" -vcodec copy -acodec copy -t {2} \"{3}\"   -preset slow",
                TimeSpan.FromSeconds(1), src, TimeSpan.FromSeconds(3), output), times.Add);

            // Stream copy need not cut exactly on the requested times, so the 3 s result is
            // checked within half a second.
            Assert.InRange(FFProbe.Analyse(output).Duration.TotalSeconds, 2.5, 3.5);
            Assert.NotEmpty(times);
            Assert.InRange(times[^1].TotalSeconds, 2.5, 3.5);
        }

        [Fact]
        public void CancellingTheTokenEndsTheRun()
        {
            var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(1));
            string output = Path.Combine(folder, "long.mp4");
            var watch = Stopwatch.StartNew();
            // -re reads the input at its native rate, so the run would last about 60 s; the token
            // fires after 1 s.
            Run($"-re -f lavfi -i testsrc=duration=60 \"{output}\"", null, tokenSource);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), watch.Elapsed.ToString());
            // The partial output remains, because ffmpeg had started writing before the run was
            // cancelled.
            Assert.True(File.Exists(output));
        }
    }
}
