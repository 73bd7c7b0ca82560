/*
 * Builds and runs the timeline of the video editing page: it turns clip and subtitle durations
 * into pixel positions on a zoomable ruler, draws video, audio and subtitle blocks on it, and lets
 * the user drag them, while subtitle text can also be dragged over the playing video. Messenger
 * notifications and the zoom slider trigger the rebuilds: a file change first sets TotalSeconds
 * and then redraws the ruler and clip rows, so TotalSeconds must be set before any
 * pixels-per-second value is used. The shared view model holds the media element, the subtitle
 * models and the position dictionaries keyed by file path or subtitle index, and the drag handlers
 * keep those dictionaries in step with the on-screen margins. Drags follow a common pattern: press
 * records a start point and captures the mouse, move updates margins, release frees the capture,
 * stores positions and marks the block as the selected item; video and audio releases also push
 * the block past any clip it overlaps.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using VideoEditor.Helper;
using VideoEditor.Models;
using TimeSpan = System.TimeSpan;

namespace VideoEditor.Views
{
    /// <summary>
    /// EditVideoPage.xaml 的交互逻辑
    /// </summary>
    public partial class EditVideoPage : Page
    {
        #region Properties

        /// <summary>
        /// 一个单位的刻度是多少小时.
        /// </summary>
        private double Dial_Cell_H => Dial_Cell_M * 60;

        /// <summary>
        /// 一个单位的刻度是多少分钟
        /// </summary>
        private double Dial_Cell_M => Dial_Cell_S * 60;

        /// <summary>
        /// 一个单位的刻度是多少秒
        /// </summary>
        private double Dial_Cell_S {
            get {
                if (Z_Parid_scrollViewer != null) {
                    // Pixels per second of timeline: the ruler's full width (viewport width times
                    // zoom) spread over TotalSeconds. For a 1000 px viewport, zoom 2 and 200 total
                    // seconds this is 10 px per second, so Dial_Cell_M is 600 px per minute and
                    // Dial_Cell_H 36000 px per hour. With TotalSeconds still 0 the double division
                    // yields infinity (or NaN for a zero width), so FileChanged must set
                    // TotalSeconds before blocks are sized.
                    return Z_Parid_scrollViewer.ActualWidth * Z_Parid_zoomSlider.Value / TotalSeconds;
                }
                // The named scroll viewer is null until InitializeComponent has run, so callers
                // before that get zero pixels per second.
                return 0;
            }
        }
        /// <summary>
        /// 总共有多少秒的时间
        /// </summary>
        private double TotalSeconds { get; set; }

        /// <summary>
        /// Every video block button created by AddVideoView; the release handlers walk this list to
        /// reset all borders to white before highlighting the chosen block.
        /// </summary>
        public List<Button> VideoPanelItemList { get; set; } = new List<Button>();
        /// <summary>
        /// Subtitle borders on the timeline, one per subtitle index once AddSubView has replaced
        /// any earlier border with the same Tag; zoom changes rescale these directly instead of
        /// rebuilding them.
        /// </summary>
        public List<Border> SubPanelItemList { get; set; } = new List<Border>();
        /// <summary>
        /// Audio block buttons from AddAudioView, reset to white borders on each selection like the
        /// video list.
        /// </summary>
        public List<Button> AudioPanelItemList { get; set; } = new List<Button>();
        #endregion Properties

        public EditVideoPage()
        {
            this.InitializeComponent();
            // Unloaded is the only place the messenger registrations are removed, so a page
            // instance that never unloads keeps receiving messages.
            this.Unloaded += UnLoadingMedia;
            // Each registration uses this page as recipient plus a string token; UnLoadingMedia
            // must unregister with the same token and delegate for the subscription to end.
            Messenger.Default.Register<object>(this, "FileChanged", FileChanged);
            Messenger.Default.Register<object>(this, "SubtitleChanged", SubtitleChanged);
            Messenger.Default.Register<object>(this, "SubtitleDelete", DeleteSub);
            Messenger.Default.Register<object>(this, "ShaderSubChanged", ShaderSubChanged);
            Messenger.Default.Register<object>(this, "ShaderSubDisappear", ShaderSubDisappear);
            //设置媒体播放控件
            if (App.Locator.EditVideoVM.MyMediaElement == null) {
                // The media element is created once and kept on the shared view model so it
                // outlives a single page instance; manual loaded behaviour leaves play and pause
                // to explicit commands.
                var element = new Unosquare.FFME.MediaElement {
                    Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#192650")),
                    LoadedBehavior = MediaPlaybackState.Manual
                };
                App.Locator.EditVideoVM.MyMediaElement = element;
            }
            // A WPF element can have only one logical parent, so it is added to MediaGrid only
            // when no other container still holds it.
            if (App.Locator.EditVideoVM.MyMediaElement.Parent == null) {
                MediaGrid.Children.Add(App.Locator.EditVideoVM.MyMediaElement);
            }
            this.Z_Parid_zoomSlider.ValueChanged += _zoomSlider_ValueChanged;
            this.RB_Video.IsChecked = false;
            this.RB_Sub.IsChecked = false;
            // Setting the video button false and then true makes its Checked event fire even if it
            // was already checked, so the video panel is shown on load.
            this.RB_Video.IsChecked = true;
        }
        #region 页面关闭时清理注册事件

        public void UnLoadingMedia(object sender, RoutedEventArgs e)
        {
            // Mirrors the five registrations made in the constructor.
            Messenger.Default.Unregister<object>(this, "FileChanged", FileChanged);
            Messenger.Default.Unregister<object>(this, "SubtitleChanged", SubtitleChanged);
            Messenger.Default.Unregister<object>(this, "SubtitleDelete", DeleteSub);
            Messenger.Default.Unregister<object>(this, "ShaderSubChanged", ShaderSubChanged);
            Messenger.Default.Unregister<object>(this, "ShaderSubDisappear", ShaderSubDisappear);
        }

        #endregion 页面关闭时清理注册事件

        #region 添加文件时初始化视图
        /// <summary>
        /// 改编文件时触发
        /// </summary>
        /// <param name="obj"></param>
        public void FileChanged(object obj)
        {
            // Timeline length is the longer of the video and audio totals plus 10 seconds, doubled
            // and truncated to whole seconds, which leaves free space after the last clip. With 95
            // s of video and 60 s of audio it is (95 + 10) * 2 = 210 s. Equal totals take the
            // audio branch, which gives the same value.
            if (App.Locator.EditVideoVM.VideoTotalTime > App.Locator.EditVideoVM.AudioTotalTime) {
                TotalSeconds = (int)((App.Locator.EditVideoVM.VideoTotalTime.TotalSeconds + 10) * 2);
            }
            else {
                TotalSeconds = (int)((App.Locator.EditVideoVM.AudioTotalTime.TotalSeconds + 10) * 2);
            }
            // The redraw touches UI elements, so it is marshalled to the UI dispatcher; Invoke
            // waits for it to complete before returning to the sender.
            Application.Current.Dispatcher.Invoke(() => {
                // InitializeAxis copies the current pixels per second to the view model, stores
                // the video's aspect ratio from its natural size (1920 / 1080 gives about 1.78)
                // for overlay placement, then rebuilds the video and audio rows, the ruler labels
                // and ticks, and the highlighted playback range from the current TotalSeconds and
                // zoom. Subtitle blocks are not rebuilt there.
                InitializeAxis();
            });
        }
        /// <summary>
        /// 字幕发生变化时触发
        /// </summary>
        /// <param name="obj"></param>
        public void SubtitleChanged(object obj)
        {
            // AddSubView creates blocks for new subtitle indexes and rebuilds existing ones, so
            // every SubtitleChanged message re-lays out all subtitles at the current scale.
            Application.Current.Dispatcher.Invoke(() => {
                AddSubView();
            });
        }

        private void _zoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Video and audio rows and the ruler are rebuilt at the new scale; subtitle borders
            // are kept and rescaled below.
            InitializeAxis();
            foreach (var sub in this.SubPanelItemList) {
                // Left offset and width scale by the zoom ratio, because pixels per second is
                // proportional to the zoom value: a border at 100 px, 30 px wide, goes to 150 px
                // and 45 px when zoom moves from 2 to 3. Width is taken from ActualWidth, the last
                // rendered width.
                sub.Margin = new Thickness(sub.Margin.Left / e.OldValue * e.NewValue, 0, 0, 0);
                sub.Width = sub.ActualWidth / e.OldValue * e.NewValue;
            }
        }
        /// <summary>
        /// 初始化视图，刻度尺，视频，缩略图，字幕
        /// </summary>
        private void InitializeAxis()
        {
            //包装对象
            App.Locator.EditVideoVM.Dial_Cell_S = this.Dial_Cell_S;
            //获取视频宽高比
            VideoScale = (double)App.Locator.EditVideoVM.MyMediaElement.NaturalVideoWidth / (double)App.Locator.EditVideoVM.MyMediaElement.NaturalVideoHeight;
            //添加视频缩略图
            AddVideoView();
            //添加音频缩略图
            AddAudioView();
            //添加刻度头部
            AddTimeTextBlock();
            //添加刻度线
            AddTimeLine();
            //初始化快播着色
            ShaderCanvasInit();
        }

        /// <summary>
        /// 添加字幕
        /// </summary>
        private void AddSubView()
        {
            // Nothing happens without subtitles; otherwise each subtitle gets a 30 px row in
            // SubListPanel holding a border that spans its start to end time. The first branch
            // handles indexes not yet in SubThumbPosition, the second replaces the row and border
            // of an index already shown, so repeated calls do not duplicate a subtitle.
            if (App.Locator.EditVideoVM.SubtitleModels != null && App.Locator.EditVideoVM.SubtitleModels.Count > 0) {
                //循环每个字幕
                foreach (var subtitle in App.Locator.EditVideoVM.SubtitleModels) {
                    //获取已经生产的缩略图，如果没有则兼容新增
                    if (!App.Locator.EditVideoVM.SubThumbPosition.ContainsKey(subtitle.Index.ToString())) {
                        //添加视图为一行
                        Grid SubGrid = new Grid() { Tag = subtitle.Index.ToString(), Cursor = Cursors.Arrow, Height = 30, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top };
                        //初始化边框
                        Border SubBorder = new Border() {
                            Tag = subtitle.Index,
                            Width = (subtitle.EndTime.TotalSeconds - subtitle.StartTime.TotalSeconds) * this.Dial_Cell_S,
                            Height = 30,
                            Margin = new Thickness(subtitle.StartTime.TotalSeconds * this.Dial_Cell_S, 0, 0, 0),
                            Cursor = Cursors.SizeWE,
                            BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397")),
                            BorderThickness = new Thickness(3, 0, 3, 0),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            CornerRadius = new CornerRadius(4)
                        };
                        Grid bord = new Grid() { Cursor = Cursors.Hand, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397")) };
                        // The TextBox carries the subtitle index in Tag so SubTBLostFocus can find
                        // its model; the text is edited inline on the timeline.
                        TextBox tbContent = new TextBox() { Cursor = Cursors.IBeam, Tag = subtitle.Index, Text = subtitle.Content, Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF")), FontSize = 12, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
                        // Pixel edges are stored on the model: a subtitle from 5 s to 8 s at 10 px
                        // per second gets left 50 and right 80, the values the release handler
                        // later turns back into seconds.
                        subtitle.SubLeftPosition = SubBorder.Margin.Left;
                        subtitle.SubRightPosition = SubBorder.Width + SubBorder.Margin.Left;
                        // Handlers are added with handledEventsToo set, so presses the inner
                        // TextBox marks as handled still reach the border and start a drag or
                        // resize.
                        SubBorder.AddHandler(Border.MouseLeftButtonDownEvent, new MouseButtonEventHandler(SubBorder_MouseLeftButtonDown), true);
                        SubBorder.AddHandler(Border.MouseLeftButtonUpEvent, new MouseButtonEventHandler(SubBorder_MouseLeftButtonUp), true);
                        SubBorder.AddHandler(Border.MouseMoveEvent, new MouseEventHandler(SubBorder_MouseMove), true);
                        tbContent.LostFocus += SubTBLostFocus;
                        bord.Children.Add(tbContent);
                        SubBorder.Child = bord;
                        SubGrid.Children.Add(SubBorder);
                        SubListPanel.Children.Add(SubGrid);
                        // The border, not its row grid, is listed because the zoom and selection
                        // code change its margin and brush.
                        this.SubPanelItemList.Add(SubBorder);
                        //记录缩略图位置
                        App.Locator.EditVideoVM.SubThumbPosition.Add(subtitle.Index.ToString(), new List<int>() { (int)SubBorder.Margin.Left, (int)(SubBorder.Width + SubBorder.Margin.Left), 0 });
                        // Sets the new subtitle's overlay placement: ASSMarginL centres the text
                        // across MediaGrid (estimated width is the helper's length times font
                        // size) and subtracts the side band left when the video is narrower than
                        // the grid; ASSMarginV puts it one font height above the bottom;
                        // VideoLevel is natural video height over displayed height. Example: grid
                        // 1000 x 450, ratio 16:9, text length 10 at size 36 gives (1000 - 360) / 2
                        // - (1000 - 800) / 2 = 220.
                        foreach (var item in App.Locator.EditVideoVM.SubtitleModels) {
                            //在视频中的位置百分比
                            subtitle.ASSMarginL = ((MediaGrid.ActualWidth) - StringHelper.Text_Length(subtitle.Content) * subtitle.FontSize) / 2 - (MediaGrid.ActualWidth - MediaGrid.ActualHeight * VideoScale) / 2;
                            subtitle.ASSMarginV = (MediaGrid.ActualHeight) - subtitle.FontSize;
                            subtitle.VideoLevel = (App.Locator.EditVideoVM.MyMediaElement.NaturalVideoHeight / (double)App.Locator.EditVideoVM.MyMediaElement.ActualHeight);
                        }
                        // The new subtitle is finished; the rebuild branch below is skipped.
                        continue;
                    }
                    //添加视图为一行
                    Grid SubGrid1 = new Grid() { Tag = subtitle.Index.ToString(), Cursor = Cursors.Arrow, Height = 30, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top };
                    //初始化边框
                    Border SubBorder1 = new Border() {
                        Tag = subtitle.Index,
                        Width = (subtitle.EndTime.TotalSeconds - subtitle.StartTime.TotalSeconds) * this.Dial_Cell_S,
                        Height = 30,
                        Margin = new Thickness(subtitle.StartTime.TotalSeconds * this.Dial_Cell_S, 0, 0, 0),
                        Cursor = Cursors.SizeWE,
                        BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397")),
                        BorderThickness = new Thickness(3, 0, 3, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        CornerRadius = new CornerRadius(4)
                    };
                    Grid bord1 = new Grid() { Cursor = Cursors.Hand, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397")) };
                    TextBox tbContent1 = new TextBox() { Cursor = Cursors.IBeam, Tag = subtitle.Index, Text = subtitle.Content, Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF")), FontSize = 12, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
                    // Rebuild branch: the border is recreated from the model's current times, so
                    // StartTime or EndTime changes made elsewhere show up here.
                    subtitle.SubLeftPosition = SubBorder1.Margin.Left;
                    subtitle.SubRightPosition = SubBorder1.Width + SubBorder1.Margin.Left;
                    SubBorder1.AddHandler(Border.MouseLeftButtonDownEvent, new MouseButtonEventHandler(SubBorder_MouseLeftButtonDown), true);
                    SubBorder1.AddHandler(Border.MouseLeftButtonUpEvent, new MouseButtonEventHandler(SubBorder_MouseLeftButtonUp), true);
                    SubBorder1.AddHandler(Border.MouseMoveEvent, new MouseEventHandler(SubBorder_MouseMove), true);
                    //清楚原本添加的控件
                    foreach (Grid item in this.SubListPanel.Children) {
                        // Row grids carry the index as a string Tag; the old row is removed and
                        // the loop exits at once after changing the collection it enumerates.
                        if (item.Tag.ToString() == subtitle.Index.ToString()) {
                            SubListPanel.Children.Remove(item);
                            break;
                        }
                    }
                    tbContent1.LostFocus += SubTBLostFocus;
                    bord1.Children.Add(tbContent1);
                    SubBorder1.Child = bord1;
                    SubGrid1.Children.Add(SubBorder1);
                    SubListPanel.Children.Add(SubGrid1);
                    // Border Tags hold the index itself, so comparison is done on the string form;
                    // any earlier border for this index is dropped before the new one is added.
                    this.SubPanelItemList.RemoveAll(x => x.Tag.ToString() == subtitle.Index.ToString());
                    this.SubPanelItemList.Add(SubBorder1);
                    // The third slot of the stored position is reset to 0 on rebuild, while the
                    // release handler carries over whatever it held.
                    App.Locator.EditVideoVM.SubThumbPosition[subtitle.Index.ToString()] = new List<int>() { (int)SubBorder1.Margin.Left, (int)(SubBorder1.Width + SubBorder1.Margin.Left), 0 };
                }
                // After any change the shared subtitle button goes back to add mode with command
                // parameter "Add"; releasing a subtitle block switches it to update mode.
                SubtitlesButton.SetResourceReference(ContentProperty, "SubtitleAdd");
                SubtitlesButton.CommandParameter = "Add";
            }
        }
        /// <summary>
        /// 删除字幕
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteSub(object obj)
        {
            // obj is expected to hold the subtitle index; the border in SubPanelItemList and the
            // row grid in SubListPanel are both matched by the string form of their Tags.
            Application.Current.Dispatcher.Invoke(() => {
                // First throws if no border has that index, so the message must name a subtitle
                // currently on the timeline.
                var sub = this.SubPanelItemList.Where(x => string.Equals(x.Tag.ToString(), obj.ToString())).First();
                this.SubPanelItemList.Remove(sub);
                foreach (var item in this.SubListPanel.Children) {
                    Grid tmp = (Grid)item;
                    if (string.Equals(tmp.Tag.ToString(), obj.ToString())) {
                        this.SubListPanel.Children.Remove(tmp);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Press point shared by the subtitle, video, audio and overlay handlers, each relative to
        /// the element or panel that handler chooses; it is read only by the subtitle press handler
        /// itself and by VideoBTN_MouseMove.
        /// </summary>
        private Point pos;
        /// <summary>
        /// True from a press on a video or audio block until its release; the move handlers ignore
        /// motion unless the matching flag is set.
        /// </summary>
        private bool VideoIsResize, AudioIsResize;
        /// <summary>
        /// Together with SubMouseLeft this encodes the subtitle drag mode chosen at press: right
        /// only resizes the right edge, left only resizes the left edge, both moves the whole
        /// block, neither means no drag.
        /// </summary>
        private bool SubMouseRight = false;//拉伸右边
        private bool SubMouseLeft = false;//拉伸左边
        /// <summary>
        /// Margin, width and pointer position (in SubListPanel coordinates) captured at press;
        /// every move computes from these rather than from the previous move, so small steps do not
        /// accumulate.
        /// </summary>
        private double SubMarginLeft;//拉伸左边右边前的位置
        private double SubWidth;//拉伸左边右边前的宽度
        private Point SubPos = new Point(0, 0);//拉伸左边右边前位置
        /// <summary>
        /// Video width over height from the media's natural size, set by InitializeAxis;
        /// MediaGrid.ActualHeight times this gives the displayed video width when the video fills
        /// the grid's height.
        /// </summary>
        private double VideoScale;//视频宽高比
        /// <summary>
        /// Natural video height over displayed media height, taken when an overlay drag starts and
        /// copied to the subtitle model on release.
        /// </summary>
        private double VideoLevel;//视频与播放控件的高度比
        /// <summary>
        /// Edge hit test with a 3 px band matching the border thickness: for a 30 px block a press
        /// at x = 28 is within 3 px of the right edge and resizes it, x = 1 resizes the left edge,
        /// and x = 15 moves the block. The right-edge test also accepts points up to 3 px beyond
        /// the width and is checked first, so on narrow blocks the right edge wins where the bands
        /// overlap.
        /// </summary>
        private void SubBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs s)
        {
            Border currentBord = (Border)sender;
            pos = s.GetPosition((Border)sender);
            SubPos = s.GetPosition(this.SubListPanel);
            SubWidth = currentBord.ActualWidth;
            SubMarginLeft = currentBord.Margin.Left;
            // Capture keeps move and release events coming to this border even when the pointer
            // leaves it during a drag.
            currentBord.CaptureMouse();
            //如果改变的是展示块的右边
            if ((pos.X - SubWidth < 3 && pos.X - SubWidth > 0) || ((SubWidth - pos.X) < 3 && (SubWidth - pos.X) > 0)) {
                SubMouseRight = true;
                SubMouseLeft = false;
            }
            //如果改变的是展示块的左边
            else if (pos.X < 3) {
                SubMouseRight = false;
                SubMouseLeft = true;
            }
            //反之
            else {
                // A press anywhere else on the block drags it sideways.
                SubMouseRight = true;
                SubMouseLeft = true;
            }
        }
        /// <summary>
        /// Release ends the drag, writes the block's pixel edges back to the model and its times,
        /// marks it as the selected item and loads its values into the subtitle editor.
        /// </summary>
        private void SubBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs s)
        {
            Border tmp = (Border)sender;
            tmp.ReleaseMouseCapture();
            SubMouseRight = false;
            SubMouseLeft = false;
            //记录缩略图的位置
            SubtitleModel subtitleModel = (App.Locator.EditVideoVM.SubtitleModels.Where(x => x.Index == (int)tmp.Tag).First());
            // The model is found by the index in the border's Tag; Width is the explicit width set
            // by the move handler, so the right edge is left plus width.
            subtitleModel.SubLeftPosition = tmp.Margin.Left;
            subtitleModel.SubRightPosition = tmp.Width + tmp.Margin.Left;
            //默认全部都不选择
            foreach (Button item in VideoPanelItemList) {
                // Every block in all three rows is reset to its normal border colour before the
                // released one is highlighted, so only one item shows as selected.
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            foreach (Border item in this.SubPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397"));
            }
            foreach (Button item in this.AudioPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            //选中字幕
            tmp.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8C4F46"));
            // ViewSelectItem lets the view model act on whichever block was released last, video,
            // audio or subtitle.
            App.Locator.EditVideoVM.ViewSelectItem = tmp;
            // The third slot of the old entry is carried over while the first two take the new
            // edges.
            App.Locator.EditVideoVM.SubThumbPosition[tmp.Tag.ToString()] = new List<int>() { (int)tmp.Margin.Left, (int)(tmp.Width + tmp.Margin.Left), App.Locator.EditVideoVM.SubThumbPosition[tmp.Tag.ToString()][2] };
            //添加字幕菜单
            RB_Video.IsChecked = false;
            RB_Sub.IsChecked = false;
            // Unchecking then checking the subtitle button makes its Checked event fire, switching
            // to the subtitle editor even when it was already selected.
            RB_Sub.IsChecked = true;
            foreach (var item in App.Locator.EditVideoVM.SubtitleModels) {
                if (item.Index == Convert.ToInt32(tmp.Tag)) {
                    Application.Current.Dispatcher.Invoke(() => {
                        App.Locator.EditVideoVM.FontSize = item.FontSize;
                        App.Locator.EditVideoVM.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.Foreground));
                        // Pixel edges are turned back into whole seconds with truncation at the
                        // current scale: a right edge of 87 px at 10 px per second gives 8 s, so
                        // sub-second positions round down. The model and the editor fields are
                        // updated together.
                        App.Locator.EditVideoVM.EndTimeSpan = item.EndTime = TimeSpan.FromSeconds((int)(subtitleModel.SubRightPosition / Dial_Cell_S));
                        App.Locator.EditVideoVM.StartTimeSpan = item.StartTime = TimeSpan.FromSeconds((int)(subtitleModel.SubLeftPosition / Dial_Cell_S));
                        App.Locator.EditVideoVM.SubtitleText = item.Content;
                    });
                }
            }
            // The button now updates this subtitle: its command parameter is the index string
            // instead of "Add".
            SubtitlesButton.SetResourceReference(ContentProperty, "Update");
            SubtitlesButton.CommandParameter = tmp.Tag.ToString();
        }
        private void SubBorder_MouseMove(object sender, MouseEventArgs s)
        {
            if (s.LeftButton == MouseButtonState.Pressed) {
                Border CurrentBord = (Border)sender;
                // Horizontal distance from the press point in SubListPanel coordinates, so it is
                // unaffected by the border's own margin changing during the drag.
                double StackPanelXmv = s.GetPosition(this.SubListPanel).X - SubPos.X;
                //如果改变的是展示块的右边
                if ((SubWidth + StackPanelXmv) > 10 && (SubMouseRight && !SubMouseLeft)) {
                    // Right-edge resize only while the result stays wider than 10 px: dragging the
                    // edge of a 30 px block 25 px to the left stops updating once the width would
                    // reach 10.
                    CurrentBord.Width = SubWidth + StackPanelXmv;
                }
                //如果改变的是展示块的左边
                else if ((SubWidth - StackPanelXmv) > 10 && (SubMouseLeft && !SubMouseRight)) {
                    // Left-edge resize moves the left margin by the drag distance and shrinks the
                    // width by the same amount, keeping the right edge fixed, with the same 10 px
                    // minimum width.
                    if (SubMarginLeft + StackPanelXmv > 0) {
                        CurrentBord.Margin = new Thickness(SubMarginLeft + StackPanelXmv, 0, 0, 0);
                        CurrentBord.Width = SubWidth - StackPanelXmv;
                        return;
                    }
                    // Dragging the left edge to or past the timeline start pins the margin at 0
                    // without changing the width.
                    CurrentBord.Margin = new Thickness(0, 0, 0, 0);
                }
                //反之
                else if (SubMouseRight && SubMouseLeft) {
                    // Whole-block move is accepted only while the block stays inside the ruler
                    // canvas, from 0 to the canvas width minus the block width.
                    if (SubMarginLeft + StackPanelXmv + CurrentBord.ActualWidth < Z_Parid_axisCanvasTimeText.ActualWidth && SubMarginLeft + StackPanelXmv > 0) {
                        CurrentBord.Margin = new Thickness(SubMarginLeft + StackPanelXmv, 0, 0, 0);
                        return;
                    }
                    // Past the right end the block is pinned flush to the ruler's end; past the
                    // left end the fall-through below pins it at 0.
                    if (SubMarginLeft + StackPanelXmv + CurrentBord.ActualWidth >= Z_Parid_axisCanvasTimeText.ActualWidth) {
                        CurrentBord.Margin = new Thickness(Z_Parid_axisCanvasTimeText.ActualWidth - CurrentBord.ActualWidth, 0, 0, 0);
                        return;
                    }
                    CurrentBord.Margin = new Thickness(0, 0, 0, 0);
                }
            }
        }
        private void SubTBLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox TB = (TextBox)sender;
            // Text edited in the inline TextBox reaches the model with the same index only when
            // the box loses focus, so typing alone does not change the model.
            SubtitleModel subtitle = App.Locator.EditVideoVM.SubtitleModels.Where(x => x.Index == (int)TB.Tag).First();
            subtitle.Content = TB.Text;
        }
        #endregion

        #region 添加MP4视频
        /// <summary>
        /// 添加缩略图
        /// </summary>
        private void AddVideoView()
        {
            //每次添加需要清除已经计录的缩略图位置
            App.Locator.EditVideoVM.VideoThumbPosition.Clear();
            //清除全部缩略图
            this.VideoListPanel.Children.Clear();
            // Video clips are laid out end to end in list order; each block starts at the running
            // sum of earlier clip lengths times pixels per second. The position dictionary is
            // cleared first so it matches the blocks just drawn.
            if (App.Locator.EditVideoVM.Mp4FileList != null && App.Locator.EditVideoVM.Mp4FileList.Count > 0) {
                this.VideoListPanel.Children.Clear();
                // Running start time in seconds, rounded to two decimals after each clip: clips of
                // 12.345 s and 20 s at 10 px per second start at 0 and 123.5 px, with stored
                // integer ranges [0, 123] and [123, 323].
                double TotalDis = 0;
                foreach (var item in App.Locator.EditVideoVM.Mp4FileList) {
                    // Each block shows the image at FirstFramePath at its left and the one at
                    // EndFramePath at its right, both 80 px square.
                    Image ImageFirst = new Image { Source = BitmapHelper.ChangeBitmapToImageSource(new System.Drawing.Bitmap(item.FirstFramePath)), Height = 80, Width = 80, Stretch = Stretch.Fill, HorizontalAlignment = HorizontalAlignment.Left };
                    Image ImageEnd = new Image { Source = BitmapHelper.ChangeBitmapToImageSource(new System.Drawing.Bitmap(item.EndFramePath)), Height = 80, Width = 80, Stretch = Stretch.UniformToFill, HorizontalAlignment = HorizontalAlignment.Right };
                    Grid grid = new Grid { Width = item.TotalTime.TotalSeconds * this.Dial_Cell_S, Height = 80 };
                    grid.Children.Add(ImageFirst);
                    grid.Children.Add(ImageEnd);
                    // The full file path in Tag is the lookup key the drag handlers use for this
                    // block's stored range.
                    Button ThumbBTN = new Button() {
                        Width = item.TotalTime.TotalSeconds * this.Dial_Cell_S,
                        Height = 80,
                        Margin = new Thickness(TotalDis * this.Dial_Cell_S, 0, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Cursor = Cursors.Hand,
                        Content = grid,
                        Foreground = Brushes.Transparent,
                        Background = Brushes.Transparent,
                        Tag = item.FullPath
                    };
                    // Stored range is [start px, end px], truncated to integers; the drag handlers
                    // update these two slots in place.
                    App.Locator.EditVideoVM.VideoThumbPosition.Add(item.FullPath, new List<int>() { (int)(TotalDis * this.Dial_Cell_S), (int)(item.TotalTime.TotalSeconds * this.Dial_Cell_S + TotalDis * this.Dial_Cell_S) });
                    TotalDis += item.TotalTime.TotalSeconds;
                    TotalDis = Math.Round(TotalDis, 2);
                    // handledEventsToo is set because a Button marks left-button presses as
                    // handled while processing clicks; without it these handlers would not run.
                    ThumbBTN.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(VideoBtn_MouseLeftButtonDown), true);
                    ThumbBTN.AddHandler(Button.MouseLeftButtonUpEvent, new MouseButtonEventHandler(VideoBTN_MouseLeftButtonUp), true);
                    ThumbBTN.AddHandler(Button.MouseMoveEvent, new MouseEventHandler(VideoBTN_MouseMove), true);
                    this.VideoListPanel.Children.Add(ThumbBTN);
                    this.VideoPanelItemList.Add(ThumbBTN);
                }
            }
        }
        /// <summary>
        /// 点击视频时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="s"></param>
        private void VideoBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs s)
        {
            // Press starts a move: the point relative to VideoListPanel is stored, the mouse
            // captured and listeners told through "ThumbMouseMoving" that a block drag has begun
            // with true; release sends false.
            Button CurrentBTN = (Button)sender;
            pos = s.GetPosition(this.VideoListPanel);
            CurrentBTN.CaptureMouse();
            VideoIsResize = true;
            Messenger.Default.Send<object>(true, "ThumbMouseMoving");
        }
        /// <summary>
        /// 释放上浮时的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="s"></param>
        private void VideoBTN_MouseLeftButtonUp(object sender, MouseButtonEventArgs s)
        {
            //计算当前的位置是否和其他实体冲突
            Button CurrentBTN = (Button)sender;
            CurrentBTN.ReleaseMouseCapture();
            VideoIsResize = false;
            // The dropped block's range is taken out of the dictionary so it is not compared with
            // itself, then each other clip is checked once, in dictionary order, against the
            // position as updated so far; an overlap moves the block to start where that clip
            // ends.
            List<int> position = App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()];
            App.Locator.EditVideoVM.VideoThumbPosition.Remove(CurrentBTN.Tag.ToString());
            foreach (KeyValuePair<string, List<int>> item in App.Locator.EditVideoVM.VideoThumbPosition) {
                // Overlap means the other clip contains the block's start, contains its end, or
                // lies within the block. Example: another clip at [0, 100] and a drop at [80, 180]
                // contains the start, so the block moves to [100, 200].
                if ((item.Value[0] <= position[0] && item.Value[1] > position[0]) ||   //起点包含
                            (item.Value[0] < position[1] && item.Value[1] >= position[1]) || //终点包含
                                (item.Value[0] >= position[0] && item.Value[1] <= position[1]) ||  //区间包含
                                    (item.Value[0] >= position[0] && item.Value[1] <= position[1])  //等于
                    ) {
                    CurrentBTN.Margin = new Thickness(item.Value[1], 0, 0, 0);
                    position[0] = item.Value[1];
                    // The new end uses the rendered width, so the stored range keeps the block's
                    // length.
                    position[1] = position[0] + (int)CurrentBTN.ActualWidth;
                }
            }
            // The same list object goes back under the same key.
            App.Locator.EditVideoVM.VideoThumbPosition.Add(CurrentBTN.Tag.ToString(), position);
            //默认全部都不选择
            foreach (Button item in VideoPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            foreach (Border item in this.SubPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397"));
            }
            foreach (Button item in this.AudioPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            //选中视频
            CurrentBTN.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8C4F46"));
            App.Locator.EditVideoVM.ViewSelectItem = CurrentBTN;
            // Reports the drag finished with false on the same token used at press.
            Messenger.Default.Send<object>(false, "ThumbMouseMoving");
        }
        /// <summary>
        /// 上浮时的移动操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="s"></param>
        private void VideoBTN_MouseMove(object sender, MouseEventArgs s)
        {
            // Motion counts only during a drag started on a video block; a button pressed
            // elsewhere and dragged in is ignored.
            if (s.LeftButton == MouseButtonState.Pressed && VideoIsResize) {
                Button CurrentBTN = (Button)sender;
                // The pointer's X in VideoListPanel becomes the block's new left edge directly, so
                // the block's left side jumps to the pointer instead of keeping the offset at
                // which it was grabbed.
                double StackPanelXmv = s.GetPosition(this.VideoListPanel).X;
                // Inside the ruler (left at or after 0, right end before the canvas end) the block
                // follows the pointer and its stored range is updated; any motion that fails these
                // bounds first resets it to 0.
                if (StackPanelXmv - pos.X != 0 && StackPanelXmv >= 0 && StackPanelXmv + CurrentBTN.ActualWidth < Z_Parid_axisCanvasTimeText.ActualWidth) {
                    CurrentBTN.Margin = new Thickness(StackPanelXmv, 0, 0, 0);
                    //保存xy轴数据
                    App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()][0] = (int)StackPanelXmv;
                    App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()][1] = (int)(StackPanelXmv + CurrentBTN.ActualWidth);
                }
                else if (StackPanelXmv - pos.X != 0) {
                    CurrentBTN.Margin = new Thickness(0, 0, 0, 0);
                    App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()][0] = 0;
                    App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()][1] = (int)CurrentBTN.ActualWidth;
                }
                // A block past the right end is then pinned flush to the ruler's end, overriding
                // the reset to 0. Example: ruler 2000 px, block 300 px, pointer at 1800 gives left
                // 1700 and range [1700, 2000].
                if (StackPanelXmv + CurrentBTN.ActualWidth >= Z_Parid_axisCanvasTimeText.ActualWidth) {
                    CurrentBTN.Margin = new Thickness(Z_Parid_axisCanvasTimeText.ActualWidth - CurrentBTN.ActualWidth, 0, 0, 0);
                    App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()][0] = (int)(Z_Parid_axisCanvasTimeText.ActualWidth - CurrentBTN.ActualWidth);
                    App.Locator.EditVideoVM.VideoThumbPosition[CurrentBTN.Tag.ToString()][1] = (int)Z_Parid_axisCanvasTimeText.ActualWidth;
                }
                // The timeline scrolls to one block width left of the pointer so the dragged block
                // stays in view.
                this.Z_Parid_scrollViewer.ScrollToHorizontalOffset(StackPanelXmv - CurrentBTN.ActualWidth);
            }
        }
        #endregion

        #region 字幕快播

        /// <summary>
        /// Selection and normal colours matching the literals used in the release handlers.
        /// </summary>
        private SolidColorBrush selectBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8C4F46"));
        private SolidColorBrush unSelectBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));

        /// <summary>
        /// True between a press and a release on a subtitle overlay on the video; tMouseMove
        /// ignores motion otherwise.
        /// </summary>
        private bool ShaderSubDraging = false;
        /// <summary>
        /// 快播字幕发生变化
        /// </summary>
        /// <param name="obj"></param>
        private void ShaderSubChanged(object obj)
        {
            // obj must be a SubtitleModel, otherwise the cast throws; overlay TextBlocks are
            // matched by the index string in their Tag.
            SubtitleModel Sub = (SubtitleModel)obj;
            TextBlock thumb = null;
            foreach (var item in this.MediaSubCanvas.Children) {
                thumb = (TextBlock)item;
                if (String.Equals(thumb.Tag.ToString(), Sub.Index.ToString())) {
                    // Invoke runs synchronously, so the lambda sees the thumb of the current
                    // iteration; matching overlays take the model's content, colour and size.
                    Application.Current.Dispatcher.Invoke(() => {
                        thumb.Padding = new Thickness(0);
                        thumb.Cursor = Cursors.Hand;
                        thumb.Text = Sub.Content;
                        thumb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Sub.Foreground));
                        thumb.Tag = Sub.Index.ToString();
                        thumb.FontSize = Sub.FontSize;
                    });
                }
            }

            // An existing overlay is shown again and nothing else happens; only an index with no
            // overlay yet gets a new one below.
            foreach (TextBlock item in this.MediaSubCanvas.Children) {
                if (item.Tag.ToString() == Sub.Index.ToString()) {
                    item.Visibility = Visibility.Visible;
                    return;
                }
            }
            // A new overlay takes its colour and size from the editor values on the view model
            // rather than from the model.
            thumb = new TextBlock() { Padding = new Thickness(0), Cursor = Cursors.Hand, Text = Sub.Content, Foreground = App.Locator.EditVideoVM.TextColor, Tag = Sub.Index.ToString(), FontSize = App.Locator.EditVideoVM.FontSize };
            //设置文本的位置，默认水平居中显示在视频的下方
            Canvas.SetLeft(thumb, ((MediaGrid.ActualWidth) - StringHelper.Text_Length(thumb.Text) * thumb.FontSize) / 2);
            // Default placement is horizontally centred and one font height above the bottom of
            // MediaGrid: with an 800 x 450 grid, text length 10 and size 36, left is (800 - 360) /
            // 2 = 220 and top is 450 - 36 = 414.
            Canvas.SetTop(thumb, (MediaGrid.ActualHeight) - thumb.FontSize);
            // The overlay can be dragged over the video; its release handler stores the new
            // placement on the model.
            thumb.AddHandler(TextBlock.MouseLeftButtonDownEvent, new MouseButtonEventHandler(tMouseLeftButtonDown), true);
            thumb.AddHandler(TextBlock.MouseLeftButtonUpEvent, new MouseButtonEventHandler(tMouseLeftButtonUp), true);
            thumb.AddHandler(TextBlock.MouseMoveEvent, new MouseEventHandler(tMouseMove), true);
            this.MediaSubCanvas.Children.Add(thumb);
        }
        /// <summary>
        /// 规定时间没有字幕后的操作
        /// </summary>
        /// <param name="obj"></param>
        private void ShaderSubDisappear(object obj)
        {
            SubtitleModel sub = (SubtitleModel)obj;
            foreach (TextBlock item in this.MediaSubCanvas.Children) {
                if (item.Tag.ToString() == sub.Index.ToString()) {
                    // Overlays are collapsed instead of removed, so the next ShaderSubChanged for
                    // this index finds them and makes them visible again.
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void tMouseLeftButtonDown(object sender, MouseButtonEventArgs s)
        {
            // Playback is paused before an overlay is dragged, so the frame stays still while the
            // text is positioned.
            App.Locator.EditVideoVM.PauseVideoCmd.Execute(null);
            TextBlock CurrentText = (TextBlock)sender;
            pos = s.GetPosition(VideoListPanel);
            // Natural height over displayed height: a 1080-line video shown 540 px high gives 2,
            // the ratio stored with the subtitle on release.
            VideoLevel = (App.Locator.EditVideoVM.MyMediaElement.NaturalVideoHeight / (double)App.Locator.EditVideoVM.MyMediaElement.ActualHeight);
            CurrentText.CaptureMouse();
            ShaderSubDraging = true;
        }

        private void tMouseLeftButtonUp(object sender, MouseButtonEventArgs s)
        {
            TextBlock CurrentText = (TextBlock)sender;
            CurrentText.ReleaseMouseCapture();
            ShaderSubDraging = false;
            //记录坐标
            foreach (SubtitleModel item in App.Locator.EditVideoVM.SubtitleModels) {
                if (Equals(item.Index.ToString(), CurrentText.Tag)) {
                    // The left position is stored relative to the video's left edge by subtracting
                    // the side band, half of the grid width minus the displayed video width; the
                    // top is stored as the raw canvas top. Tag is compared as a string because
                    // ShaderSubChanged stores it that way.
                    item.ASSMarginL = ((Canvas.GetLeft(CurrentText))) - (MediaGrid.ActualWidth - MediaGrid.ActualHeight * VideoScale) / 2;
                    item.ASSMarginV = (Canvas.GetTop(CurrentText));
                    item.VideoLevel = VideoLevel;
                }
            }
        }
        private void tMouseMove(object sender, MouseEventArgs s)
        {
            if (s.LeftButton == MouseButtonState.Pressed && ShaderSubDraging) {
                TextBlock CurrentText = (TextBlock)sender;
                double StackPanelXmv = s.GetPosition(MediaSubCanvas).X;
                double StackPanelYmv = s.GetPosition(MediaSubCanvas).Y;
                // The text moves only while it stays within the displayed video: horizontally from
                // the left band edge to the right band edge minus its width, vertically from 0 to
                // the grid height minus its height. With a 1000 x 450 grid and 16:9 video the band
                // is 100 px, so x must be at least 100 and below 900 minus the text width;
                // positions outside are ignored, not clamped.
                if (StackPanelXmv >= (MediaGrid.ActualWidth - MediaGrid.ActualHeight * VideoScale) / 2 && StackPanelYmv >= 0 && StackPanelXmv < (MediaGrid.ActualWidth + MediaGrid.ActualHeight * VideoScale) / 2 - CurrentText.ActualWidth && StackPanelYmv < MediaGrid.ActualHeight - CurrentText.ActualHeight) {
                    Canvas.SetLeft(CurrentText, StackPanelXmv);
                    Canvas.SetTop(CurrentText, StackPanelYmv);
                }
            }
        }

        #endregion

        #region 刻度尺
        private void AddTimeTextBlock()
        {
            if (Z_Parid_axisCanvasTimeText != null) {
                // The label canvas width equals the ruler's full pixel length, viewport width
                // times zoom, and the drag handlers use it as the right limit for blocks.
                Z_Parid_axisCanvasTimeText.Width = Z_Parid_scrollViewer.ActualWidth * Z_Parid_zoomSlider.Value;
                Z_Parid_axisCanvasTimeText.Children.Clear();
                // Labels every 10 s once a second takes at least 10 px; Dial_Cell_M is then at
                // least 600, so the minute-based branch below never runs at the same time.
                if (Dial_Cell_S >= 10) {
                    for (int i = 0; i < TotalSeconds; i += 10) {
                        // TimeSpan's default format shows each label as hh:mm:ss, for example
                        // 00:00:10.
                        Z_Parid_axisCanvasTimeText.Children.Add(new TextBlock() { Text = new TimeSpan(0, 0, i).ToString(), Margin = new Thickness(Dial_Cell_S * i, 0, 0, 0) });
                    }
                }
                // Coarser labels for 10 to 600 px per minute: every minute above 100 px per
                // minute, every 5 minutes above 40, every 10 minutes above 10. Example: 2 px per
                // second is 120 px per minute, so labels fall every 60 s at 120 px spacing;
                // exactly 10 px per minute draws no labels.
                if (Dial_Cell_M >= 10 && Dial_Cell_M < 600) {
                    if (Dial_Cell_M > 100) {
                        for (int i = 0; i < TotalSeconds; i += 60) {
                            Z_Parid_axisCanvasTimeText.Children.Add(new TextBlock() { Text = new TimeSpan(0, 0, i).ToString(), Margin = new Thickness(Dial_Cell_S * i, 0, 0, 0) });
                        }
                    }
                    else if (Dial_Cell_M > 40) {
                        for (int i = 0; i < TotalSeconds; i += 300) {
                            Z_Parid_axisCanvasTimeText.Children.Add(new TextBlock() { Text = new TimeSpan(0, 0, i).ToString(), Margin = new Thickness(Dial_Cell_S * i, 0, 0, 0) });
                        }
                    }
                    else if (Dial_Cell_M > 10) {
                        for (int i = 0; i < TotalSeconds; i += 600) {
                            Z_Parid_axisCanvasTimeText.Children.Add(new TextBlock() { Text = new TimeSpan(0, 0, i).ToString(), Margin = new Thickness(Dial_Cell_S * i, 0, 0, 0) });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 添加刻度
        /// </summary>
        private void AddTimeLine()
        {
            if (Z_Parid_axisCanvas != null) {
                Z_Parid_axisCanvas.Children.Clear();
                // Tick density follows the scale: above 5 px per second there are ticks every
                // second (4 px tall), every 5 s (8 px) and every 10 s (12 px); above 3 px only the
                // 5 s and 10 s ticks; at 3 px or less this block adds none. Longer ticks are drawn
                // over shorter ones at the same x.
                if (Dial_Cell_S > 2) {
                    if (Dial_Cell_S > 5) {
                        for (int i = 0; i < TotalSeconds; i += 1) {
                            //添加次要刻度
                            Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 16, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                        }
                        for (int i = 0; i < TotalSeconds; i += 5) {
                            //添加中间刻度
                            Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 12, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                        }
                        for (int i = 0; i < TotalSeconds; i += 10) {
                            //添加主要刻度
                            Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 8, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                        }
                    }
                    else if (Dial_Cell_S > 3) {
                        for (int i = 0; i < TotalSeconds; i += 5) {
                            //添加中间刻度
                            Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 12, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                        }
                        for (int i = 0; i < TotalSeconds; i += 10) {
                            //添加主要刻度
                            Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 8, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                        }
                    }
                }
                // Between 12 and 600 px per minute (0.2 to 10 px per second) minute, 5-minute and
                // 10-minute ticks are added with the same three heights, so between 3 and 10 px
                // per second both sets are drawn together.
                if (Dial_Cell_M > 12 && Dial_Cell_M < 600) {
                    for (int i = 0; i < TotalSeconds; i += 60) {
                        //添加次要刻度
                        Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 16, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                    }
                    for (int i = 0; i < TotalSeconds; i += 300) {
                        //添加中间刻度
                        Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 12, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                    }
                    for (int i = 0; i < TotalSeconds; i += 600) {
                        //添加主要刻度
                        Z_Parid_axisCanvas.Children.Add(new Line() { X1 = Dial_Cell_S * i, Y1 = 8, X2 = Dial_Cell_S * i, Y2 = 20, StrokeThickness = 1 });
                    }
                }
            }
        }
        /// <summary>
        /// 切换成字幕页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddSubButton_Click(object sender, RoutedEventArgs e)
        {
            this.RB_Video.IsChecked = false;
            this.RB_Audio.IsChecked = false;
            this.RB_Sub.IsChecked = false;
            // All three mode buttons are cleared before the subtitle one is set, so its Checked
            // event fires even if it was already checked.
            this.RB_Sub.IsChecked = true;
            // The editor is reset to an empty subtitle from 00:00:00 to 00:00:00, white, size 36,
            // with the button in add mode.
            this.SubtitleContent.Text = null;
            this.txtStartTime.Text = "00:00:00";
            this.txtEndTime.Text = "00:00:00";
            this.ColorPicker.SelectedBrush = new SolidColorBrush(Colors.White);
            this.FontSizes.SelectedItem = 36d;
            SubtitlesButton.SetResourceReference(ContentProperty, "SubtitleAdd");
            SubtitlesButton.CommandParameter = "Add";
        }
        /// <summary>
        /// 切换成视频页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddVideoButton_Click(object sender, RoutedEventArgs e)
        {
            // Same uncheck-then-check sequence as the subtitle button, here selecting the video
            // panel.
            this.RB_Video.IsChecked = false;
            this.RB_Audio.IsChecked = false;
            this.RB_Sub.IsChecked = false;
            this.RB_Video.IsChecked = true;
        }
        /// <summary>
        /// 切换成音频页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAudioButton_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence again, selecting the audio panel.
            this.RB_Video.IsChecked = false;
            this.RB_Audio.IsChecked = false;
            this.RB_Sub.IsChecked = false;
            this.RB_Audio.IsChecked = true;
        }
        /// <summary>
        /// 调整快播区域的起点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Z_Parid_PointerStart_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider values are in unzoomed pixels and are multiplied by the zoom to place the
            // highlighted range: start 100 and end 300 at zoom 2 give left 200 and width 400. A
            // start at or past the end leaves the range unchanged.
            if ((Z_Parid_PointerEnd.Value - e.NewValue) > 0) {
                ShaderCanvas.Margin = new Thickness(e.NewValue * Z_Parid_zoomSlider.Value, 0, 0, 0);
                ShaderCanvas.Width = (Z_Parid_PointerEnd.Value - e.NewValue) * Z_Parid_zoomSlider.Value;
            }
        }
        /// <summary>
        /// 调整快播区域的终点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Z_Parid_PointerEnd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The new end resizes the range from its current left edge and is ignored when it
            // would give zero or negative width.
            if ((e.NewValue * Z_Parid_zoomSlider.Value - ShaderCanvas.Margin.Left) > 0) {
                ShaderCanvas.Width = (e.NewValue) * Z_Parid_zoomSlider.Value - ShaderCanvas.Margin.Left;
            }
        }
        /// <summary>
        /// 初始化在刻度尺上的快播位置
        /// </summary>
        private void ShaderCanvasInit()
        {
            // Recomputed with the axis so the highlighted range follows zoom changes, using the
            // same formulas as the two slider handlers.
            ShaderCanvas.Margin = new Thickness(Z_Parid_PointerStart.Value * Z_Parid_zoomSlider.Value, 0, 0, 0);
            ShaderCanvas.Width = Z_Parid_PointerEnd.Value * Z_Parid_zoomSlider.Value - ShaderCanvas.Margin.Left;
        }

        private void Page_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any press on the page outside the colour picker returns the subtitle button to add
            // mode, ending update mode for a previously selected subtitle.
            if (e.Source != ColorPicker) {
                SubtitlesButton.SetResourceReference(ContentProperty, "SubtitleAdd");
                SubtitlesButton.CommandParameter = "Add";
            }
        }
        #endregion

        #region 添加MP3音频

        /// <summary>
        /// 添加音频缩略图
        /// </summary>
        private void AddAudioView()
        {
            //每次添加需要清除已经计录的缩略图位置
            App.Locator.EditVideoVM.AudioThumbPosition.Clear();
            //清除全部缩略图
            this.AudioListPanel.Children.Clear();
            // Audio clips are placed end to end in time like video clips, but each on its own 90
            // px row (80 px block plus a 10 px spacer) so they can be dragged between rows.
            if (App.Locator.EditVideoVM.Mp3FileList != null && App.Locator.EditVideoVM.Mp3FileList.Count > 0) {
                this.AudioListPanel.Children.Clear();
                double TotalDis = 0;
                // Row counter: block k sits at top k * 90 and its spacer at (k + 1) * 80 + k * 10,
                // directly under it; for k = 1 these are 90 and 170.
                int k = 0;
                foreach (var item in App.Locator.EditVideoVM.Mp3FileList) {
                    // The full path is both Content and Tag; the move and release handlers use
                    // Content as the dictionary key, and the transparent foreground keeps the path
                    // text from showing over the first-frame image.
                    Button ThumbBTN = new Button() {
                        Width = item.TotalTime.TotalSeconds * this.Dial_Cell_S,
                        Height = 80,
                        Margin = new Thickness(TotalDis * this.Dial_Cell_S, k * 90, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Cursor = Cursors.Hand,
                        Content = item.FullPath,
                        Tag = item.FullPath,
                        Foreground = Brushes.Transparent,
                        Background = new ImageBrush(item.FirstFrame)
                        {
                            Stretch = Stretch.Fill
                        }
                    };
                    Grid tmp = new Grid { Width = this.AudioListPanel.ActualWidth, Height = 10, Background = Brushes.Transparent, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, (k + 1) * 80 + k * 10, 0, 0) };
                    // Four slots: start px, end px, a vertical offset that the drag handlers
                    // update, and a fourth that stays 0. The vertical slot starts at 0 for every
                    // clip.
                    App.Locator.EditVideoVM.AudioThumbPosition.Add(item.FullPath, new List<int>() { (int)(TotalDis * this.Dial_Cell_S), (int)(item.TotalTime.TotalSeconds * this.Dial_Cell_S + TotalDis * this.Dial_Cell_S), 0, 0 });
                    TotalDis += item.TotalTime.TotalSeconds;
                    TotalDis = Math.Round(TotalDis, 2);
                    ThumbBTN.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(AudioBtn_MouseLeftButtonDown), true);
                    ThumbBTN.AddHandler(Button.MouseLeftButtonUpEvent, new MouseButtonEventHandler(AudioBTN_MouseLeftButtonUp), true);
                    ThumbBTN.AddHandler(Button.MouseMoveEvent, new MouseEventHandler(AudioBTN_MouseMove), true);
                    this.AudioListPanel.Children.Add(ThumbBTN);
                    // A spacer follows each block, so AudioListPanel alternates block and spacer.
                    this.AudioListPanel.Children.Add(tmp);
                    this.AudioPanelItemList.Add(ThumbBTN);
                    k++;
                }
            }
        }
        /// <summary>
        /// 点击音频时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="s"></param>
        private void AudioBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs s)
        {
            // Press mirrors the video handler: start point, capture, drag flag and a true
            // "ThumbMouseMoving" message.
            Button CurrentBTN = (Button)sender;
            pos = s.GetPosition(this.AudioListPanel);
            CurrentBTN.CaptureMouse();
            AudioIsResize = true;
            Messenger.Default.Send<object>(true, "ThumbMouseMoving");
        }
        /// <summary>
        /// 上浮时的移动操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="s"></param>
        private void AudioBTN_MouseMove(object sender, MouseEventArgs s)
        {
            if (s.LeftButton == MouseButtonState.Pressed && AudioIsResize) {
                Button CurrentBTN = (Button)sender;
                // Positions are read relative to SubListPanel; the vertical value is shifted by
                // the audio panel's full height before being checked against that height.
                double StackPanelXmv = s.GetPosition(this.SubListPanel).X;
                double StackPanelYmv = s.GetPosition(this.SubListPanel).Y + AudioListPanel.ActualHeight;
                // The right end is clamped first so the block never extends past the ruler; the
                // left end is clamped to 0 in each branch below.
                if ((StackPanelXmv + CurrentBTN.ActualWidth >= Z_Parid_axisCanvasTimeText.ActualWidth)) {
                    StackPanelXmv = Z_Parid_axisCanvasTimeText.ActualWidth - CurrentBTN.ActualWidth;
                }
                // Three vertical cases: inside the panel the block takes the computed offset; at
                // or above its top it is pinned to 0; at or beyond its height it is pinned to the
                // panel height. The stored vertical slot gets the same value, except in the last
                // case where the raw offset is kept.
                if (StackPanelYmv > 0 && StackPanelYmv < this.AudioListPanel.ActualHeight) {
                    if (StackPanelXmv <= 0) {
                        StackPanelXmv = 0;
                    }
                    CurrentBTN.Margin = new Thickness(StackPanelXmv, StackPanelYmv, 0, 0);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][0] = (int)(StackPanelXmv);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][1] = (int)(StackPanelXmv + CurrentBTN.ActualWidth);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][2] = (int)(StackPanelYmv);
                }
                else if (StackPanelYmv <= 0) {
                    if (StackPanelXmv <= 0) {
                        StackPanelXmv = 0;
                    }
                    StackPanelYmv = 0;
                    CurrentBTN.Margin = new Thickness(StackPanelXmv, 0, 0, 0);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][0] = (int)(StackPanelXmv);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][1] = (int)(StackPanelXmv + CurrentBTN.ActualWidth);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][2] = (int)(StackPanelYmv);
                }
                else if (StackPanelYmv >= this.AudioListPanel.ActualHeight) {
                    if (StackPanelXmv <= 0) {
                        StackPanelXmv = 0;
                    }
                    CurrentBTN.Margin = new Thickness(StackPanelXmv, this.AudioListPanel.ActualHeight, 0, 0);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][0] = (int)(StackPanelXmv);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][1] = (int)(StackPanelXmv + CurrentBTN.ActualWidth);
                    App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()][2] = (int)(StackPanelYmv);
                }
                // Scrolls the timeline to one block width left of the block's new left edge, as in
                // the video drag.
                this.Z_Parid_scrollViewer.ScrollToHorizontalOffset(StackPanelXmv - CurrentBTN.ActualWidth);
            }
        }
        /// <summary>
        /// 释放上浮时的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="s"></param>
        private void AudioBTN_MouseLeftButtonUp(object sender, MouseButtonEventArgs s)
        {
            //计算当前的位置是否和其他实体冲突
            Button CurrentBTN = (Button)sender;
            CurrentBTN.ReleaseMouseCapture();
            AudioIsResize = false;
            //计算出当前的高度所占的行数
            List<int> position = App.Locator.EditVideoVM.AudioThumbPosition[CurrentBTN.Content.ToString()];
            // Whole 90 px rows the panel can hold; the stored vertical offset is snapped to the
            // nearest row top among these, and an offset beyond the last row is left as is.
            // Example: 130 is within 45 of row top 90 and snaps there, while 140 is past the
            // halfway point and snaps to 180.
            int k = (int)AudioListPanel.ActualHeight / 90;
            //高度进行归位
            for (int i = 1; i <= k; i++) {
                if (position[2] <= 45 + (i - 1) * 90) {
                    CurrentBTN.Margin = new Thickness(position[0], 90 * (i - 1), 0, 0);
                    //保存高度坐标
                    position[2] = 90 * (i - 1);
                    break;
                }
                else if (position[2] > 45 + (i - 1) * 90 && position[2] < 90 * i) {
                    CurrentBTN.Margin = new Thickness(position[0], 90 * i, 0, 0);
                    //保存高度坐标
                    position[2] = 90 * i;
                    break;
                }
            }
            // The snapped row offset is kept so overlaps are resolved only against clips in the
            // same row.
            var height = position[2];
            // The block's own entry is removed so it is not compared with itself.
            App.Locator.EditVideoVM.AudioThumbPosition.Remove(CurrentBTN.Content.ToString());
            foreach (KeyValuePair<string, List<int>> item in App.Locator.EditVideoVM.AudioThumbPosition) {
                if ((item.Value[0] <= position[0] && item.Value[1] > position[0]) ||   //起点包含
                           (item.Value[0] < position[1] && item.Value[1] >= position[1]) || //终点包含
                               (item.Value[0] >= position[0] && item.Value[1] <= position[1]) ||  //区间包含
                                   (item.Value[0] >= position[0] && item.Value[1] <= position[1])    //等于
                    ) {
                    // Same overlap test as for video, but only clips whose stored offset falls in
                    // the same 90 px band count, by integer division: offsets 90 and 170 both give
                    // row 1.
                    if ((height / 90) == (item.Value[2] / 90)) {
                        CurrentBTN.Margin = new Thickness(item.Value[1], height, 0, 0);
                        position[0] = item.Value[1];
                        position[1] = position[0] + (int)CurrentBTN.ActualWidth;
                        position[2] = height;
                    }
                }
            }
            // The updated list goes back under the path key before the selection is updated.
            App.Locator.EditVideoVM.AudioThumbPosition.Add(CurrentBTN.Content.ToString(), position);
            //默认全部都不选择
            foreach (Button item in VideoPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            foreach (Border item in this.SubPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A4397"));
            }
            foreach (Button item in this.AudioPanelItemList) {
                item.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            //选中音频
            CurrentBTN.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8C4F46"));
            App.Locator.EditVideoVM.ViewSelectItem = CurrentBTN;
            Messenger.Default.Send<object>(false, "ThumbMouseMoving");
        }
        #endregion

        #region 视频滚条

        /// <summary>
        /// 同时上下滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Z_Parid_scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy of the wheel event is raised on VerScroll so the vertical scroller moves with
            // the wheel; e is not marked handled, so this viewer still receives the wheel as well.
            MouseWheelEventArgs args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
            this.VerScroll.RaiseEvent(args);
        }

        #endregion
    }
}
