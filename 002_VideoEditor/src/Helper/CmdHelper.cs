/*
 * Runs ffmpeg with the given arguments, without a window, and blocks until it ends. Each "time="
 * that ffmpeg prints is handed to the progress callback; cancelling the token kills the process.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using FFMpegCore;

namespace VideoEditor.Helper
{
    /// <summary>
    /// ffmpeg命令执行
    /// </summary>
    public class CmdHelper
    {
        private static readonly Regex TimeRegex = new Regex(@"time=\s*(\d+:\d+:\d+(?:\.\d+)?)");

        public CmdHelper(string args, Action<TimeSpan> progress, CancellationTokenSource tokenSource)
        {
            using var process = new Process();
            process.StartInfo = new ProcessStartInfo(GlobalFFOptions.GetFFMpegBinaryPath(), args)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // ffmpeg writes its progress lines to stderr.
            process.ErrorDataReceived += (s, e) =>
            {
                var match = e.Data == null ? null : TimeRegex.Match(e.Data);
                if (match != null && match.Success && TimeSpan.TryParse(match.Groups[1].Value, out TimeSpan time))
                {
                    progress?.Invoke(time);
                }
            };
            process.Start();
            process.StandardInput.Close();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            using (tokenSource?.Token.Register(() =>
            {
                try { process.Kill(true); } catch (InvalidOperationException) { }
            }))
            {
                process.WaitForExit();
            }
        }
    }
}
