/*
 * One media file in a list: where it is, its size and length, its first frame, the transcoded copy
 * when one was made, and whether it is playing (States, see MediaStates).
 */
using System;
using System.Windows.Media;
using FFMpegCore;
using GalaSoft.MvvmLight;

namespace VideoEditor.Models
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public class JoinFileInfoModel : ObservableObject
    {
        private int id;
        public int Id { get => id; set => Set(ref id, value); }

        private string name;
        public string Name { get => name; set => Set(ref name, value); }

        private string path;
        /// <summary>
        /// 所在文件夹
        /// </summary>
        public string Path { get => path; set => Set(ref path, value); }

        private string fullPath;
        public string FullPath { get => fullPath; set => Set(ref fullPath, value); }

        private string transCodingPath;
        /// <summary>
        /// 转码后的文件
        /// </summary>
        public string TransCodingPath { get => transCodingPath; set => Set(ref transCodingPath, value); }

        private long fileSize;
        public long FileSize { get => fileSize; set => Set(ref fileSize, value); }

        private TimeSpan totalTime;
        public TimeSpan TotalTime { get => totalTime; set => Set(ref totalTime, value); }

        private ImageSource firstFrame;
        public ImageSource FirstFrame { get => firstFrame; set => Set(ref firstFrame, value); }

        private string firstFramePath;
        public string FirstFramePath { get => firstFramePath; set => Set(ref firstFramePath, value); }

        private string endFramePath;
        public string EndFramePath { get => endFramePath; set => Set(ref endFramePath, value); }

        private double percent;
        /// <summary>
        /// 占总时长的比例
        /// </summary>
        public double Percent { get => percent; set => Set(ref percent, value); }

        private int states;
        /// <summary>
        /// 播放状态（MediaStates）
        /// </summary>
        public int States { get => states; set => Set(ref states, value); }

        public IMediaAnalysis FileAnalysis { get; set; }
    }
}
