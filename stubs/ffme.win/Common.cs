/*
 * Stand-in for the FFME media library's common types: the playback states and the arguments of
 * the events MediaElement raises.
 */
using System;

namespace Unosquare.FFME.Common
{
    public enum MediaPlaybackState
    {
        Manual,
        Play,
        Close,
        Pause,
        Stop
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position) { Position = position; }

        public TimeSpan Position { get; }
    }

    public class MediaOpenedEventArgs : EventArgs
    {
    }

    public class MediaFailedEventArgs : EventArgs
    {
    }
}
