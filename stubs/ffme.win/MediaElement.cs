/*
 * Stand-in for the FFME media element (a renderer). It draws no picture or sound, only its
 * Background, but keeps a player's state: Open reads the duration and picture size with
 * FFMpegCore's FFProbe and raises MediaOpened (or MediaFailed and answers false); while playing
 * a clock moves Position, raises PositionChanged, and at the end stops and raises MediaEnded;
 * a seek raises PositionChanged later, after the call has returned, at most one report pending
 * and behind input and rendering.
 * Every call may come from any thread; the state changes and events happen on the element's
 * own thread.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using FFMpegCore;
using Unosquare.FFME.Common;

namespace Unosquare.FFME
{
    public class MediaElement : Border, IDisposable
    {
        private readonly DispatcherTimer clock;
        private readonly Stopwatch sincePlay = new Stopwatch();
        private TimeSpan playedFrom;
        private TimeSpan frame = TimeSpan.FromSeconds(1 / 25.0);
        private bool seekReportPending;

        public MediaElement()
        {
            clock = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = TimeSpan.FromMilliseconds(40) };
            clock.Tick += (s, e) => Tick();
        }

        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        public event EventHandler<MediaOpenedEventArgs> MediaOpened;
        public event EventHandler<MediaFailedEventArgs> MediaFailed;
        public event EventHandler MediaEnded;

        public Uri Source { get; private set; }
        public TimeSpan? NaturalDuration { get; private set; }
        public int NaturalVideoWidth { get; private set; }
        public int NaturalVideoHeight { get; private set; }
        public bool IsOpen { get; private set; }
        public bool HasMediaEnded { get; private set; }
        public MediaPlaybackState MediaState { get; private set; } = MediaPlaybackState.Close;
        public TimeSpan Position { get; private set; }
        /// <summary>0 to 1; kept only, as nothing is heard.</summary>
        public double Volume { get; set; } = 1;
        /// <summary>Play starts playing as soon as a file opens; other values wait for Play().</summary>
        public MediaPlaybackState LoadedBehavior { get; set; } = MediaPlaybackState.Play;

        public async Task<bool> Open(Uri source)
        {
            IMediaAnalysis info;
            try
            {
                info = await FFProbe.AnalyseAsync(source.IsAbsoluteUri && source.IsFile ? source.LocalPath : source.OriginalString);
            }
            catch (Exception)
            {
                return await OnOwnThread(() =>
                {
                    CloseNow();
                    MediaFailed?.Invoke(this, new MediaFailedEventArgs());
                    return false;
                });
            }
            return await OnOwnThread(() =>
            {
                CloseNow();
                Source = source;
                NaturalDuration = info.Duration;
                NaturalVideoWidth = info.PrimaryVideoStream?.Width ?? 0;
                NaturalVideoHeight = info.PrimaryVideoStream?.Height ?? 0;
                double fps = info.PrimaryVideoStream?.FrameRate ?? 0;
                frame = TimeSpan.FromSeconds(fps > 0 ? 1 / fps : 1 / 25.0);
                IsOpen = true;
                MediaState = MediaPlaybackState.Stop;
                MediaOpened?.Invoke(this, new MediaOpenedEventArgs());
                if (LoadedBehavior == MediaPlaybackState.Play) StartClock();
                return true;
            });
        }

        public Task<bool> Close() => OnOwnThread(() => { CloseNow(); return true; });

        public Task<bool> Play() => OnOwnThread(() =>
        {
            if (!IsOpen) return false;
            StartClock();
            return true;
        });

        public Task<bool> Pause() => OnOwnThread(() =>
        {
            if (!IsOpen) return false;
            StopClock(MediaPlaybackState.Pause);
            return true;
        });

        public Task<bool> Seek(TimeSpan position) => OnOwnThread(() =>
        {
            if (!IsOpen) return false;
            MoveTo(position);
            return true;
        });

        /// <summary>Pauses and moves one frame on.</summary>
        public Task<bool> StepForward() => OnOwnThread(() =>
        {
            if (!IsOpen) return false;
            StopClock(MediaPlaybackState.Pause);
            MoveTo(Position + frame);
            return true;
        });

        public void Dispose()
        {
            OnOwnThread(() => { CloseNow(); return true; });
        }

        private Task<bool> OnOwnThread(Func<bool> action)
        {
            return Dispatcher.CheckAccess() ? Task.FromResult(action()) : Dispatcher.InvokeAsync(action).Task;
        }

        private void StartClock()
        {
            playedFrom = Position;
            sincePlay.Restart();
            HasMediaEnded = false;
            MediaState = MediaPlaybackState.Play;
            clock.Start();
        }

        private void StopClock(MediaPlaybackState state)
        {
            clock.Stop();
            sincePlay.Reset();
            MediaState = state;
        }

        private void MoveTo(TimeSpan position)
        {
            var end = NaturalDuration ?? TimeSpan.Zero;
            Position = position < TimeSpan.Zero ? TimeSpan.Zero : position > end ? end : position;
            HasMediaEnded = false;
            if (clock.IsEnabled)
            {
                playedFrom = Position;
                sincePlay.Restart();
            }
            if (seekReportPending) return;
            seekReportPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                seekReportPending = false;
                PositionChanged?.Invoke(this, new PositionChangedEventArgs(Position));
            }));
        }

        private void Tick()
        {
            if (!IsOpen || MediaState != MediaPlaybackState.Play) return;
            var end = NaturalDuration ?? TimeSpan.Zero;
            // Position is the start point plus the wall time since Play, not the time of a decoded
            // frame as in FFME, since nothing is decoded here.
            var now = playedFrom + sincePlay.Elapsed;
            if (now < end)
            {
                Position = now;
                PositionChanged?.Invoke(this, new PositionChangedEventArgs(Position));
                return;
            }
            Position = end;
            StopClock(MediaPlaybackState.Stop);
            HasMediaEnded = true;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(Position));
            MediaEnded?.Invoke(this, EventArgs.Empty);
        }

        private void CloseNow()
        {
            StopClock(MediaPlaybackState.Close);
            Source = null;
            NaturalDuration = null;
            NaturalVideoWidth = NaturalVideoHeight = 0;
            IsOpen = false;
            HasMediaEnded = false;
            Position = TimeSpan.Zero;
        }
    }
}
