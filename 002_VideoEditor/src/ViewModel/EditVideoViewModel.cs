/*
 * Drives a video-editing screen: it imports video and audio files into two lists, makes temp
 * copies, thumbnails and waveform pictures with command-line media jobs, and keeps one main FFME
 * player and one player per audio track in step with a timeline. Each timeline item has a pixel
 * span stored in a dictionary keyed by file path or subtitle index, and pixels divided by
 * Dial_Cell_S give seconds. The timeline spans the longer of the video and audio totals plus ten
 * seconds, doubled. Position changes of the main player move the playhead, show or hide subtitles
 * and start, seek or pause audio; thumb drags run the other way and seek the player from the
 * playhead. List Ids are renumbered to match list positions after each change, because play,
 * previous and next index the lists by Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using VideoEditor.Helper;
using VideoEditor.Infrastructure.Class;
using VideoEditor.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Unosquare.FFME.Common;
using Unosquare.FFME;
using VideoEditor.UC;
using System.Windows.Controls;
using HandyControl.Tools.Extension;
using HandyControl.Controls;
using VideoEditor.Views;
using WMPLib;
using System.Runtime.InteropServices;
using VideoEditor.EasyPay.View;
using MediaElement = Unosquare.FFME.MediaElement;

namespace VideoEditor.ViewModel
{
    public class EditVideoViewModel : ViewModelBase
    {
        private FrameNavigationService _navigationService;
        #region 属性
        /// <summary>
        /// 进度条是否正在拖动
        /// </summary>
        public bool isSlidePreview = false;

        /// <summary>
        /// 临时文件夹位置
        /// </summary>
        private string TempFolder
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标是否按下
        /// </summary>
        public bool IsMouseMoving
        {
            get;
            set;
        }

        /// <summary>
        /// 当前选中文件
        /// </summary>
        public object ViewSelectItem
        {
            get;
            set;
        }

        /// <summary>
        /// Replaced by a fresh source before every CmdHelper job, so it only ever refers to the
        /// most recently started job.
        /// </summary>
        private CancellationTokenSource tokenSource;

        private MediaElement _myMediaElement;
        /// <summary>
        /// 播放器
        /// </summary>
        public MediaElement MyMediaElement
        {
            get
            {
                return _myMediaElement;
            }
            set
            {
                _myMediaElement = value;
                // A null value, as Clear assigns, only clears the field and raises the change; no
                // handlers are wired.
                if (value != null)
                {
                    // Each handler is removed before it is added, so assigning the same element
                    // twice still leaves one subscription per event.
                    value.PositionChanged -= MyMediaElement_PositionChanged;
                    value.PositionChanged += MyMediaElement_PositionChanged;

                    value.MediaOpened -= Value_MediaOpened;
                    value.MediaOpened += Value_MediaOpened;

                    MyMediaElement.MediaEnded -= MyMediaElement_MediaEnded;
                    MyMediaElement.MediaEnded += MyMediaElement_MediaEnded;
                }
                RaisePropertyChanged(() => MyMediaElement);
            }
        }

        /// <summary>
        /// 视频播放列表
        /// </summary>
        public ObservableCollection<JoinFileInfoModel> Mp4FileList
        {
            get { return _mp4FileList; }
            set
            {
                _mp4FileList = value; RaisePropertyChanged(() => Mp4FileList);
            }
        }
        private ObservableCollection<JoinFileInfoModel> _mp4FileList;

        /// <summary>
        /// 音频播放列表
        /// </summary>
        public ObservableCollection<JoinFileInfoModel> Mp3FileList
        {
            get { return _mp3FileList; }
            set
            {
                _mp3FileList = value; RaisePropertyChanged(() => Mp3FileList);
            }
        }
        private ObservableCollection<JoinFileInfoModel> _mp3FileList;

        /// <summary>
        /// 视频总时长
        /// </summary>
        public TimeSpan VideoTotalTime
        {
            get { return _videoTotalTime; }
            set
            {
                _videoTotalTime = value;
                RaisePropertyChanged(() => VideoTotalTime);
            }
        }
        private TimeSpan _videoTotalTime;

        /// <summary>
        /// 音频总时长
        /// </summary>
        public TimeSpan AudioTotalTime
        {
            get { return _audioTotalTime; }
            set
            {
                _audioTotalTime = value;
                RaisePropertyChanged(() => AudioTotalTime);
            }
        }
        private TimeSpan _audioTotalTime;

        /// <summary>
        /// 已添加的视频数量
        /// </summary>
        public int JointListCount
        {
            get { return _jointListCount; }
            set
            {
                _jointListCount = value;
                RaisePropertyChanged(() => JointListCount);
            }
        }
        private int _jointListCount;

        /// <summary>
        /// 当前播放的视频
        /// </summary>
        public JoinFileInfoModel CurrentPlayVideo
        {
            get { return _currentPlayVideo; }
            set
            {
                _currentPlayVideo = value;
                RaisePropertyChanged(() => CurrentPlayVideo);
            }
        }
        private JoinFileInfoModel _currentPlayVideo;

        /// <summary>
        /// 当前播放时间
        /// </summary>
        public TimeSpan CurrentTime
        {
            get { return _currentTime; }
            set
            {
                _currentTime = value;
                RaisePropertyChanged(() => CurrentTime);
            }
        }
        private TimeSpan _currentTime;

        /// <summary>
        /// 当前时间点百分比
        /// </summary>
        public double CurrentTimePrecent
        {
            get { return _currentTimePrecent; }
            set
            {
                _currentTimePrecent = value;
                RaisePropertyChanged(() => CurrentTimePrecent);
                // CurrentPointerTime is computed from this value and has no setter, so its binding
                // is refreshed here as well.
                RaisePropertyChanged(() => CurrentPointerTime);
            }
        }
        private double _currentTimePrecent;

        /// <summary>
        /// 视频开始标志
        /// </summary>
        public double TimePointerStart
        {
            get { return _timePointerStart; }
            set
            {
                _timePointerStart = value;
                RaisePropertyChanged(() => TimePointerStart);
            }
        }
        private double _timePointerStart;

        /// <summary>
        /// 视频结束标志
        /// </summary>
        public double TimePointerEnd
        {
            get { return _timePointerEnd; }
            set
            {
                _timePointerEnd = value;
                RaisePropertyChanged(() => TimePointerEnd);
            }
        }
        private double _timePointerEnd;

        /// <summary>
        /// 当前时间
        /// </summary>
        public TimeSpan CurrentPointerTime 
        { 
            get
            {
                // Percent of the whole timeline turned into seconds. With 60 s of video and 40 s
                // of audio the timeline is (60 + 10) * 2 = 140 s, so a percent of 0.25 gives 35 s.
                return TimeSpan.FromSeconds(CurrentTimePrecent * ((VideoTotalTime > AudioTotalTime ? VideoTotalTime.TotalSeconds : AudioTotalTime.TotalSeconds) + 10) * 2);
            }
        }


        
        /// <summary>
        /// 放大倍数
        /// </summary>
        public double Slider_Magnification
        {
            get
            { 
                return _slider_Magnification; 
            }
            set
            {
                _slider_Magnification = value;
                RaisePropertyChanged(()=> Slider_Magnification);
            }
        }
        /// <summary>
        /// ClipVideo multiplies the two marker positions it receives by this factor before
        /// comparing them with the pixel spans; it starts at 1, so positions are taken as they are.
        /// </summary>
        private double _slider_Magnification = 1;
        
        /// <summary>
        /// 每格占的像素
        /// </summary>
        public double Dial_Cell_S
        {
            // Seconds are pixels divided by this value and pixels are seconds times it, so it
            // works as timeline pixels per second; a zero value would make every division here
            // meaningless.
            get;
            set;
        }

        /// <summary>
        /// 视频进度位置存储
        /// </summary>
        public Dictionary<string, List<int>> VideoThumbPosition
        {
            // Keyed by the video's full path. Index 0 is the start pixel and index 1 the end pixel
            // of the clip on the timeline; ClipVideo writes a new entry as {0, width}.
            get;
            set;
        } = new Dictionary<string, List<int>>();

        /// <summary>
        /// 音频进度位置存储
        /// </summary>
        public Dictionary<string, List<int>> AudioThumbPosition
        {
            // Keyed by the audio file's full path. Index 0 and 1 are the start and end pixels, and
            // index 3 is a playing flag (1 when its player was started for the current span), so
            // each list needs at least four entries.
            get;
            set;
        } = new Dictionary<string, List<int>>();

        /// <summary>
        /// 字幕进度位置存储
        /// </summary>
        public Dictionary<string, List<int>> SubThumbPosition
        {
            // Keyed by the subtitle's Index as a string. Index 0 and 1 are the start and end
            // pixels, and index 2 is 1 while the subtitle is shown on the video, 0 otherwise.
            get;
            set;
        } = new Dictionary<string, List<int>>();
        /// <summary>
        /// 音频播放器组
        /// </summary>
        public List<MediaElement> AudioMedia { get; set; } = new List<MediaElement>();

        /// <summary>
        /// 临时播放器
        /// </summary>
        public MediaElement TempMedia { get; set; } = new MediaElement();

        /// <summary>
        /// Stored as a percentage; players take 0 to 1, so 50 becomes 0.5. A player that is not
        /// open is left alone and receives the level from Value_MediaOpened instead.
        /// </summary>
        private int _videoVolue = 100;
        /// <summary>
        /// 视频播放器声音
        /// </summary>
        public int VideoVolue { get { return _videoVolue; } set { Set(ref _videoVolue, value); RaisePropertyChanged(() => VideoVolue); if (MyMediaElement != null && MyMediaElement.IsOpen) MyMediaElement.Volume = value * 0.01; } }

        private ObservableCollection<VideoStateItem> _videoList = new ObservableCollection<VideoStateItem>();

        /// <summary>
        /// 接受切割后的视频
        /// </summary>
        public ObservableCollection<VideoStateItem> VideoList { get { return _videoList; } set { _videoList = value; RaisePropertyChanged(() => VideoList); } }


        /// <summary>
        /// Start and end of the subtitle being edited; AddSubMethod refuses a start later than the
        /// end and resets both to zero after adding.
        /// </summary>
        private TimeSpan startTimeSpan = TimeSpan.Zero;
        [CustomTimeSpanAttribut]
        public TimeSpan StartTimeSpan
        {
            get { return startTimeSpan; }
            set { Set(ref startTimeSpan, value); }
        }

        private TimeSpan endTimeSpan = TimeSpan.Zero;
        [CustomTimeSpanAttribut]
        public TimeSpan EndTimeSpan
        {
            get { return endTimeSpan; }
            set { Set(ref endTimeSpan, value); }
        }

        /// <summary>
        /// Default white, and AddSubMethod sets it back to white after each added subtitle; its
        /// string form is what a subtitle stores as Foreground.
        /// </summary>
        private SolidColorBrush textColor = new SolidColorBrush(Colors.White);
        public SolidColorBrush TextColor
        {
            get { return textColor; }
            set { Set(ref textColor, value); }
        }

        /// <summary>
        /// The constructor sets this to 36, the same size AddSubMethod restores after adding a
        /// subtitle.
        /// </summary>
        private double fontSize;
        public double FontSize
        {
            get { return fontSize; }
            set { Set(ref fontSize, value); }
        }
        public List<double> fontSizes;
        public List<double> FontSizes
        {
            get { return fontSizes; }
            set { Set(ref fontSizes, value); }
        }
        /// <summary>
        /// Copied into the next subtitle and cleared after an add, so the text box starts empty for
        /// the next one.
        /// </summary>
        private string subtitleText;
        public string SubtitleText
        {
            get { return subtitleText; }
            set { Set(ref subtitleText, value); RaisePropertyChanged(() => SubtitleText); }
        }
        /// <summary>
        /// Copied into each added or edited subtitle as its alignment.
        /// </summary>
        private SubtitleAlignmentEnumModel currentEnumModel;
        public SubtitleAlignmentEnumModel CurrentEnumModel
        {
            get { return currentEnumModel; }
            set { Set(ref currentEnumModel, value); }
        }


        /// <summary>
        /// Each Index in this list is unique when added through AddSubMethod, and its string form
        /// is the key used by SubThumbPosition and by view messages.
        /// </summary>
        private ObservableCollection<SubtitleModel> subtitleModels;
        public ObservableCollection<SubtitleModel> SubtitleModels
        {
            get { return subtitleModels; }
            set { Set(ref subtitleModels, value); }
        }
        #endregion

        #region 进度条拖动
        /// <summary>
        /// Each read of these properties builds a new command. A drag runs down, move, up in that
        /// order: down pauses and blocks position updates, move seeks the player, up seeks once
        /// more and lifts the block.
        /// </summary>
        public RelayCommand<string> ThumbDownCmd
        {
            get
            {
                return new RelayCommand<string>(ThumbDownMethod);
            }
        }
        public RelayCommand<string> ThumbMoveCmd
        {
            get
            {
                return new RelayCommand<string>(ThumbMoveMethod);
            }
        }
        public RelayCommand<string> ThumbUpCmd
        {
            get
            {
                return new RelayCommand<string>(ThumbUpMethod);
            }

        }
        #endregion
 

        #region 添加视频文件
        /// <summary>
        /// Takes the paths directly and sends them through the same video and audio split that the
        /// file dialog uses.
        /// </summary>
        public RelayCommand<string[]> AddFileCmd
        {
            get
            {
                return new RelayCommand<string[]>(AddFileMethod);
            }
        }


        /// <summary>
        /// The parameter must be a JoinFileInfoModel from the video list; anything else is ignored.
        /// </summary>
        public RelayCommand<object> PlayVideoInListCommand
        {
            get
            {
                return new RelayCommand<object>(PlayVideoInListMethod);
            }
        }


        public RelayCommand<object> DeleteVideoInListCommand
        {
            get
            {
                return new RelayCommand<object>(DeleteVideoInListMethod);
            }
        }
        #endregion

        #region 视频预览
        public RelayCommand AddVideoCmd
        {
            get
            {
                return new RelayCommand(AddVideoMethod);
            }
        }
        public RelayCommand AddAudioCmd
        {
            get
            {
                return new RelayCommand(AddAudioMethod);
            }
        }

        public RelayCommand PlayVideoCmd
        {
            get
            {
                return new RelayCommand(PlayVideoMethod);
            }
        }
        public RelayCommand PreviouVideoCommand
        {
            get
            {
                return new RelayCommand(PreviouVideoMethod);
            }
        }

        public RelayCommand NextVideoCommand
        {
            get
            {
                return new RelayCommand(NextVideoMethod);
            }
        }
        public RelayCommand PauseVideoCmd
        {
            get
            {
                return new RelayCommand(PauseVideoMethod);
            }
        }
        /// <summary>
        /// The chosen audio item is played through the main player, not through its own player in
        /// AudioMedia.
        /// </summary>
        public RelayCommand<object> PlayAudioInListCommand
        {
            get
            {
                return new RelayCommand<object>(PlayAudioInListMethod);
            }
        }


        public RelayCommand<object> DeleteAudioInListCommand
        {
            get
            {
                return new RelayCommand<object>(DeleteAudioInListMethod);
            }
        }

        /// <summary>
        /// Expects a List&lt;object&gt; holding two doubles, the start and end marker positions.
        /// </summary>
        public RelayCommand<object> ClipCommand
        {
            get
            {
                return new RelayCommand<object>(ClipVideo);
            }
        }
        public RelayCommand DeleteCommand
        {
            get
            {
                return new RelayCommand(DeleteVideoMethod);
            }
        }
        #endregion
        #region 添加字幕
        /// <summary>
        /// The parameter is "Add" for a new subtitle, or the Index of an existing subtitle written
        /// as a string to replace it.
        /// </summary>
        public RelayCommand<string> SubCommand
        {
            get
            {
                return new RelayCommand<string>(AddSubMethod);
            }
        }
        #endregion
        #region 导出
        /// <summary>
        /// The bool parameter is not read; the export is awaited inside an async lambda, so the
        /// command returns before the dialog closes.
        /// </summary>
        public RelayCommand<bool> ExportCommand
        {
            get
            {
                return new RelayCommand<bool>(async _ => { await ExportJoinMethod(); });

            }
        }

        #endregion
        #region 构造函数
        public EditVideoViewModel(FrameNavigationService navigationService)
        {
            // Temp files are written under a WMTemp folder inside the user's Personal (Documents)
            // folder.
            TempFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            _navigationService = navigationService;
            Mp4FileList = new ObservableCollection<JoinFileInfoModel>();
            Mp3FileList = new ObservableCollection<JoinFileInfoModel>();
            SubtitleModels = new ObservableCollection<SubtitleModel>();
            FontSizes = new List<double>();
            // Only even sizes are kept: 10, 12, … 70, which is 31 values.
            for (int i = 10; i < 72; i++)
            {
                if (i % 2 == 0)
                {
                    FontSizes.Add(i);
                }
            }

            // Entry 13 is 10 + 13 * 2 = 36, matching the size AddSubMethod restores.
            FontSize = FontSizes[13];

            // The view reports whether the mouse is down on a thumb; audio playback is skipped
            // while it is.
            Messenger.Default.Register<object>(this, "ThumbMouseMoving", (o) => {
                IsMouseMoving = (bool)o;
                // All is used only to visit every entry; the lambda always returns true so no
                // entry is skipped. Clearing index 3 makes each audio player be sought and started
                // again once the drag ends.
                AudioThumbPosition.All(x =>
                {
                    x.Value[3] = 0;
                    
                    return true;
                });
                
            });
        }
        #endregion
        #region 方法
        private void Value_MediaOpened(object sender, MediaOpenedEventArgs e)
        {
            
            // The main player and every audio player share one volume level taken from VideoVolue,
            // e.g. 80 becomes 0.8.
            MyMediaElement.Volume = VideoVolue * 0.01;
            foreach (MediaElement element in AudioMedia)
            {
                element.Volume = VideoVolue * 0.01;
            }
        }

        /// <summary>
        /// Turns the main player's position into a timeline position while no drag is in progress,
        /// then shows or hides subtitles and plays or pauses the audio tracks under the playhead.
        /// </summary>
        private async void MyMediaElement_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // MediaPlayElement当前时间
            if (!isSlidePreview)
            {
                // e.Position is the time inside the current file, not on the timeline; the clip's
                // own start is added below.
                CurrentTime = e.Position;
                double start_left = 0;
                // Same timeline length as CurrentPointerTime, e.g. (60 + 10) * 2 = 140 s.
                double TotalTimeSeconds = ((VideoTotalTime > AudioTotalTime ? VideoTotalTime.TotalSeconds : AudioTotalTime.TotalSeconds) + 10) * 2;
                // Only names whose last dot part is exactly lower-case "mp4" pass; imported videos
                // are played from temp copies whose names end in ".mp4". Other files leave the
                // percent and subtitles untouched.
                if (CurrentPlayVideo != null && VideoThumbPosition.Count > 0 && string.Equals(CurrentPlayVideo.Name.Split('.').Last(), "mp4"))
                {
                    // The clip's start in seconds, e.g. a start of 300 px with 10 px per second is
                    // 30 s.
                    start_left = VideoThumbPosition[CurrentPlayVideo.FullPath][0] / Dial_Cell_S;
                    // With a 30 s start, 5 s into the clip and a 140 s timeline: (5 + 30) / 140 =
                    // 0.25.
                    CurrentTimePrecent = (CurrentTime.TotalSeconds + start_left) / (TotalTimeSeconds);
                    // Each subtitle compares its pixel span with the playhead pixel, here (5 + 30)
                    // * 10 = 350; a hidden subtitle whose span contains it is shown and flagged 1.
                    foreach (var item in SubThumbPosition)
                    {
                        if (item.Value[0] < ((CurrentTime.TotalSeconds + start_left) * Dial_Cell_S) && item.Value[2] == 0)
                        {
                            if (item.Value[1] > ((CurrentTime.TotalSeconds + start_left) * Dial_Cell_S))
                            {
                                Messenger.Default.Send<object>(SubtitleModels.First(x => x.Index.ToString() == item.Key), "ShaderSubChanged");
                                item.Value[2] = 1;
                                continue;
                            }
                        }
                        // A shown subtitle whose end lies before the playhead is hidden and
                        // flagged 0.
                        if (item.Value[2] == 1)
                        {
                            if (item.Value[1] < ((CurrentTime.TotalSeconds + start_left) * Dial_Cell_S))
                            {
                                Messenger.Default.Send<object>(SubtitleModels.First(x => x.Index.ToString() == item.Key), "ShaderSubDisappear");
                                item.Value[2] = 0;
                                continue;
                            }
                        }
                        // A shown subtitle whose start lies after the playhead, as after a seek
                        // backwards, is hidden too.
                        if (item.Value[0] > ((CurrentTime.TotalSeconds + start_left) * Dial_Cell_S) && item.Value[2] == 1)
                        {
                            Messenger.Default.Send<object>(SubtitleModels.First(x => x.Index.ToString() == item.Key), "ShaderSubDisappear");
                            item.Value[2] = 0;
                        }
                    }
                }

                // AudioMediaElement2，当开始时间小于当前时间，且当前时间小于结束时间，进行播放
                if (!IsMouseMoving)
                {
                    // Audio is positioned by the timeline percent, so it follows whichever clip is
                    // playing.
                    foreach (var item in AudioThumbPosition)
                    {
                        // Each key in AudioThumbPosition must have a player whose Source matches
                        // it, or First throws.
                        var AudioItem = AudioMedia.Where(x => object.Equals(x.Source, item.Key)).First();
                        // The playhead pixel inside the track's span and the flag at 0 means the
                        // track has not been started for this span yet.
                        if (item.Value[0] <= CurrentTimePrecent * TotalTimeSeconds * Dial_Cell_S && item.Value[1] >= CurrentTimePrecent * TotalTimeSeconds * Dial_Cell_S && item.Value[3] == 0)
                        {
                            // Seeks to the playhead less the track's start: a 35 s playhead and a
                            // start of 200 px at 10 px per second gives 35 − 20 = 15 s.
                            await AudioItem.Seek(TimeSpan.FromSeconds((CurrentTimePrecent * TotalTimeSeconds) - (item.Value[0]/Dial_Cell_S)));
                            await AudioItem.Play();
                            item.Value[3] = 1;
                        }
                        else if (item.Value[0] <= CurrentTimePrecent * TotalTimeSeconds * Dial_Cell_S && item.Value[1] >= CurrentTimePrecent * TotalTimeSeconds * Dial_Cell_S) { }
                        else
                        {
                            // Outside its span a track is paused and flagged 0, so it is sought
                            // again when the playhead re-enters.
                            await AudioItem.Pause();
                            item.Value[3] = 0;
                        }
                    }
                }
            }
        }

        private void MyMediaElement_MediaEnded(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// 左键按下
        /// </summary>
        /// <param name="o"></param>
        private void ThumbDownMethod(string o)
        {
            
            // Playback stops when a drag begins so the player does not move the playhead under the
            // mouse.
            if (MyMediaElement.MediaState == MediaPlaybackState.Play)
            {
                PauseVideoMethod();
            }
            // From here on PositionChanged leaves CurrentTime and the percent alone until
            // ThumbUpMethod clears this flag.
            isSlidePreview = true;
        }
        /// <summary>
        /// 左键移动
        /// </summary>
        /// <param name="o"></param>
        private void ThumbMoveMethod(string o)
        {
            // Moves are ignored unless a drag was started by ThumbDownMethod.
            if (isSlidePreview)
            {
                var video = CurrentPlayVideo;
                // "Precent" means the timeline playhead was dragged; for any other value the
                // player is sought to CurrentTime as it is already set.
                if (string.Equals(o, "Precent"))
                {
                    // The percent is rounded to two places first, e.g. 0.2537 → 0.25, then times a
                    // 140 s timeline gives 35 s.
                    CurrentTime = TimeSpan.FromSeconds(Math.Round(CurrentTimePrecent, 2) * ((VideoTotalTime > AudioTotalTime ? VideoTotalTime.TotalSeconds : AudioTotalTime.TotalSeconds) + 10) * 2);
                    // The playhead gives the timeline's time: the video placed under it (else the
                    // current one) is sought at that time less the video's start, when the
                    // timeline holds a place for it.
                    var at = CurrentTime.TotalSeconds * Dial_Cell_S;
                    video = Mp4FileList.FirstOrDefault(x => VideoThumbPosition[x.FullPath][0] <= at && at <= VideoThumbPosition[x.FullPath][1]) ?? CurrentPlayVideo;
                    if (video != null && VideoThumbPosition.ContainsKey(video.FullPath)) CurrentTime -= TimeSpan.FromSeconds(VideoThumbPosition[video.FullPath][0] / Dial_Cell_S);
                }
                // The player is reopened only when the playhead moved onto a different video than
                // the one playing.
                var open = video != null && video != CurrentPlayVideo;
                if (open) CurrentPlayVideo = video;
                // Runs off the UI thread; the open finishes before the seek so the seek applies to
                // the new file.
                Task.Run(async () =>
                {
                    if (open) await MyMediaElement.Open(new Uri(video.FullPath));
                    await MyMediaElement.Seek(CurrentTime);
                });
            }
        }
        /// <summary>
        /// 左键松开
        /// </summary>
        /// <param name="o"></param>
        private void ThumbUpMethod(string o)
        {
            // isSlidePreview is cleared only after the final seek completes, so position events
            // from the old place cannot overwrite the dragged time.
            Task.Run(async () => 
            { 
                await MyMediaElement.Seek(CurrentTime); 
                isSlidePreview = false;
            });
        }
        /// <summary>
        /// 立即清除
        /// </summary>
        public void Clear()
        {
            // Empties both lists, the video and subtitle spans, and the subtitles, and closes
            // every audio player before dropping them.
            Mp3FileList.Clear();
            Mp4FileList.Clear();
            SubThumbPosition.Clear();
            VideoThumbPosition.Clear();
            foreach (MediaElement item in AudioMedia)
            {
                item.Close();
            }
            AudioMedia.Clear();
            SubtitleModels.Clear();
            // The player is disposed and set to null; the setter then raises the change without
            // wiring handlers.
            MyMediaElement?.Dispose();
            MyMediaElement = null;
        }
        /// <summary>
        /// 导出视频
        /// </summary>

        private async Task ExportJoinMethod()
        {
            // Playback is paused before the export dialog opens.
            PauseVideoMethod();

            var result = await Dialog.Show<ExportVideoControl>().Initialize<ExportVideoModel>(vm => 
            {
                // The export rewrites its items (padded and transcoded copies), so it gets copies.
                vm.ComplexVideo = Mp4FileList.Select(x => new JoinFileInfoModel { Id = x.Id, Name = x.Name, Path = x.Path, FullPath = x.FullPath, FileSize = x.FileSize, TotalTime = x.TotalTime, FirstFrame = x.FirstFrame }).ToList();
                // These two lists are new lists but hold the same subtitle and audio objects as
                // this view model.
                vm.ComplexSubtitle = SubtitleModels.ToList();
                vm.ComplexAudio = Mp3FileList.ToList();
                vm.ComplexExport = true;
            }).GetResultAsync<string>();
        }
        /// <summary>
        /// 选择视频文件
        /// </summary>
        private void AddVideoMethod()
        {
            // Only one file can be picked; it goes through AddFileMethod, which splits it into a
            // video-only and an audio-only temp file.
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "视频文件|;*.mp4;*.avi;*.mkv";

            dialog.Multiselect = false;
            if (dialog.ShowDialog() == true)
            {
                // FileNames holds the single chosen path because Multiselect is off.
                AddFileMethod(dialog.FileNames);
            }

        }
        /// <summary>
        /// 选择音频文件
        /// </summary>
        private async void AddAudioMethod()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "音频文件|;*.mp3;*.aac";

            dialog.Multiselect = false;
            if (dialog.ShowDialog() == true)
            {
                // The busy overlay is shown before the work leaves the UI thread and hidden in the
                // finally block below.
                App.Locator.Main.Waiting = true;
                await Task.Run(async () =>
                {

                    try
                    {
                        await AddAudioFile(dialog.FileNames);
                    }
                    finally
                    {
                        App.Locator.Main.Waiting = false;
                        // Mp4FileList is sent as the payload even though audio changed; the
                        // timeline redraws from this message.
                        Messenger.Default.Send<object>(Mp4FileList, "FileChanged");
                    }

                });
            }

        }
        
        /// <summary>
        /// 添加视频文件
        /// </summary>
        /// <param name="FileFullNames">文件地址</param>
        private void AddFileMethod(string[] FileFullNames)
        {
            // Null or empty input does nothing. The work runs on a task that is not awaited, so
            // this method returns before the files are imported.
            if (FileFullNames?.Length > 0)
            {
                App.Locator.Main.Waiting = true;
                List<string> VideoFile = new List<string>();
                List<string> AudioFile = new List<string>();
                Task.Run(async () => 
                {
                    // The busy overlay ends and the timeline is redrawn even when an import step throws.
                    try
                    {
                        foreach (var fileName in FileFullNames)
                        {
                            var info = new FileInfo(fileName);
                            // For "clip.avi" the temp files are WMTemp\clip.avi.mp4 and
                            // WMTemp\clip.avi.aac; the full original name is kept before the new
                            // extension.
                            var videoPath = TempFolder + "\\WMTemp\\" + info.Name + ".mp4";

                            if (!Directory.Exists(TempFolder + "\\WMTemp\\Video")) Directory.CreateDirectory(TempFolder + "\\WMTemp\\Video");

                            if (File.Exists(videoPath)) { File.Delete(videoPath); }
                            // Copies the video stream as it is and drops audio, so no re-encoding
                            // of the picture takes place.
                            var exportArgs = $"-i \"{fileName}\" -vcodec copy -an \"{videoPath}\"";
                            tokenSource = new CancellationTokenSource();
                            _ = new CmdHelper(exportArgs,
                            (time) =>
                            {
                            }, tokenSource);
                            VideoFile.Add(videoPath);

                            var audioPath = TempFolder + "\\WMTemp\\" + info.Name + ".aac";
                            if (!Directory.Exists(TempFolder + "\\WMTemp\\Audio")) Directory.CreateDirectory(TempFolder + "\\WMTemp\\Audio");
                            if (File.Exists(audioPath)) { File.Delete(audioPath); }
                            // Re-encodes only the audio track to AAC and drops the picture.
                            var exportAudioArgs = $"-i \"{fileName}\" -acodec aac -vn \"{audioPath}\"";
                            tokenSource = new CancellationTokenSource();
                            _ = new CmdHelper(exportAudioArgs,
                            (time) =>
                            {
                            }, tokenSource);
                            // A video with no sound gives no audio file.
                            if (File.Exists(audioPath)) AudioFile.Add(audioPath);
                        }
                        // Videos are added before audio so the paired .mp4 exists when
                        // AddAudioFile looks it up to take the track's duration.
                        await AddVideoFile(VideoFile.ToArray());
                        await AddAudioFile(AudioFile.ToArray());
                    }
                    finally
                    {
                        Messenger.Default.Send<object>(Mp4FileList, "FileChanged");
                        App.Locator.Main.Waiting = false;
                    }
                });
            }
        }

        /// <summary>
        /// 添加视频 并显示
        /// </summary>
        private async Task AddVideoFile(string[] FileFullNames)
        {
            // Adds video files to the list: checks for duplicates and the non-VIP length limit,
            // reads durations, makes first and last frame pictures, opens the first file if
            // nothing is loaded, and sums the total time.
            if (FileFullNames?.Length > 0)
            {
                // Any path already in the list stops the whole batch after the message; none of
                // the files are added.
                foreach (var item in Mp4FileList)
                {
                    if (FileFullNames.Contains(item.FullPath))
                    {
                        Application.Current.Dispatcher.Invoke(() => { MessageBoxWindow.ShowDialog("ImportVideoExist", Application.Current.MainWindow, MsgBoxType.YesOrNo); });
                        return;
                    }
                }
                // Windows Media Player is used only to read durations for the length check.
                WindowsMediaPlayer mediaPlayer = new WindowsMediaPlayer();

                if(!App.Locator.Main.IsVIP)
                foreach (var item in FileFullNames)
                {
                    // new TimeSpan(0, 9, 59) is 599 s, so a 9:59 file passes and a 10:00 file
                    // stops the whole batch for non-VIP users.
                    if (TimeSpan.FromSeconds(mediaPlayer.newMedia(item).duration) > new TimeSpan(0,9,59))
                    {
                        mediaPlayer.close();
                        bool isGotoVip = false;
                        Application.Current.Dispatcher.Invoke(() => { isGotoVip = MessageBoxWindow.ShowDialog("NotVipMsg", Application.Current.MainWindow, MsgBoxType.YesOrNo).Value; });
                        if(isGotoVip)
                        {
                            App.Locator.Main.VIPMethod();
                        }
                        return;
                    }
                    mediaPlayer.close();
                }

                // Reset here and summed again over the whole list at the end, so earlier files are
                // counted too.
                VideoTotalTime = TimeSpan.Zero;
                for (var i = 0; i < FileFullNames.Length; i++)
                {
                    var info = new FileInfo(FileFullNames[i]);
                    ImageSource imageSource = null;
                    TimeSpan timeSpan = new TimeSpan();

                    // TempMedia is opened only to read the natural duration, and closed again
                    // right after.
                    await TempMedia.Open(new Uri(FileFullNames[i]));

                    // The list is bound to the view, so items are added on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Mp4FileList.Add(new JoinFileInfoModel
                        {
                            Id = i,
                            Name = info.Name,
                            Path = info.DirectoryName,
                            FullPath = info.FullName,
                            FileSize = info.Length,
                            TotalTime = TempMedia.NaturalDuration.Value
                        });
                        // Kept outside the dispatcher call for the end-frame time below.
                        timeSpan = TempMedia.NaturalDuration.Value;
                    });
                    await TempMedia.Close();

                    var firstFramePath = TempFolder + "\\WMTemp\\" + info.Name + ".png";
                    if (!Directory.Exists(TempFolder + "\\WMTemp")) Directory.CreateDirectory(TempFolder + "\\WMTemp");

                    if (File.Exists(firstFramePath)) { File.Delete(firstFramePath); }
                    // Grabs one frame at the one-second mark as the list thumbnail.
                    var exportArgs = $"-ss 00:00:01 -i \"{info.FullName}\" -vframes 1 \"{firstFramePath}\"";
                    tokenSource = new CancellationTokenSource();
                    _ = new CmdHelper(exportArgs,
                    (time) =>
                    {
                    }, tokenSource);
                    // The picture is read straight after the job starts, so the frame file must
                    // exist once the CmdHelper constructor returns.
                    imageSource = new System.Drawing.Bitmap(firstFramePath).ChangeBitmapToImageSource();
                    // Freezing lets the picture made on this worker thread be used by the UI
                    // thread.
                    imageSource.Freeze();

                    var endFramePath = TempFolder + "\\WMTemp\\" + info.Name + "end.png";
                    if (!Directory.Exists(TempFolder + "\\WMTemp")) Directory.CreateDirectory(TempFolder + "\\WMTemp");

                    if (File.Exists(endFramePath)) { File.Delete(endFramePath); }
                    // One second before the end: a 65 s clip gives -ss 00:01:04.
                    var endFrameArgs = $"-ss {timeSpan - TimeSpan.FromSeconds(1)} -i \"{info.FullName}\" -vframes 1 \"{endFramePath}\"";
                    tokenSource = new CancellationTokenSource();
                    _ = new CmdHelper(endFrameArgs,
                    (time) =>
                    {
                    }, tokenSource);

                    // The new item is found by full path, so the pictures go to the entry just
                    // added for this file.
                    foreach (JoinFileInfoModel item in Mp4FileList)
                    {
                        if (string.Equals(item.FullPath, info.FullName))
                        {
                            item.FirstFrame = imageSource;
                            item.FirstFramePath = firstFramePath;
                            item.EndFramePath = endFramePath;
                        }
                    }

                    JointListCount += 1;
                    // Each import puts the playhead back to the start of the timeline.
                    CurrentTimePrecent = 0;
                }
                // Only an empty player opens a file; the first list item, which may be an older
                // one, is marked as playing.
                if (MyMediaElement != null && MyMediaElement.Source == null)
                {
                    await MyMediaElement.Open(new Uri(Mp4FileList[0].FullPath));
                    Mp4FileList[0].States = MediaStates.Playing;
                    CurrentPlayVideo = Mp4FileList[0];
                }
                // Ids are renumbered to list positions here, which play, previous and next rely on
                // when indexing the list.
                for (int j = 0; j < Mp4FileList.Count; j++)
                {
                    VideoTotalTime += Mp4FileList[j].TotalTime;
                    Mp4FileList[j].Id = j;
                }

            }

        }

        /// <summary>
        /// Repeats the steps of AddVideoFile for the file ClipVideo cuts, including the duplicate
        /// check and non-VIP length limit.
        /// </summary>
        private async Task ClipVideoFile(string[] FileFullNames)
        {
            if (FileFullNames?.Length > 0)
            {
                foreach (var item in Mp4FileList)
                {
                    if (FileFullNames.Contains(item.FullPath))
                    {
                        Application.Current.Dispatcher.Invoke(() => { MessageBoxWindow.ShowDialog("ImportVideoExist", Application.Current.MainWindow, MsgBoxType.YesOrNo); });
                        return;
                    }
                }
                WindowsMediaPlayer mediaPlayer = new WindowsMediaPlayer();

                if (!App.Locator.Main.IsVIP)
                    foreach (var item in FileFullNames)
                    {
                        if (TimeSpan.FromSeconds(mediaPlayer.newMedia(item).duration) > new TimeSpan(0, 9, 59))
                        {
                            mediaPlayer.close();
                            bool isGotoVip = false;
                            Application.Current.Dispatcher.Invoke(() => { isGotoVip = MessageBoxWindow.ShowDialog("NotVipMsg", Application.Current.MainWindow, MsgBoxType.YesOrNo).Value; });
                            if (isGotoVip)
                            {
                                App.Locator.Main.VIPMethod();
                            }
                            return;
                        }
                        mediaPlayer.close();
                    }
                // The total is rebuilt over the whole list below, after the clipped file is added.
                VideoTotalTime = TimeSpan.Zero;
                for (var i = 0; i < FileFullNames.Length; i++)
                {
                    var info = new FileInfo(FileFullNames[i]);
                    ImageSource imageSource = null;
                    TimeSpan timeSpan = new TimeSpan();

                    await TempMedia.Open(new Uri(FileFullNames[i]));

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Mp4FileList.Add(new JoinFileInfoModel
                        {
                            Id = i,
                            Name = info.Name,
                            Path = info.DirectoryName,
                            FullPath = info.FullName,
                            FileSize = info.Length,
                            TotalTime = TempMedia.NaturalDuration.Value
                        });
                        timeSpan = TempMedia.NaturalDuration.Value;
                    });
                    await TempMedia.Close();

                    var firstFramePath = TempFolder + "\\WMTemp\\" + info.Name + ".png";
                    if (!Directory.Exists(TempFolder + "\\WMTemp")) Directory.CreateDirectory(TempFolder + "\\WMTemp");

                    if (File.Exists(firstFramePath)) { File.Delete(firstFramePath); }
                    var exportArgs = $"-ss 00:00:01 -i \"{info.FullName}\" -vframes 1 \"{firstFramePath}\"";
                    tokenSource = new CancellationTokenSource();
                    _ = new CmdHelper(exportArgs,
                    (time) =>
                    {
                    }, tokenSource);
                    imageSource = new System.Drawing.Bitmap(firstFramePath).ChangeBitmapToImageSource();
                    imageSource.Freeze();

                    var endFramePath = TempFolder + "\\WMTemp\\" + info.Name + "end.png";
                    if (!Directory.Exists(TempFolder + "\\WMTemp")) Directory.CreateDirectory(TempFolder + "\\WMTemp");

                    if (File.Exists(endFramePath)) { File.Delete(endFramePath); }
                    var endFrameArgs = $"-ss {timeSpan - TimeSpan.FromSeconds(1)} -i \"{info.FullName}\" -vframes 1 \"{endFramePath}\"";
                    tokenSource = new CancellationTokenSource();
                    _ = new CmdHelper(endFrameArgs,
                    (time) =>
                    {
                    }, tokenSource);

                    foreach (JoinFileInfoModel item in Mp4FileList)
                    {
                        if (string.Equals(item.FullPath, info.FullName))
                        {
                            item.FirstFrame = imageSource;
                            item.FirstFramePath = firstFramePath;
                            item.EndFramePath = endFramePath;
                        }
                    }

                    JointListCount += 1;
                    CurrentTimePrecent = 0;
                }
                // After ClipVideo closes the player, a Source that is null makes the first list
                // item play here.
                if (MyMediaElement != null && MyMediaElement.Source == null)
                {
                    await MyMediaElement.Open(new Uri(Mp4FileList[0].FullPath));
                    Mp4FileList[0].States = MediaStates.Playing;
                    CurrentPlayVideo = Mp4FileList[0];
                }
                for (int j = 0; j < Mp4FileList.Count; j++)
                {
                    VideoTotalTime += Mp4FileList[j].TotalTime;
                    Mp4FileList[j].Id = j;
                }

            }

        }

        /// <summary>
        /// 添加音频文件 并显示
        /// </summary>
        private async Task AddAudioFile(string[] FileFullNames)
        {
            // Adds audio files: checks duplicates and the non-VIP limit, turns MP3 into AAC, reads
            // durations, draws a waveform picture, then opens one player per added file.
            if (FileFullNames?.Length > 0)
            {
                foreach (var item in Mp3FileList)
                {
                    if (FileFullNames.Contains(item.FullPath))
                    {
                        Application.Current.Dispatcher.Invoke(() => { MessageBoxWindow.ShowDialog("ImportVideoExist", Application.Current.MainWindow, MsgBoxType.YesOrNo); });
                        return;
                    }
                }
                WindowsMediaPlayer mediaPlayer = new WindowsMediaPlayer();

                if (!App.Locator.Main.IsVIP)
                    foreach (var item in FileFullNames)
                    {
                        if (TimeSpan.FromSeconds(mediaPlayer.newMedia(item).duration) > new TimeSpan(0, 9, 59))
                        {
                            mediaPlayer.close();
                            bool isGotoVip = false;
                            Application.Current.Dispatcher.Invoke(() => { isGotoVip = MessageBoxWindow.ShowDialog("NotVipMsg", Application.Current.MainWindow, MsgBoxType.YesOrNo).Value; });
                            if (isGotoVip)
                            {
                                App.Locator.Main.VIPMethod();
                            }
                            return;
                        }
                        mediaPlayer.close();
                    }

                // Reset here and summed over the whole list at the end.
                AudioTotalTime = TimeSpan.Zero;
                for (var i = 0; i < FileFullNames.Length; i++)
                {
                    var info = new FileInfo(FileFullNames[i]);
                    var strs = info.Name.Split('.');
                    var lastStr = strs.Last();
                    // The extension test ignores case, so "Song.MP3" is converted too.
                    if (string.Equals(lastStr.ToLower(), "mp3"))
                    {
                        var aacPath = TempFolder + "\\WMTemp\\Audio\\" + info.Name + ".aac";
                        if (!Directory.Exists(TempFolder + "\\WMTemp\\Audio")) Directory.CreateDirectory(TempFolder + "\\WMTemp\\Audio");
                        if (File.Exists(aacPath)) { File.Delete(aacPath); }
                        // For "song.mp3" the output is WMTemp\Audio\song.mp3.aac; -y overwrites an
                        // existing file.
                        var exportMp3Args = $"-i \"{info.FullName}\" -acodec aac -strict experimental -y \"{aacPath}\"";
                        tokenSource = new CancellationTokenSource();
                        _ = new CmdHelper(exportMp3Args,
                        (time) =>
                        {
                        }, tokenSource);
                        // From here on the item points at the AAC copy, not the chosen MP3.
                        info = new FileInfo(aacPath);
                    }
                    ImageSource imageSource = null;

                    var Duration = TimeSpan.Zero;
                    // An audio track taken from a video uses that video's length: for
                    // "clip.avi.aac" the name without extension is "clip.avi", so
                    // WMTemp\clip.avi.mp4 is measured.
                    if (File.Exists(TempFolder + "\\WMTemp\\" + Path.GetFileNameWithoutExtension(TempFolder + "\\WMTemp\\" + info.Name) + ".mp4"))
                    {
                        Duration = TimeSpan.FromSeconds(mediaPlayer.newMedia(TempFolder + "\\WMTemp\\" + Path.GetFileNameWithoutExtension(TempFolder + "\\WMTemp\\"+info.Name)+ ".mp4").duration);
                    }
                    else
                        Duration = TimeSpan.FromSeconds(mediaPlayer.newMedia(FileFullNames[i]).duration);
                    // The list is bound to the view, so the item is added on the UI thread.
                    Application.Current.Dispatcher.Invoke(() => 
                    {
                        Mp3FileList.Add(new JoinFileInfoModel
                        {
                            Id = i,
                            Name = info.Name,
                            Path = info.DirectoryName,
                            FullPath = info.FullName,
                            FileSize = info.Length,
                            TotalTime = Duration
                        });
                    });
                    mediaPlayer.close();

                    // The waveform picture goes to WMTemp\Audio\Wave and is named after the file,
                    // e.g. song.mp3.aac.png.
                    var wavePath = TempFolder + "\\WMTemp\\Audio\\Wave\\" + info.Name + ".png";
                    if (!Directory.Exists(TempFolder + "\\WMTemp\\Audio\\Wave")) Directory.CreateDirectory(TempFolder + "\\WMTemp\\Audio\\Wave");
                    if (File.Exists(wavePath)) { File.Delete(wavePath); }
                    // Draws the whole track's waveform into one 720 by 180 picture.
                    var exportArgs = $"-i \"{info.FullName}\" -filter_complex \"showwavespic=s=720*180\" -frames:v 1 \"{wavePath}\"";
                    tokenSource = new CancellationTokenSource();
                    _ = new CmdHelper(exportArgs,
                    (time) =>
                    {
                    }, tokenSource);
                    imageSource = new System.Drawing.Bitmap(wavePath).ChangeBitmapToImageSource();
                    imageSource.Freeze();

                    foreach (JoinFileInfoModel item in Mp3FileList)
                    {
                        if (string.Equals(item.FullPath, info.FullName))
                        {
                            item.FirstFrame = imageSource;
                        }
                    }

                    JointListCount += 1;
                }
                // Players are created on the UI thread; awaiting the returned task waits until
                // every new player is open.
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    // The new items are the last ones: a list that had 2 items and got 3 more
                    // skips 2 and opens the 3 new ones.
                    foreach (var added in Mp3FileList.Skip(Mp3FileList.Count - FileFullNames.Length).ToList())
                    {
                        MediaElement AudioItem = new MediaElement();
                        await AudioItem.Open(new Uri(added.FullPath));
                        AudioMedia.Add(AudioItem);
                    }
                });

                // Only the first audio item's state is set, and only to stopped.
                Mp3FileList[0].States = MediaStates.Stoped;

                // Ids follow list positions for PlayAudioInListMethod, and the audio total is the
                // sum of all tracks.
                for (int j = 0; j < Mp3FileList.Count; j++)
                {

                    AudioTotalTime += Mp3FileList[j].TotalTime;
                    Mp3FileList[j].Id = j;


                }

            }
        }
        /// <summary>
        /// 视频列表中的点击事件
        /// </summary>
        /// <param name="o"></param>
        private void PlayVideoInListMethod(object o)
        {
            // Switching happens only when the player already has a file; choosing the item already
            // playing does nothing.
            if (o != null && o is JoinFileInfoModel item)
            {
                if (CurrentPlayVideo != item)
                {
                    Task.Run(async () =>
                    {
                        if (MyMediaElement.Source != null)
                        {
                            // The item is looked up by Id, so Ids must match list positions.
                            CurrentPlayVideo = Mp4FileList[item.Id];
                            await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                            await MyMediaElement.Play();
                        }
                    });
                }
            }
        }
        /// <summary>
        /// 视频列表中的删除点击事件
        /// </summary>
        /// <param name="o"></param>
        private void DeleteVideoInListMethod(object o)
        {
            // Closes the player if the item is playing, then removes the item, renumbers Ids and
            // drops its timeline span.
            if (o != null && o is JoinFileInfoModel item)
            {
                if (item != null)
                {
                    // The pause and close run on another task while the item is removed here on
                    // the calling thread.
                    Task.Run(async () =>
                    {
                        if (Object.Equals(CurrentPlayVideo, item))
                        {
                            await MyMediaElement.Pause();
                            await MyMediaElement.Close();
                        }
                    });
                    Mp4FileList.Remove(item);
                    for (int j = 0; j < Mp4FileList.Count; j++) Mp4FileList[j].Id = j;
                    VideoThumbPosition.Remove(item.FullPath);
                    RaisePropertyChanged(() => Mp4FileList);
                    // The view redraws the timeline from this message.
                    Messenger.Default.Send<object>(Mp4FileList, "FileChanged");
                }
            }

        }
        /// <summary>
        /// 音频列表中的点击事件
        /// </summary>
        /// <param name="o"></param>
        private void PlayAudioInListMethod(object o)
        {
            // Plays an audio item in the main player; nothing happens while the player has no
            // file.
            if (o != null && o is JoinFileInfoModel item)
            {
                if (CurrentPlayVideo != item)
                {
                    Task.Run(async () =>
                    {
                        if (MyMediaElement.Source != null)
                        {
                            // Looked up by Id in the audio list, so Ids must match list positions.
                            CurrentPlayVideo = Mp3FileList[item.Id];
                            await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                            await MyMediaElement.Play();
                        }
                    });
                }
            }
        }
        /// <summary>
        /// 音频列表中的删除点击事件
        /// </summary>
        /// <param name="o"></param>
        private void DeleteAudioInListMethod(object o)
        {
            if (o != null && o is JoinFileInfoModel item)
            {
                if (item != null)
                {
                    Task.Run(async () =>
                    {
                        if (Object.Equals(CurrentPlayVideo, item))
                        {
                            await MyMediaElement.Pause();
                            await MyMediaElement.Close();
                        }
                    });
                    // The item's own player is closed before the item and its span are removed.
                    AudioMedia.Where(x => object.Equals(x.Source, item.FullPath)).FirstOrDefault()?.Close();
                    Mp3FileList.Remove(item);
                    for (int j = 0; j < Mp3FileList.Count; j++) Mp3FileList[j].Id = j;
                    AudioThumbPosition.Remove(item.FullPath);
                    RaisePropertyChanged(() => Mp3FileList);
                    Messenger.Default.Send<object>(Mp4FileList, "FileChanged");
                }
            }

        }
        /// <summary>
        /// 暂停视频
        /// </summary>
        private void PauseVideoMethod()
        {
            // Pauses the main player and every audio player off the UI thread.
            Task.Run(async () =>
            {
                if (MyMediaElement.Source != null)
                {
                    await MyMediaElement.Pause();
                }
                foreach (var item in AudioMedia)
                {
                    await item.Pause();
                }
                // Clearing the playing flags makes each audio track be sought again when playback
                // resumes.
                foreach (var item in AudioThumbPosition)
                {
                    item.Value[3] = 0;
                }
            });
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        private void PlayVideoMethod()
        {
            // Runs off the UI thread and picks one of three cases: restart from the first video,
            // resume or restart the current one, or open the first video when none is loaded.
            Task.Run(async () =>
            {
                if (MyMediaElement.Source != null)
                {
                    // At the last video with under a second left, play starts over from the first
                    // video.
                    if (CurrentPlayVideo == Mp4FileList.Last())
                    {
                        // A 30 s last clip at 29.4 s leaves 0.6 s, so playback restarts at the
                        // first video.
                        if (Mp4FileList.Last().TotalTime.TotalSeconds - CurrentTime.TotalSeconds < 1)
                        {
                            CurrentPlayVideo = Mp4FileList.First();
                            CurrentTime = TimeSpan.Zero;
                            await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                            await MyMediaElement.Seek(CurrentTime);
                            await MyMediaElement.Play();
                            return;
                        }
                    }
                    // An ended file is sought back to its start before playing again.
                    if (MyMediaElement.HasMediaEnded)
                    {
                        await MyMediaElement.Seek(TimeSpan.Zero);
                    }
                    await MyMediaElement.Play();
                }
                else if (MyMediaElement.Source == null && Mp4FileList.Count > 0)
                {
                    // An empty player with videos in the list starts at the first video.
                    CurrentPlayVideo = Mp4FileList[0];
                    await MyMediaElement.Open(new Uri(Mp4FileList[0].FullPath));
                    await MyMediaElement.Play();
                }

            });
        }
        /// <summary>
        /// 上一个视频
        /// </summary>
        private void PreviouVideoMethod()
        {
            Task.Run(async () =>
            {

                // Steps back by Id; the first video (Id 0) has no previous one, so nothing
                // happens.
                if (MyMediaElement.Source != null&&CurrentPlayVideo.Id != 0)
                {
                    CurrentPlayVideo = Mp4FileList[CurrentPlayVideo.Id - 1];
                    await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                    await MyMediaElement.Play();
                }

            });

        }
        /// <summary>
        /// 下一个视频
        /// </summary>
        private void NextVideoMethod()
        {
            Task.Run(async () =>
            {
                // Steps forward by Id; the last video (Id Count − 1) has no next one.
                if (MyMediaElement.Source != null && CurrentPlayVideo.Id != Mp4FileList.Count - 1)
                {
                    CurrentPlayVideo = Mp4FileList[CurrentPlayVideo.Id + 1];
                    await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                    await MyMediaElement.Play();
                }
            });

        }

        /// <summary>
        /// 剪辑
        /// </summary>
        /// <param name="o"></param>
        public void ClipVideo(object o)
        {

            // Cuts the part between two markers out of the one video whose span holds both, and
            // replaces that video in the list with the cut.
            var VideoFullPath = string.Empty;
            var list = o as List<object>;
            if(list!=null)
            {
                // Marker positions are scaled into timeline pixels, the same units as the spans.
                double Starter = (double)list[0] * Slider_Magnification;
                double Ender = (double)list[1] * Slider_Magnification;
                // Both markers must lie strictly inside one span and start must come before end;
                // if several spans match, the last one wins.
                foreach (var item in VideoThumbPosition)
                {
                    if (Starter > item.Value[0] && Ender < item.Value[1] && Starter < Ender)
                    {
                        VideoFullPath = item.Key;
                    }
                }
                // No matching video shows a message and cuts nothing.
                if (VideoFullPath == string.Empty)
                {
                    MessageBoxWindow.ShowDialog("VideoPointerIllegal", Application.Current.MainWindow, MsgBoxType.YesOrNo);
                    return;
                }
                // Turns timeline pixels into pixels inside the clip by subtracting its start.
                Starter -= VideoThumbPosition[VideoFullPath][0];
                Ender -= VideoThumbPosition[VideoFullPath][0];
                var SavePath = TempFolder + "\\WMTemp\\";
                var fileName = VideoFullPath.Substring(VideoFullPath.LastIndexOf('\\') + 1);
                // The new name is a yyyyMMddHHmmss timestamp plus the source extension.
                var SaveName = $"{DateTime.Now:yyyyMMddHHmmss}{fileName.Substring(fileName.LastIndexOf('.'))}";
                // Pixels become seconds: a span starting at 300 px with markers 400 and 600 at 10
                // px per second gives -ss 10 -t 20.
                var Args = $"-ss {Starter / Dial_Cell_S} -t {(Ender - Starter) / Dial_Cell_S} -accurate_seek -i \"{VideoFullPath}\" -avoid_negative_ts 1 \"{SavePath}{SaveName}\" -preset slow";
                if (!Directory.Exists(TempFolder + "\\WMTemp")) Directory.CreateDirectory(TempFolder + "\\WMTemp");

                if (File.Exists(SavePath + SaveName)) { File.Delete(SavePath + SaveName); }
                App.Locator.Main.Waiting = true;
                tokenSource = new CancellationTokenSource();
                // The cut runs off the UI thread, then the list changes go back to it.
                Task.Run(() =>
                {
                    _ = new CmdHelper(Args,
                        (time) =>
                        {
                        }, tokenSource);
                    // The list and player are changed on the UI thread.
                    Application.Current.Dispatcher.Invoke(new Func<Task>(async () =>
                    {
#pragma warning disable CS4014
                        MyMediaElement.Close();
                        Mp4FileList.Remove(Mp4FileList.First(x => string.Equals(x.FullPath, VideoFullPath)));
                        App.Locator.EditVideoVM.VideoThumbPosition.Remove(VideoFullPath);
                        // The cut gets a span starting at 0 whose width is the marker distance,
                        // e.g. 200 px.
                        App.Locator.EditVideoVM.VideoThumbPosition.Add(SavePath + SaveName, new List<int> {0, (int) (Ender-Starter) });
                        try
                        {
                            // Adds the cut through ClipVideoFile, which also renumbers Ids and
                            // rebuilds the total time.
                            await ClipVideoFile(new string[] { SavePath + SaveName });
#pragma warning restore CS4014
                        }
                        finally
                        {
                            Messenger.Default.Send<object>(Mp4FileList, "FileChanged");
                            App.Locator.Main.Waiting = false;
                        }
                    }));

                });

            }
            

        }

        /// <summary>
        /// 添加字幕
        /// </summary>
        /// <param name="value"></param>
        public void AddSubMethod(string value)
        {
            // Both add and edit refuse a start later than the end.
            if(StartTimeSpan > endTimeSpan)
            {
                MessageBoxWindow.ShowDialog("EndTimeBeforeStartTime", Application.Current.MainWindow, MsgBoxType.YesOrNo);
                return;
            }
            if (value == "Add")
            {
                // A new Index is one past the largest, so indexes 0, 1 and 4 give 5; indexes of
                // deleted subtitles are not reused.
                SubtitleModel subtitleModel = new SubtitleModel()
                {
                    Index = SubtitleModels.Count == 0 ? 0 : SubtitleModels.Max(x => x.Index) + 1,
                    Content = SubtitleText,
                    FontSize = FontSize,
                    Foreground = TextColor.ToString(),
                    StartTime = StartTimeSpan,
                    EndTime =EndTimeSpan,
                    SubtitleAlignmentEnum=CurrentEnumModel
                };
                SubtitleModels.Add(subtitleModel);
                SubtitleText = string.Empty;
                // The form goes back to size 36, white text and zero times after an add.
                FontSize = 36;
                TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
                StartTimeSpan = TimeSpan.Zero;
                EndTimeSpan = TimeSpan.Zero;
            }
            else
            {
                // The edit builds a new model with the same Index instead of changing the old one.
                var s = new SubtitleModel {
                    Index= Convert.ToInt32(value),
                    Content = SubtitleText,
                    FontSize = FontSize,
                    Foreground = TextColor.ToString(),
                    StartTime = StartTimeSpan,
                    EndTime = EndTimeSpan,
                    SubtitleAlignmentEnum = CurrentEnumModel
                };

                for (int i = 0; i < SubtitleModels.Count; i++)
                {
                    if (SubtitleModels[i].Index == s.Index)
                    {
                        // Margins and VideoLevel are not in the form, so they are carried over
                        // from the old model.
                        s.ASSMarginL = SubtitleModels[i].ASSMarginL; s.ASSMarginV = SubtitleModels[i].ASSMarginV; s.VideoLevel = SubtitleModels[i].VideoLevel;
                        // Invoke runs synchronously, so the captured i still points at the
                        // matching entry.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            SubtitleModels[i] = s;
                        });
                    }
                }
                // A subtitle that is on screen is hidden and flagged 0, so PositionChanged shows
                // it again with the new content.
                foreach (var item in SubThumbPosition)
                {
                    if (item.Key == s.Index.ToString() && item.Value[2] == 1)
                    {
                        Messenger.Default.Send<object>(SubtitleModels.First(x => x.Index.ToString() == item.Key), "ShaderSubDisappear");
                        item.Value[2] = 0;
                    }
                }
            }
            // Sent for both add and edit so the view rebuilds its subtitle track.
            Messenger.Default.Send<object>(SubtitleModels, "SubtitleChanged");
        }
        /// <summary>
        /// 删除当前选中视频
        /// </summary>
        public void DeleteVideoMethod()
        {
            // The selected item comes from the view: a Button whose Tag is a media file's full
            // path, or a Border whose Tag is a subtitle Index.
            if (ViewSelectItem != null)
            {
                // The path is looked for in both lists, so a file found in either is removed from
                // it.
                if (ViewSelectItem is Button btn)
                {
                    if (Mp4FileList.Where(x => object.Equals(x.FullPath, btn.Tag)).Any())
                    {
                        // The main player is closed only when the removed video is the one
                        // playing.
                        if (Object.Equals(CurrentPlayVideo.FullPath, btn.Tag))
                        {
                            MyMediaElement.Close();
                        }
                        Mp4FileList.Remove(Mp4FileList.Where(x => object.Equals(x.FullPath, btn.Tag)).First());
                        for (int j = 0; j < Mp4FileList.Count; j++) Mp4FileList[j].Id = j;
                        // Ids are renumbered above and the timeline span is dropped, matching
                        // DeleteVideoInListMethod.
                        VideoThumbPosition.Remove(btn.Tag.ToString());
                    }
                    // An audio item closes its own player before being removed.
                    if (Mp3FileList.Where(x => object.Equals(x.FullPath, btn.Tag)).Any())
                    {
                        AudioMedia.Where(x => object.Equals(x.Source, btn.Tag)).FirstOrDefault()?.Close();
                        Mp3FileList.Remove(Mp3FileList.Where(x => object.Equals(x.FullPath, btn.Tag)).First());
                        for (int j = 0; j < Mp3FileList.Count; j++) Mp3FileList[j].Id = j;
                        AudioThumbPosition.Remove(btn.Tag.ToString());
                    }
                    Messenger.Default.Send<object>(Mp4FileList, "FileChanged");
                }
                // A subtitle is hidden first, then the view is told to delete it, then its span
                // and model are removed.
                if (ViewSelectItem is Border bor)
                {
                    // First throws unless a subtitle with this Index exists.
                    Messenger.Default.Send<object>(SubtitleModels.Where(x => string.Equals(x.Index.ToString(), bor.Tag.ToString())).First(), "ShaderSubDisappear");
                    Messenger.Default.Send<object>(bor.Tag.ToString(), "SubtitleDelete");
                    SubThumbPosition.Remove(bor.Tag.ToString());
                    SubtitleModels.Remove(SubtitleModels.Where(x => string.Equals(x.Index.ToString(), bor.Tag.ToString())).First());

                }
            }
        }
        #endregion
    }
}
