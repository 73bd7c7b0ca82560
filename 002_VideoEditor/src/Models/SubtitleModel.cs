/*
 * One caption: its number, text, size, colour (a brush's string form), time span and placement,
 * plus where the editor's timeline draws it and the margins and scale used for the ASS export.
 */
using System;
using GalaSoft.MvvmLight;

namespace VideoEditor.Models
{
    /// <summary>
    /// 字幕
    /// </summary>
    public class SubtitleModel : ObservableObject
    {
        private int index;
        public int Index { get => index; set => Set(ref index, value); }

        private string content;
        public string Content { get => content; set => Set(ref content, value); }

        private double fontSize;
        public double FontSize { get => fontSize; set => Set(ref fontSize, value); }

        private string foreground;
        public string Foreground { get => foreground; set => Set(ref foreground, value); }

        private TimeSpan startTime;
        public TimeSpan StartTime { get => startTime; set => Set(ref startTime, value); }

        private TimeSpan endTime;
        public TimeSpan EndTime { get => endTime; set => Set(ref endTime, value); }

        private SubtitleAlignmentEnumModel subtitleAlignmentEnum;
        public SubtitleAlignmentEnumModel SubtitleAlignmentEnum { get => subtitleAlignmentEnum; set => Set(ref subtitleAlignmentEnum, value); }

        private double subLeftPosition;
        /// <summary>
        /// 时间轴上的左边位置
        /// </summary>
        public double SubLeftPosition { get => subLeftPosition; set => Set(ref subLeftPosition, value); }

        private double subRightPosition;
        /// <summary>
        /// 时间轴上的右边位置
        /// </summary>
        public double SubRightPosition { get => subRightPosition; set => Set(ref subRightPosition, value); }

        private double assMarginL;
        public double ASSMarginL { get => assMarginL; set => Set(ref assMarginL, value); }

        private double assMarginV;
        public double ASSMarginV { get => assMarginV; set => Set(ref assMarginV, value); }

        private double videoLevel;
        /// <summary>
        /// 视频与播放控件的高度比
        /// </summary>
        public double VideoLevel { get => videoLevel; set => Set(ref videoLevel, value); }
    }
}
