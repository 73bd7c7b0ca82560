/*
 * Backs a screen that joins mp4 clips: files come in one or two at a time through a file dialog,
 * the add command or drag-and-drop, get probed with FFProbe for duration and a thumbnail, and are
 * played back-to-back in one FFME MediaElement as if they were a single timeline. The shared state
 * is Mp4FileList, whose Id values are renumbered to match list positions after every change,
 * together with TotalTime (the sum of clip durations), CurrentPlayVideo and CurrentTime, which
 * holds the position on the joined timeline. PositionChanged turns a clip-local position into
 * joined time by adding the durations of earlier clips, and releasing the slider does the reverse
 * by subtracting them. Item views drive playback and removal through the "FilePlay" and
 * "FileRemove" messenger tokens, and export opens a dialog that receives the list. MyMediaElement
 * has to be assigned before the play, pause, seek, volume and drop paths run, because they
 * dereference it without a null check.
 */
using FFMpegCore;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Unosquare.FFME.Common;
using VideoEditor.EasyPay.View;
using VideoEditor.Helper;
using VideoEditor.Models;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using FileInfo = System.IO.FileInfo;

namespace VideoEditor.ViewModel
{
    /// <summary>
    /// View model for the join page; it is a single instance holding one play list and one media
    /// element, and background tasks mutate the same properties the UI binds to.
    /// </summary>
    public class JoinViewModel : ViewModelBase
    {
        /// <summary>
        /// 当前播放视频信息
        /// </summary>
        private JoinFileInfoModel _currentPlayVideo;
        /// <summary>
        /// Replaced when a clip is selected, when playback advances, and when a clip is removed or
        /// added; its Id is compared with list positions, so it has to be an element of Mp4FileList
        /// for the index arithmetic to line up.
        /// </summary>
        public JoinFileInfoModel CurrentPlayVideo
        {
            get { return _currentPlayVideo; }
            set { _currentPlayVideo = value;RaisePropertyChanged(() => CurrentPlayVideo); }
        }
        /// <summary>
        /// 待处理文件列表
        /// </summary>
        private ObservableCollection<JoinFileInfoModel> _mp4FileList;
        /// <summary>
        /// Order matters: position in the list is the playback order, and each entry's Id is
        /// rewritten to its index after adds and removes.
        /// </summary>
        public ObservableCollection<JoinFileInfoModel> Mp4FileList
        {
            get { return _mp4FileList; }
            set { _mp4FileList = value;RaisePropertyChanged(() => Mp4FileList);}
        }

        private int _jointListCount;
        /// <summary>
        /// Count of clips added so far; it is incremented per successful add, decremented per
        /// removal and zeroed on clear, separately from Mp4FileList.Count.
        /// </summary>
        public int JointListCount
        {
            get { return _jointListCount; }
            set { _jointListCount = value;RaisePropertyChanged(() => JointListCount);}
        }

        /// <summary>
        /// Replaced with a fresh source for each clip that gets transcoded, so only the most recent
        /// conversion's token is held here.
        /// </summary>
        private CancellationTokenSource tokenSource;

        /// <summary>
        /// Resolves to the user's Personal (Documents) folder; transcoded copies go into its WMTemp
        /// subfolder, named after the source file with ".mp4" appended.
        /// </summary>
        private string TempFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// 导出拼接命令
        /// </summary>
        public RelayCommand<bool> ExportJoinCmd
        {
            get
            {
                // A new command is built on every get, and its bool parameter is ignored; only the
                // awaited export matters.
                return new RelayCommand<bool>(async _ => { await ExportJoinMethod(); });
            }
        }
        /// <summary>
        /// 添加文件
        /// </summary>
        public RelayCommand<string[]> AddFileCmd
        {
            // Receives file paths directly, the same entry point the file dialog uses after its
            // own count check.
            get { return new RelayCommand<string[]>(AddFileMethod); }
        }
        /// <summary>
        /// 添加文件列表
        /// </summary>
        public RelayCommand AddFileListCmd
        {
            get { return new RelayCommand(AddFileList); }
        }
        /// <summary>
        /// 清除文件列表命令
        /// </summary>
        private RelayCommand _clearListCmd;

        public RelayCommand ClearListCmd
        {
            get
            {
                if (_clearListCmd == null)
                {
                    // Created lazily on first get and cached, unlike the three commands above
                    // which are rebuilt on each read.
                    _clearListCmd = new RelayCommand(() => { ClearListMethod(); });
                }
                return _clearListCmd;
            }
            set { _clearListCmd = value; }
        }
        /// <summary>
        /// 拖拽添加文件命令
        /// </summary>
        private RelayCommand<DragEventArgs> _dropAddFileCmd;
        public RelayCommand<DragEventArgs> DropAddFileCmd
        {
            get
            {
                if (_dropAddFileCmd == null)
                {
                    // Takes the raw WPF drag event, so the view has to pass the DragEventArgs as
                    // the command parameter.
                    _dropAddFileCmd = new RelayCommand<DragEventArgs>(p =>{DropAddFileMethod(p);});
                }
                return _dropAddFileCmd;
            }
            set { _dropAddFileCmd = value; }
        }

        /// <summary>
        /// 播放视频控件
        /// </summary>
        private Unosquare.FFME.MediaElement _myMediaElement;
        /// <summary>
        /// 背景界面显隐
        /// </summary>
        private Visibility _bKVisibility;
        /// <summary>
        /// Visible while there is nothing to join; adds collapse it and the page-unload and back
        /// paths make it visible again.
        /// </summary>
        public Visibility BKVisibility
        {
            get { return _bKVisibility; }
            set { _bKVisibility = value;RaisePropertyChanged(()=>BKVisibility); }
        }
        /// <summary>
        /// 视频播放界面显隐
        /// </summary>
        private Visibility _joinVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed and becomes visible once an add path has accepted files.
        /// </summary>
        public Visibility JoinVisibility
        {
            get { return _joinVisibility; }
            set { _joinVisibility = value;RaisePropertyChanged(()=>JoinVisibility); }
        }

        /// <summary>
        /// 播放暂停按钮显隐
        /// </summary>
        private Visibility _playStates;
        /// <summary>
        /// Visible shows the play button; the play paths collapse it and pause, removal of the
        /// playing clip and reset make it visible.
        /// </summary>
        public Visibility PlayStates
        {
            get { return _playStates; }
            set { _playStates = value;RaisePropertyChanged(()=>PlayStates); }
        }
        /// <summary>
        /// 播放进度条起始时间
        /// </summary>
        private string _startPlayTime = "00:00:00";
        /// <summary>
        /// Formatted joined-timeline position without fractional seconds, written from
        /// PositionChanged.
        /// </summary>
        public string StartPlayTime
        {
            get { return _startPlayTime; }
            set { _startPlayTime = value;RaisePropertyChanged(() => StartPlayTime);}
        }
        /// <summary>
        /// 播放进度条结束时间
        /// </summary>
        private string _endPlayTime = "00:00:00";

        /// <summary>
        /// Formatted total length of all clips, written only through GetEndTimeStr.
        /// </summary>
        public string EndPlayTime
        {
            get { return _endPlayTime; }
            set { _endPlayTime = value;RaisePropertyChanged(() => EndPlayTime);}
        }
        /// <summary>
        /// 当前播放时间点
        /// </summary>
        private TimeSpan _currentTime;
        /// <summary>
        /// Position on the joined timeline, not within the open clip; for example 5 s into the
        /// second clip after a 30 s first clip is 35 s.
        /// </summary>
        public TimeSpan CurrentTime
        {
            get { return _currentTime; }
            set { _currentTime = value;RaisePropertyChanged(() => CurrentTime);}
        }
        /// <summary>
        /// 视屏总时长
        /// </summary>
        private TimeSpan _totalTime;
        /// <summary>
        /// Running sum of the durations of every clip added; removal subtracts the removed clip's
        /// duration.
        /// </summary>
        public TimeSpan TotalTime
        {
            get { return _totalTime; }
            set { _totalTime = value;RaisePropertyChanged(() => TotalTime);}
        }

        /// <summary>
        /// 是否滑动预览
        /// </summary>
        public bool isSlidePreview;

        /// <summary>
        /// 播放列表音量
        /// </summary>
        private double _videoVolue = 100;
        /// <summary>
        /// Kept on a 0 to 100 scale for the UI and divided by 100 when pushed to the media element.
        /// </summary>
        public double VideoVolue
        {
            get { return _videoVolue; }
            set { _videoVolue = value;RaisePropertyChanged(() => VideoVolue);}
        }
        /// <summary>
        /// 视频播放控件
        /// </summary>
        public Unosquare.FFME.MediaElement MyMediaElement
        {
            get { return _myMediaElement; }
            set
            {
                // The handlers are removed before being added so that assigning the same element
                // again leaves one subscription, not two.
                _myMediaElement = value;
                if (value != null)
                {
                    value.PositionChanged -= MyMediaElement_PositionChanged;
                    value.PositionChanged += MyMediaElement_PositionChanged;
                    value.MediaEnded -= MyMediaElement_MediaEnded;
                    value.MediaEnded += MyMediaElement_MediaEnded;
                }
                RaisePropertyChanged(()=>MyMediaElement);
            }
        }

        private string _dialogResult;
        public string DialogResult
        {
            get { return _dialogResult; }
            // Holds the string the export dialog returns.
            set { _dialogResult = value;RaisePropertyChanged();}
        }

        private bool _isAddTitle;
        public bool IsAddTitle
        {
            get => _isAddTitle;
            // Pulsed true then false by the drop path when the list is already full, so anything
            // bound to it sees a change even though it ends false.
            set { _isAddTitle = value;RaisePropertyChanged();}
        }

        private RelayCommand _playCmd;
        public RelayCommand PlayCmd
        {
            get
            {
                if (_playCmd == null)
                {
                    // Play, pause and volume commands are cached after first creation and forward
                    // to the private methods below.
                    _playCmd = new RelayCommand(() => {PlayVideoMethod();});
                }
                return _playCmd;
            }
            set { _playCmd = value; }
        }
        private RelayCommand _pauseCmd;
        public RelayCommand PauseCmd
        {
            get
            {
                if (_pauseCmd == null)
                {
                    _pauseCmd = new RelayCommand(() => {PauseVideoMethod();});
                }
                return _pauseCmd;
            }
            set { _pauseCmd = value; }
        }

        private RelayCommand _videoVolueChangeCmd;

        public RelayCommand VideoVolueChangeCmd
        {
            get
            {
                if (_videoVolueChangeCmd == null)
                {
                    _videoVolueChangeCmd = new RelayCommand(() => {VideoVolueChangeMethod();});
                }
                return _videoVolueChangeCmd;
            }
            set { _videoVolueChangeCmd = value; }
        }

        private RelayCommand<SelectionChangedEventArgs> _videoSelectChangeCmd;

        /// <summary>
        /// 视频切换
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> VideoSelectChangeCmd
        {
            get
            {
                if (_videoSelectChangeCmd == null)
                {
                    // Forwards the selection event to VideoSelectChangeMethod.
                    _videoSelectChangeCmd = new RelayCommand<SelectionChangedEventArgs>((p) => { VideoSelectChangeMethod(p); });
                }
                return _videoSelectChangeCmd;
            }
            set { _videoSelectChangeCmd = value; }
        }
        private RelayCommand _thumbDownCmd;
        /// <summary>
        /// 时间条按下事件
        /// </summary>
        public RelayCommand ThumbDownCmd
        {
            get
            {
                if (_thumbDownCmd == null)
                {
                    // The three thumb commands split a slider drag into press, move and release;
                    // they are expected in that order because release clears the flag that press
                    // sets.
                    _thumbDownCmd = new RelayCommand(() => {ThumbDownMethod();});
                }
                return _thumbDownCmd;
            }
            set { _thumbDownCmd = value; }
        }
        private RelayCommand _thumbMoveCmd;
        /// <summary>
        /// 时间条拖动事件
        /// </summary>
        public RelayCommand ThumbMoveCmd
        {
            get
            {
                if (_thumbMoveCmd == null)
                {
                    _thumbMoveCmd = new RelayCommand(() => {ThumbMoveMethod();});
                }
                return _thumbMoveCmd;
            }
            set { _thumbMoveCmd = value; }
        }
        private RelayCommand _thumbUpCmd;
        /// <summary>
        /// 时间条松开拖动事件
        /// </summary>
        public RelayCommand ThumbUpCmd
        {
            get
            {
                if (_thumbUpCmd == null)
                {
                    _thumbUpCmd = new RelayCommand(() => {ThumbUpMethod();});
                }
                return _thumbUpCmd;
            }
            set { _thumbUpCmd = value; }
        }


        /// <summary>
        /// 检查页面卸载事件
        /// </summary>
        private RelayCommand _pageUnloadCmd;

        public RelayCommand PageUnloadCmd
        {
            get
            {
                if (_pageUnloadCmd == null)
                {
                    // Forwards page unload to PageUnloadMethod.
                    _pageUnloadCmd = new RelayCommand(() => {PageUnloadMethod();});
                }
                return _pageUnloadCmd;
            }
            set { _pageUnloadCmd = value; }
        }

        public JoinViewModel()
        {
            // Starts with an empty model rather than null, so Id reads on CurrentPlayVideo before
            // anything is added do not fail.
            CurrentPlayVideo = new JoinFileInfoModel();
            Mp4FileList = new ObservableCollection<JoinFileInfoModel>();

            // Both tokens carry the item as object; the handlers cast it with "as" to
            // JoinFileInfoModel.
            Messenger.Default.Register<object>(this, @"FilePlay", FilePlayMethod);
            Messenger.Default.Register<object>(this, @"FileRemove", FileRemoveMethod);
        }
        /// <summary>
        /// 清除数据的方法
        /// </summary>
        public void Clear()
        {
            // Disposes the player and drops the reference, so any later playback needs a new
            // MyMediaElement assigned, which also re-hooks its events.
            MyMediaElement?.Dispose();
            MyMediaElement = null;
            JointListCount = 0;
            Mp4FileList.Clear();
        }
        /// <summary>
        /// 视频切换方法
        /// </summary>
        /// <param name="p"></param>
        private void VideoSelectChangeMethod(SelectionChangedEventArgs p)
        {
        }

        /// <summary>
        /// 检查页面卸载方法
        /// </summary>
        private void PageUnloadMethod()
        {
            // Resets the list and timing display and returns to the empty background view;
            // GoBackMainView performs the same reset.
            Mp4FileList.Clear();
            CurrentPlayVideo = null;
            CurrentTime = TimeSpan.Zero;
            TotalTime = TimeSpan.Zero;
            EndPlayTime = "00:00:00";
            BKVisibility = Visibility.Visible;
            JoinVisibility = Visibility.Collapsed;
            PlayStates = Visibility.Visible;
        }
        /// <summary>
        /// 返回主界面方法
        /// </summary>
        public void GoBackMainView()
        {
            Mp4FileList.Clear();
            CurrentPlayVideo = null;
            CurrentTime = TimeSpan.Zero;
            TotalTime = TimeSpan.Zero;
            EndPlayTime = "00:00:00";
            BKVisibility = Visibility.Visible;
            JoinVisibility = Visibility.Collapsed;
            PlayStates = Visibility.Visible;
        }

        /// <summary>
        /// 时间条按下事件
        /// </summary>
        private void ThumbDownMethod()
        {
            // A playing clip is paused first so the clip does not keep advancing while the user
            // drags.
            if (MyMediaElement.MediaState == Unosquare.FFME.Common.MediaPlaybackState.Play)
            {
                PauseVideoMethod();
            }

            isSlidePreview = true;
        }

        /// <summary>
        /// 时间条拖动事件
        /// </summary>
        private void ThumbMoveMethod()
        {
            // Seeks on a worker thread so the UI thread is not blocked; the flag is read inside
            // the task, so a move that arrives after release does nothing.
            Task.Run(async () =>
            {
                if (isSlidePreview)
                {
                    // Seeks the currently open clip to CurrentTime as it stands, without the
                    // per-clip conversion that the release handler does.
                    await MyMediaElement.Seek(CurrentTime);
                }
            });
        }

        /// <summary>
        /// 停止拖动执行跳转事件
        /// </summary>
        private void ThumbUpMethod()
        {
            
            Task.Run(async () =>
            {
                // Converts joined time to a clip and an offset by subtracting durations until the
                // remainder fits. With clips of 30 s and 20 s and CurrentTime 40 s: 40 > 30 so it
                // becomes 10, then 10 ≤ 20 selects clip 1 and seeks it to 10 s.
                for (int i = 0; i < Mp4FileList.Count; i++)
                {
                    if (CurrentTime <= Mp4FileList[i].TotalTime)
                    {
                        // If the target clip is already the open one, no reopen is needed and only
                        // the seek below runs.
                        if (CurrentPlayVideo.Id == i)
                        {
                            break;
                        }
                        else
                        {
                            CurrentPlayVideo = Mp4FileList[i];

                            await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                            break;
                        }
                    }
                    else
                    {
                        // CurrentTime itself is reduced here, so after the loop it holds the
                        // offset inside the chosen clip until PositionChanged rebuilds joined
                        // time.
                        CurrentTime -= Mp4FileList[i].TotalTime;
                    }

                }
                // Runs after the loop in every case, including when the loop reached its end
                // without choosing a clip.
                await MyMediaElement.Seek(CurrentTime);
                isSlidePreview = false;

            });
        }

        /// <summary>
        /// 文件移除方法
        /// </summary>
        /// <param name="obj"></param>
        private void FileRemoveMethod(object obj)
        {
            // Id is used as the list index, which relies on Ids having been renumbered to match
            // positions after the last change.
            var info = obj as JoinFileInfoModel;
            Mp4FileList.RemoveAt(info.Id);
            TotalTime -= info.TotalTime;
            GetEndTimeStr();
            JointListCount -= 1;
            for (int i = 0; i < Mp4FileList.Count; i++)
            {
                // Each share is clip seconds divided by the new total; clips of 30 s and 20 s give
                // 0.6 and 0.4.
                var percent= Mp4FileList[i].TotalTime.TotalSeconds / TotalTime.TotalSeconds;
                Mp4FileList[i].Percent = percent;
                // Renumbering restores the Id-equals-index rule that the other handlers use for
                // indexing.
                Mp4FileList[i].Id = i;
                // If the removed clip was the current one, the first remaining clip becomes
                // current; the check is done only once, at index 0.
                if (i==0 && !Mp4FileList.Contains(CurrentPlayVideo))
                {
                    CurrentPlayVideo = Mp4FileList[i];
                }
            }

            // States 1 marks the clip loaded as playing; closing the player resets the start label
            // and brings back the play button.
            if (info.States == 1)
            {
                Task.Run(async () =>
                {
                    await MyMediaElement.Close();
                    StartPlayTime = "00:00:00";
                    PlayStates = Visibility.Visible;
                });
            }
        }

        /// <summary>
        /// 播放文件方法
        /// </summary>
        /// <param name="obj"></param>
        private void FilePlayMethod(object obj)
        {
            JoinFileInfoModel info = obj as JoinFileInfoModel;
            // Only one item is marked as playing: every item is reset to 0 before this one is set
            // to 1.
            foreach (var item in Mp4FileList) item.States = 0;
            info.States = 1;
            CurrentPlayVideo = info;
            // Joined time starts at the first clip's duration for the clip with Id 1 and at zero
            // for any other Id.
            if (info.Id == 1)
            {
                CurrentTime = Mp4FileList[0].TotalTime;
            }
            else
            {
                CurrentTime = TimeSpan.Zero;
            }

            Task.Run(async () =>
            {
                // Opens and starts the chosen clip off the UI thread, then hides the play button.
                await MyMediaElement.Open(new Uri(info.FullPath));
                await MyMediaElement.Play();
                PlayStates = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// 音量改变方法
        /// </summary>
        private void VideoVolueChangeMethod()
        {
            // Scales the 0 to 100 slider value to the element's volume; 75 becomes 0.75.
            MyMediaElement.Volume = VideoVolue/100;
        }
        /// <summary>
        /// 清除列表方法
        /// </summary>
        private void ClearListMethod()
        {
            // Clears the clips and the count only; TotalTime and the open media are left as they
            // are.
            Mp4FileList.Clear();
            Application.Current.Dispatcher.Invoke(() =>
            {
                JointListCount = 0;
            });
        }
        /// <summary>
        /// 视频播放结束事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyMediaElement_MediaEnded(object sender, EventArgs e)
        {
            // Advances only when there is a following clip; after the last clip, playback simply
            // stops.
            if (Mp4FileList.Count>1)
            {
                if (Mp4FileList.Count-1>CurrentPlayVideo.Id)
                {
                    Task.Run(async () =>
                    {
                        await MyMediaElement.Open(new Uri(Mp4FileList[CurrentPlayVideo.Id + 1].FullPath));
                        await MyMediaElement.Play();
                        // All is used as a loop here: the predicate always returns true, so every
                        // item is visited and set to 0.
                        Mp4FileList.All(x =>
                        {
                            x.States = 0;
                            return true;
                        });

                        // Both this line and the next read CurrentPlayVideo.Id before it is
                        // replaced, so they both refer to the clip that was just opened.
                        Mp4FileList[CurrentPlayVideo.Id + 1].States = 1;
                        CurrentPlayVideo = Mp4FileList[CurrentPlayVideo.Id + 1];

                    });
                }
            }
        }

        /// <summary>
        /// 播放进度改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyMediaElement_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Starts from the clip-local position and adds the durations of all clips before the
            // current one; with Id 1, a 30 s first clip and a position of 5 s, the result is 35 s.
            CurrentTime = e.Position;
            // The null-conditional makes the comparison false when there is no current clip, so
            // the loop is skipped and the local position is used as is.
            for (int i = 0; i < CurrentPlayVideo?.Id; i++)
            {
                CurrentTime += Mp4FileList[i].TotalTime;
            }

            // TimeSpan's default text has a fractional part such as "00:00:35.1234567"; cutting at
            // the last dot leaves "00:00:35".
            string str = CurrentTime.ToString();
            if (str.Contains('.'))
            {
                str= str.Substring(0, str.LastIndexOf('.'));
            }
            StartPlayTime = str;

        }
        /// <summary>
        /// 文件选择方法
        /// </summary>
        private void AddFileList()
        {
            OpenFileDialog pFileDlg = new OpenFileDialog();
            // Only .mp4 files are offered, and several can be selected at once.
            pFileDlg.Filter = "MP4Files|*.mp4";
            pFileDlg.Multiselect = true;
            var pResult = pFileDlg.ShowDialog();
            if (pResult == true)
            {
                // Only one or two selected files are forwarded; selecting three or more adds
                // nothing, without any message.
                if (pFileDlg.FileNames.Length > 0 && pFileDlg.FileNames.Length < 3)
                {
                    AddFileMethod(pFileDlg.FileNames);
                }
            }

        }
        /// <summary>
        /// 添加文件方法
        /// </summary>
        /// <param name="FileFullNames"></param>
        private void AddFileMethod(string[] FileFullNames)
        {
            // Each call accepts one or two paths; null, empty or three-plus arrays do nothing.
            if (FileFullNames != null && FileFullNames.Length != 0 && FileFullNames.Length < 3)
            {
                if (!App.Locator.Main.IsVIP)
                {
                    // Non-VIP users have each file's duration read through Windows Media Player
                    // before anything is added, and the player is closed after each file.
                    WMPLib.WindowsMediaPlayer player = new WMPLib.WindowsMediaPlayer();
                    for (int i = 0; i < FileFullNames.Length; i++)
                    {
                        WMPLib.IWMPMedia media = player.newMedia(FileFullNames[i]);
                        TimeSpan ts = TimeSpan.FromSeconds(media.duration);
                        // The limit is 9 minutes 59 seconds; a 600 s clip is 10:00 and triggers
                        // the prompt, after which the whole add is abandoned even if the user
                        // opens the VIP flow.
                        if (ts > new TimeSpan(0, 9, 59))
                        {
                            player.close();
                            var result = MessageBoxWindow.ShowDialog("NotVipMsg",Application.Current.MainWindow);
                            if ((bool)result)
                            {
                                App.Locator.Main.VIPMethod();
                            }
                            return;
                        }
                        player.close();
                    }
                }
                // When two or more clips are already listed, the user has to confirm before more
                // are added.
                if (Mp4FileList.Count >= 2)
                {
                    var result = MessageBoxWindow.ShowDialog("JoinMultiVideoTip" , Application.Current.MainWindow);
                    if (!(bool)result)
                    {
                        return;
                    }
                }
                // The waiting indicator stays on until the background task below finishes adding
                // all the files.
                App.Locator.Main.Waiting = true;
                Task.Run(async () =>
                {
                    // Runs on a worker thread, so list and counter changes are sent to the UI
                    // dispatcher; Id is the index within this batch and is renumbered after the
                    // loop.
                    for (int i = 0; i < FileFullNames.Length; i++)
                    {
                        FileInfo info = new FileInfo(FileFullNames[i]);
                        IMediaAnalysis fileAnalyse = null;
                        ImageSource pImageSource = null;
                        try
                        {
                            fileAnalyse = FFProbe.Analyse(info.FullName);
                            if (fileAnalyse != null)
                            {
                                // Clips with an mpeg4 or mpeg2video primary video stream get a
                                // TransCodingPath and are sent for conversion to H.264 video with
                                // AAC audio; other codecs are listed unchanged.
                                if (string.Equals(fileAnalyse.PrimaryVideoStream.CodecName, "mpeg4") || string.Equals(fileAnalyse.PrimaryVideoStream.CodecName, "mpeg2video"))
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        Mp4FileList.Add(new JoinFileInfoModel()
                                        {
                                            Id = i,
                                            Name = info.Name,
                                            Path = info.DirectoryName,
                                            TransCodingPath = TempFolder + "\\WMTemp\\" + info.Name + ".mp4",
                                            FullPath = info.FullName,
                                            FileSize = info.Length,
                                            TotalTime = fileAnalyse.Duration
                                        });
                                    });
                                    if (!Directory.Exists(TempFolder + "\\WMTemp"))
                                    {
                                        Directory.CreateDirectory(TempFolder + "\\WMTemp");
                                    }
                                    // An earlier copy with the same target name is deleted before
                                    // conversion starts.
                                    if (File.Exists(TempFolder + "\\WMTemp\\" + info.Name + ".mp4"))
                                    {
                                        File.Delete(TempFolder + "\\WMTemp\\" + info.Name + ".mp4");
                                    }
                                    string param = " -i \"" + info.FullName + "\" -vcodec h264 -acodec aac \"" + TempFolder + "\\WMTemp\\" + info.Name + ".mp4";
                                    tokenSource = new CancellationTokenSource();
                                    // The argument string and a fresh token source are passed to
                                    // CmdHelper; the progress callback is empty.
                                    new CmdHelper(param, (time) =>
                                    { }, tokenSource);
                                }
                                else
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        Mp4FileList.Add(new JoinFileInfoModel()
                                        {
                                            Id = i,
                                            Name = info.Name,
                                            Path = info.DirectoryName,
                                            FullPath = info.FullName,
                                            FileSize = info.Length,
                                            TotalTime = fileAnalyse.Duration
                                        });
                                    });
                                }
                                // Grabs an 85 by 48 thumbnail just after the start; Freeze lets
                                // the image built on this worker thread be used by the UI.
                                Bitmap bitmap = BitmapHelper.Snapshot(info.FullName, new System.Drawing.Size(85, 48), TimeSpan.FromTicks(1L));
                                pImageSource = BitmapHelper.ChangeBitmapToImageSource(bitmap);
                                pImageSource.Freeze();
                                // The thumbnail is attached by matching FullPath, so if the same
                                // file is listed more than once, every copy gets it.
                                foreach (JoinFileInfoModel model in Mp4FileList)
                                {
                                    if (string.Equals(model.FullPath, info.FullName))
                                    {
                                        model.FirstFrame = pImageSource;
                                    }
                                }
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    TotalTime += fileAnalyse.Duration;
                                    JointListCount += 1;
                                });
                            }
                        }
                        catch (Exception)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.Locator.Main.ReturnMainCmd.Execute(null);
                            });
                            MessageBox.Show("文件或者文件路径无法正常打开");
                        }

                    }
                    // Once the batch is in, the shares are recomputed against the new TotalTime
                    // and Ids are renumbered over the whole list.
                    for (int i = 0; i < Mp4FileList.Count; i++)
                    {
                        var percent= Mp4FileList[i].TotalTime.TotalSeconds / TotalTime.TotalSeconds;
                        Mp4FileList[i].Percent = percent;
                        Mp4FileList[i].Id = i;
                    }

                    if (MyMediaElement != null)
                    {
                        // The first clip is loaded only when nothing is open yet, so adding to a
                        // list that is already playing keeps the current clip.
                        if (MyMediaElement.Source == null)
                        {
                            await MyMediaElement.Open(new Uri(Mp4FileList[0].FullPath));
                            Mp4FileList[0].States = 1;
                            CurrentPlayVideo = Mp4FileList[0];
                        }
                    }

                    App.Locator.Main.Waiting = false;
                    // The total-time label is refreshed after the dispatcher updates to TotalTime
                    // made during the loop.
                    GetEndTimeStr();
                });
                // These run right after the task starts, so the join view shows while the files
                // are still being probed.
                JoinVisibility = Visibility.Visible;
                BKVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 拖拽添加文件方法
        /// </summary>
        /// <param name="e"></param>
        private void DropAddFileMethod(DragEventArgs e)
        {
            // Only file drops are handled; other drag data is ignored.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))//如果拖进的不是文件，直接返回
            {
                return;
            }
            var pFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (pFiles != null && pFiles.Length != 0 && pFiles.Length < 3)
            {
                // A full list is not extended; the IsAddTitle pulse signals the view and the drop
                // is discarded.
                if (Mp4FileList.Count >= 2)
                {
                    IsAddTitle = true;
                    IsAddTitle = false;
                    return;
                }
                if (Mp4FileList.Count >= 2)
                {
                    Mp4FileList.Clear();
                    JointListCount = 0;
                }
                // Unlike AddFileMethod, this loop runs on the UI thread, there is no duration
                // check and no transcoding, and files are kept only if their extension contains
                // "mp4".
                for (int i = 0; i < pFiles.Count(); i++)
                {
                    var info = new FileInfo(pFiles[i]);

                    if (info.Extension.ToLower().Contains("mp4"))
                    {
                        IMediaAnalysis fileAnalyse = null;
                        ImageSource pImageSource = null;
                        try
                        {
                            fileAnalyse = FFProbe.Analyse(info.FullName);
                            if (fileAnalyse != null)
                            {
                                pImageSource = BitmapHelper.ChangeBitmapToImageSource(BitmapHelper.Snapshot(info.FullName, new System.Drawing.Size(85, 48), TimeSpan.FromTicks(1L)));
                            }
                        }
                        catch (Exception)
                        {
                            // A file ffprobe cannot read is skipped, as dropped files that are not mp4 are.
                            if (fileAnalyse == null) continue;
                        }
                        // This is also reached when the probe worked but the thumbnail failed, and
                        // in that case the entry is added with a null FirstFrame.
                        Mp4FileList.Add(new JoinFileInfoModel()
                        {
                            Id = i,
                            Name = info.Name,
                            Path = info.DirectoryName,
                            FullPath = info.FullName,
                            FirstFrame = pImageSource,
                            FileSize = info.Length,
                            TotalTime = fileAnalyse.Duration
                        });
                        TotalTime += fileAnalyse.Duration;
                        JointListCount += 1;
                    }
                }

                // Recomputes each clip's share of the total and renumbers Ids so they match list
                // positions.
                for (int i = 0; i < Mp4FileList.Count; i++)
                {
                    var percent= Mp4FileList[i].TotalTime.TotalSeconds / TotalTime.TotalSeconds;
                    Mp4FileList[i].Percent = percent;
                    Mp4FileList[i].Id = i;
                }
                Task.Run(async () =>
                {
                    // As with the other add path, the first clip is opened only if the player has
                    // no source yet.
                    if (MyMediaElement.Source == null)
                    {
                        await MyMediaElement.Open(new Uri(Mp4FileList[0].FullPath));
                        Mp4FileList[0].States = 1;
                        CurrentPlayVideo = Mp4FileList[0];
                    }
                });
                GetEndTimeStr();
                JoinVisibility = Visibility.Visible;
                BKVisibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 获取视频总时长方法
        /// </summary>
        private void GetEndTimeStr()
        {
            // Strips the fractional part from the total's default text; for example a total of
            // 00:01:05.5000000 shows as 00:01:05.
            if (TotalTime != TimeSpan.Zero)
            {
                if (TotalTime.ToString().Contains('.'))
                {
                    EndPlayTime = TotalTime.ToString().Substring(0, TotalTime.ToString().LastIndexOf('.'));
                    return;
                }
            }
            // A whole-second total has no dot and is shown as is, and a zero total falls through
            // to the fixed "00:00:00".
            if (TotalTime != TimeSpan.Zero)
            {
                EndPlayTime = TotalTime.ToString();
                return;
            }
            EndPlayTime = "00:00:00";
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        private void PlayVideoMethod()
        {
            Task.Run(async () =>
            {
                if (MyMediaElement.Source != null)
                {
                    // When the last clip is within one second of the joined end, playback restarts
                    // from the first clip at zero. For example, a 50 s total with CurrentTime at
                    // 49.5 s leaves 0.5 s, so it restarts.
                    if (CurrentPlayVideo == Mp4FileList.Last())
                    {
                        if ((TotalTime.TotalSeconds - CurrentTime.TotalSeconds) < 1)
                        {
                            CurrentPlayVideo = Mp4FileList.First();
                            CurrentTime = TimeSpan.Zero;
                            await MyMediaElement.Open(new Uri(CurrentPlayVideo.FullPath));
                            await MyMediaElement.Play();
                        }
                    }
                    // Runs in both cases; after a restart it follows the Play already issued
                    // above.
                    await MyMediaElement.Play();
                    PlayStates = Visibility.Collapsed;
                }
                else if (MyMediaElement.Source == null && Mp4FileList.Count > 0)
                {
                    await MyMediaElement.Open(new Uri(Mp4FileList[0].FullPath));
                    await MyMediaElement.Play();
                    PlayStates = Visibility.Collapsed;
                }
            });
        }
        /// <summary>
        /// 暂停视频
        /// </summary>
        private void PauseVideoMethod()
        {
            Task.Run(async () =>
            {
                // Pausing is skipped when nothing is open, and in that case the play button's
                // visibility is left as it is.
                if (MyMediaElement.Source != null)
                {
                    await MyMediaElement.Pause();
                    PlayStates = Visibility.Visible;
                }
            });
        }
        /// <summary>
        /// 视频导出拼接
        /// </summary>
        private async Task ExportJoinMethod()
        {
             // Reports the export attempt as a custom analytics event before the account check.
             NetPower.AnalysisReport.AnalysisReportHelper.Report_CustomEvent("导出拼接视频");
             // Export is allowed only for a signed-in account flagged as VIP; otherwise the limit
             // toast is shown.
             if(global::EasyPay.UserAccountHelper.DefaultAccount.User != null && global::EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP)
             {
                // Pauses playback before the modal export dialog opens.
                PauseVideoMethod();
                DialogResult = await  HandyControl.Controls.Dialog.Show<Views.ExportVideoControl>().Initialize<ExportVideoModel>((vm) => {
                    // Hands over the same collection instance, not a copy, with the simple
                    // (non-complex) export mode; the string the dialog returns is stored in
                    // DialogResult.
                    vm.JoinList = this.Mp4FileList;
                    vm.ComplexExport = false;
                }).GetResultAsync<string>();
             }
             else
             {
                 global::EasyPay.UserAccountHelper.DefaultAccount.ShowLimitToastView();
             }

        }
    }
}
