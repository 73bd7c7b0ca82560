/*
 * Backs a video trimming screen. A chosen file is checked against a length limit for non-VIP
 * users, added to FileList, probed with FFProbe, opened in the FFME MediaElement and given a
 * thumbnail. StartTimeSpan and EndTimeSpan mark the trim range, and ClipTimeSpan is recomputed
 * from them. Opening media resets the range to the whole video, and position changes pause and
 * seek playback back inside the range. Export passes the current source, range and thumbnail to an
 * export settings window for VIP accounts. Inside this class VideoMediaElement is only ever set to
 * null, so it must be assigned from outside before the play, open, remove and export commands run,
 * because they use it without a null check.
 */
using FFMpegCore;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using VideoEditor.EasyPay.View;
using VideoEditor.Helper;
using VideoEditor.Infrastructure.Class;
using VideoEditor.Models;
using VideoEditor.Views;
using WMPLib;
using static VideoEditor.Helper.SettingHandler;

namespace VideoEditor.ViewModel
{
   /// <summary>
   /// 视频剪辑ViewModel
   /// </summary>
   public class VideoClipViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept from construction; no member shown here reads it.
        /// </summary>
        private FrameNavigationService _navigationService;

        /// <summary>
        /// Backing field for VideoMediaElement; the setter also attaches the playback event
        /// handlers.
        /// </summary>
        private MediaElement videoMediaElement;

        /// <summary>
        /// Backing field for FileList, which holds one entry per added file, keyed by FullPath.
        /// </summary>
        private ObservableCollection<JoinFileInfoModel> fileList;

        public VideoClipViewModel(FrameNavigationService navigationService)
        {
            _navigationService = navigationService;
            // The list is created once here, and Clear empties it rather than replacing it, so
            // bindings and the CollectionChanged subscription stay valid.
            this.FileList = new ObservableCollection<JoinFileInfoModel>();
            FileList.CollectionChanged += Mp4FileList_CollectionChanged;
        }
        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // Releases the player before dropping the reference, then resets the list and shows
            // the add-video button again so the screen returns to its empty state.
            VideoMediaElement?.Dispose();
            this.VideoMediaElement = null;
            this.FileList.Clear();
            this.ShowAddVideo = true;
        }

        private void Mp4FileList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            

        }

        #region 属性

        /// <summary>
        /// 添加文件从
        /// </summary>
        public RelayCommand<string> AddFileCmd => new RelayCommand<string>(AddFileCmdExcuted);




        /// <summary>
        /// 添加列表中的文件
        /// </summary>
        public RelayCommand AddFileFromListCmd => new RelayCommand(AddFileFromList);



        /// <summary>
        /// 导出视频
        /// </summary>
        public RelayCommand ExportCommand => new RelayCommand(ExportCommandExcuted);

        /// <summary>
        /// 视频播放
        /// </summary>
        public RelayCommand PlayCommand => new RelayCommand(PlayCommandExcuted);

        /// <summary>
        /// 视频暂停
        /// </summary>
        public RelayCommand PauseCommand => new RelayCommand(PauseCommandExcuted);


        /// <summary>
        /// 双击播放视频
        /// </summary>
        public RelayCommand<JoinFileInfoModel> PlayFileCommand => new RelayCommand<JoinFileInfoModel>(PlayFileCommandExcuted);

        /// <summary>
        /// 移除
        /// </summary>
        public RelayCommand<JoinFileInfoModel> RemoveCommand => new RelayCommand<JoinFileInfoModel>(RemoveCommandExcuted);


        /// <summary>
        /// 播放控件
        /// </summary>
        public MediaElement VideoMediaElement
        {
            get { return videoMediaElement; }

            set
            {
                // Set raises the change notification and stores the value, and the handlers below
                // are attached to the new element only; a null value just clears the reference.
                Set(ref videoMediaElement, value);
                if (value != null)
                {
                    // Each handler is removed before it is added, so assigning the same element
                    // twice does not attach duplicate handlers that would fire twice per event.
                    VideoMediaElement.PositionChanged -= Value_PositionChanged;
                    VideoMediaElement.PositionChanged += Value_PositionChanged;
                    VideoMediaElement.MediaOpened -= Value_MediaOpened;
                    VideoMediaElement.MediaOpened += Value_MediaOpened;
                    VideoMediaElement.MediaFailed -= Value_MediaFailed;
                    VideoMediaElement.MediaFailed += Value_MediaFailed;
                }
                RaisePropertyChanged(() => VideoMediaElement);
            }
        }

        TimeSpan startTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// 视频开始时间
        /// </summary>
        public TimeSpan StartTimeSpan
        {
            get { return startTimeSpan; }
            set
            {
                Set(ref startTimeSpan, value);
                // Keeps the clip length in step with the range; for example, with End at 60 s and
                // a new Start of 15 s, ClipTimeSpan becomes 45 s. Nothing here stops Start from
                // passing End, which would give a negative length.
                ClipTimeSpan = EndTimeSpan - value;
            }
        }

        TimeSpan endTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// 视频结束时间
        /// </summary>
        public TimeSpan EndTimeSpan
        {
            get { return endTimeSpan; }
            set
            {
                Set(ref endTimeSpan, value);
                // Same rule from the other side: with Start at 15 s and a new End of 50 s,
                // ClipTimeSpan becomes 35 s.
                ClipTimeSpan = value - StartTimeSpan;
            }
        }

        TimeSpan clipTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// 剪辑时长
        /// </summary>
        public TimeSpan ClipTimeSpan
        {
            get { return clipTimeSpan; }

            set
            {
                Set(ref clipTimeSpan, value);
            }
        }


        bool showAddVideo = true;
        /// <summary>
        /// 是否显示添加视频的按钮
        /// </summary>
        public bool ShowAddVideo
        {
            get { return showAddVideo; }
            set { Set(ref showAddVideo, value); }
        }


        /// <summary>
        /// Volume is kept on a 0–100 scale here, while the player uses 0–1.
        /// </summary>
        double _videoVolue = 100;
        /// <summary>
        /// 视频音量控制
        /// </summary>
        public double VideoVolue
        {
            get { return _videoVolue; }
            set {
                Set(ref _videoVolue, value);
                // The value is pushed to the player only when media is open; otherwise it is only
                // stored, and Value_MediaOpened applies it later. For example, 50 becomes a player
                // volume of 0.5.
                if (VideoMediaElement != null)
                {
                    if (VideoMediaElement.IsOpen)
                    {
                        VideoMediaElement.Volume = value / 100;
                    }
                }
            }
        }


        /// <summary>
        /// 文件集合
        /// </summary>
        public ObservableCollection<JoinFileInfoModel> FileList
        {
            get { return fileList; }
            set { Set(ref fileList, value); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Single-file picker for mp4, avi and mkv; a confirmed choice goes through the same path
        /// as a dropped or passed-in file.
        /// </summary>
        private void AddFileFromList()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "视频文件|;*.mp4;*.avi;*.mkv",
                Multiselect=false
            };
            if (openFileDialog.ShowDialog() == true)
            {
                AddFileCmdExcuted(openFileDialog.FileName);
            }
        }


        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="FileFullName"></param>
        private void AddFileCmdExcuted(string FileFullName)
        {
            // A null or empty path does nothing, so no entry is added and Waiting is not changed.
            if (!string.IsNullOrEmpty(FileFullName))
            {
                if (!App.Locator.Main.IsVIP)
                {
                    // For non-VIP users the duration is read through Windows Media Player before
                    // anything is added.
                    WindowsMediaPlayer player = new WindowsMediaPlayer();
                    var media = player.newMedia(FileFullName);
                    var time = TimeSpan.FromSeconds(media.duration);
                    // TimeSpan(0, 9, 59) is 9 minutes 59 seconds. A 10-minute file (600 s) is over
                    // the limit, so the VIP prompt is shown and the file is not added. A file of
                    // exactly 599 s is accepted.
                    if (time > new TimeSpan(0, 9, 59))
                    {
                        player.close();
                        var result = MessageBoxWindow.ShowDialog("NotVipMsg", Application.Current.MainWindow, MsgBoxType.YesOrNo);
                        // Choosing yes starts the VIP flow. Either way the method returns without
                        // adding the file.
                        if (result.Value)
                        {
                            App.Locator.Main.VIPMethod();
                        }
                        return;
                    }
                    else
                    {
                        player.close();
                    }
                }

                // Set here and cleared at the end of the background task after a successful load.
                App.Locator.Main.Waiting = true;
                Task.Run(async () =>
                {
                    var info = new System.IO.FileInfo(FileFullName);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The entry is added through the dispatcher because the bound collection
                        // must be changed on the UI thread. Thumbnail and duration are filled in
                        // later by matching FullPath.
                        FileList.Add(new JoinFileInfoModel
                        {
                            Name = info.Name,
                            Path = info.DirectoryName,
                            FullPath = info.FullName,
                            FileSize = info.Length,
                        });
                    });
                    IMediaAnalysis fileAnalyse = null;
                    ImageSource tempImage = null;
                    try
                    {
                        // The analysis supplies the TotalTime written to the list entry below.
                        fileAnalyse = FFProbe.Analyse(info.FullName);
                        var result = await VideoMediaElement.Open(new Uri(FileFullName));
                        // A successful open hides the add-video button; a failed open leaves it
                        // shown.
                        ShowAddVideo = !result;

                        // On a failed open the main screen is restored and a message is shown. The
                        // entry added above stays in the list.
                        if (!result)
                        {
                            IsAddTitle = true;
                            this.IsAddTitle = false;
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.Locator.Main.ReturnMainCmd.Execute(null);
                            });
                            MessageBox.Show("文件或者文件路径无法正常打开");
                            return;
                        }
                        if (fileAnalyse != null)
                        {
                            // An 85×48 thumbnail taken one tick into the video. Freeze makes the
                            // image usable from the UI thread even though it was made on a worker
                            // thread.
                            tempImage = BitmapHelper.ChangeBitmapToImageSource(BitmapHelper.Snapshot(info.FullName, new System.Drawing.Size(85, 48), TimeSpan.FromTicks(1)));
                            tempImage.Freeze();
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from probing, opening or taking the snapshot ends up here,
                        // and it is handled the same way as a failed open.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            App.Locator.Main.ReturnMainCmd.Execute(null);
                        });
                        MessageBox.Show("文件或者文件路径无法正常打开");
                        return;
                    }
                    // Every entry with the same full path gets the thumbnail and duration, so a
                    // file added twice updates both entries.
                    foreach (JoinFileInfoModel item in FileList)
                    {
                        if (string.Equals(item.FullPath, info.FullName))
                        {
                            item.FirstFrame = tempImage;
                            item.TotalTime = fileAnalyse.Duration;
                        }
                    }
                    App.Locator.Main.Waiting = false;

                });
            }
        }

        #region 视频播放

        /// <summary>
        /// 元素播放失败
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Value_MediaFailed(object sender, MediaFailedEventArgs e)
        {

        }

        /// <summary>
        /// 元素打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Value_MediaOpened(object sender, MediaOpenedEventArgs e)
        {
            // Applies the stored 0–100 volume, which the VideoVolue setter could not push while
            // nothing was open.
            VideoMediaElement.Volume = VideoVolue / 100;

            // Start is reset before End, so that when End is set, ClipTimeSpan is computed as the
            // full duration minus zero.
            StartTimeSpan = TimeSpan.Zero;
            //剪辑界面显示总时间
            EndTimeSpan = VideoMediaElement.NaturalDuration.Value;
            ClipTimeSpan = VideoMediaElement.NaturalDuration.Value;
        }

        /// <summary>
        /// 播放位置改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Value_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Events can still arrive after Clear has set the element to null.
            if (VideoMediaElement == null) return;
            //播时间小于剪辑的开始时间
            if (VideoMediaElement.Position < StartTimeSpan)
            {
                //先设置暂停
                await VideoMediaElement.Pause();
                //跳转播发时间到剪辑点
                await VideoMediaElement.Seek(StartTimeSpan);
            }
            //播时间大于剪辑的结束时间
            if (VideoMediaElement.Position > EndTimeSpan)
            {
                //先设置暂停
                await VideoMediaElement.Pause();
                //跳转播发时间到剪辑点
                await VideoMediaElement.Seek(EndTimeSpan);
            }
        }



        #endregion


        #region 双击列表与删除播放文件

        /// <summary>
        /// 导出
        /// </summary>
        private void ExportCommandExcuted()
        {
            // Records an analytics event for the export attempt, whether or not the account may
            // export.
            NetPower.AnalysisReport.AnalysisReportHelper.Report_CustomEvent("导出剪辑视频");
            // Export requires a logged-in default account marked VIP; any other account gets the
            // limit toast instead.
            if (global::EasyPay.UserAccountHelper.DefaultAccount.User!=null&& global::EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP)
            {
                //导出配置模型类
                ExportModel model = new ExportModel()
                {
                    MediaSource = VideoMediaElement.Source.OriginalString,
                    NaturalDuration = ClipTimeSpan,
                    //导出视频类型
                    ExportEnum = ExportEnum.VideoClip,
                    //截取开始时间
                    StartTime = StartTimeSpan,
                    //截取结束时间
                    EndTime = EndTimeSpan,
                    Image = FileList.Where(x => string.Equals(x.FullPath, VideoMediaElement.Source.OriginalString)).FirstOrDefault().FirstFrame,
                };
                var win = new ExportSettingWindow(model);
                // The dialog covers the main window's current size and is owned by it, so it stays
                // centred over the editor.
                win.Width = Application.Current.MainWindow.ActualWidth;
                win.Height = Application.Current.MainWindow.ActualHeight;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                win.Owner = Application.Current.MainWindow;
                win.ShowDialog();
            }
            else
            {
                global::EasyPay.UserAccountHelper.DefaultAccount.ShowLimitToastView();
            }
        }

        /// <summary>
        /// 播放命令
        /// </summary>
        private async void PlayCommandExcuted()
        {
            // From the stopped state the player is rewound and stepped one frame before Play, so
            // playback restarts from the beginning.
            if (VideoMediaElement.MediaState == MediaPlaybackState.Stop)
            {
                await VideoMediaElement.Seek(TimeSpan.Zero);
                await VideoMediaElement.StepForward();
            }

            await VideoMediaElement.Play();
        }

        /// <summary>
        /// 暂停命令
        /// </summary>
        private async void PauseCommandExcuted()
        {

            await VideoMediaElement.Pause();
        }

        /// <summary>
        /// 双击列表播放方法
        /// </summary>
        /// <param name="obj"></param>
        private async void PlayFileCommandExcuted(JoinFileInfoModel obj)
        {
            // Opening a file fires MediaOpened, which resets the trim range to the new file's full
            // length.
            await VideoMediaElement.Open(new Uri(obj.FullPath));
        }

        /// <summary>
        /// 移除执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveCommandExcuted(JoinFileInfoModel obj)
        {
            // If the entry being removed is the file now loaded, the player is closed first so it
            // does not keep playing a file that is no longer in the list.
            if (VideoMediaElement.Source.OriginalString.Equals(obj.FullPath))

            {
                VideoMediaElement.Close();
            }
            FileList.Remove(obj);

        }

        bool _isAddTitle = false;
        /// <summary>
        /// 是否添加title
        /// </summary>
        public bool IsAddTitle
        {
            get { return _isAddTitle; }
            set { Set(ref _isAddTitle, value); }
        }

        #endregion
        #endregion

    }
}
