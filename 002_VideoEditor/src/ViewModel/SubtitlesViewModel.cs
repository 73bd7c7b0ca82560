/*
 * Backs the subtitle screen: it opens a video into an FFME MediaElement supplied by the view,
 * keeps a list of timed, styled captions, and exports for members only. The editor properties
 * (text, times, font size, color, alignment) act as a form. When a caption is selected in
 * CurrentSubtitleModel, every edit is also written into that caption. Otherwise the form holds
 * values for the next caption to add. Adding, removing and clearing captions go through
 * SubtitleModels, whose change event keeps the count and the export flag in sync. Non-members are
 * limited by video length when adding a file and are shown a limit notice on export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using EasyPay;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using NetPower.AnalysisReport;
using Unosquare.FFME;
using VideoEditor.EasyPay.View;
using VideoEditor.Helper;
using VideoEditor.Models;
using VideoEditor.ViewModel;
using VideoEditor.Views;
using WMPLib;
using ExportEnum = VideoEditor.Models.ExportEnum;

namespace VideoEditor.ViewModel
{
    public class SubtitlesViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// InitLoad must run before the view binds, because it creates the caption collection and
        /// the font and alignment lists that the setters and commands use.
        /// </summary>
        public SubtitlesViewModel()
        {
            InitLoad();
        }

        private int subtitlesCount;
        private bool canAddSubtitle;
        private bool canExportSubtitle;
        private Unosquare.FFME.MediaElement videoMediaElement;
        private bool showAddVideo = true;
        private string subtitleText;
        private TimeSpan startTimeSpan = TimeSpan.Zero;
        private TimeSpan endTimeSpan = TimeSpan.Zero;
        private double fontSize;
        public List<double> fontSizes;
        private SubtitleAlignmentEnumModel currentEnumModel;
        private List<SubtitleAlignmentEnumModel> subtitleAlignmentEnumModels;
        private ObservableCollection<SubtitleModel> subtitleModels;
        private SubtitleModel currentSubtitleModel;
        private SolidColorBrush textColor = new SolidColorBrush(Colors.White);
        public void Clear()
        {
            VideoMediaElement?.Dispose();
            VideoMediaElement = null;
            SubtitleModels.Clear();
            ShowAddVideo = true;
        }



        public void InitLoad()
        {
            FontSizes = new List<double>();
            // Keeping even values gives 10, 12, …, 70 (31 sizes).
            for (var i = 10; i < 72; i++)
            {
                if (i % 2 == 0)
                    FontSizes.Add(i);
            }

            // Index 2 of that list is 14, the default caption size.
            FontSize = FontSizes[2];

            SubtitleModels = new ObservableCollection<SubtitleModel>();
            // The handler is attached to this collection only; assigning a new collection to
            // SubtitleModels later would not update the count or the export flag.
            SubtitleModels.CollectionChanged += SubtitleModels_CollectionChanged;
            SubtitleAlignmentEnumModels = new List<SubtitleAlignmentEnumModel>();
            foreach (var item in SubtitleAlignmentEnumExtension.GetSubtitleAlignmentEnums())
            {
                // Each alignment value is paired with the Align value that
                // SubtitleAlignmentEnumExtension gives for it, and the first pair is the default.
                SubtitleAlignmentEnumModels.Add(new SubtitleAlignmentEnumModel()
                {
                    Align = SubtitleAlignmentEnumExtension.GetAlign(item),
                    SubtitleAlignmentEnum = item
                });
            }

            CurrentEnumModel = SubtitleAlignmentEnumModels[0];

        }

        /// <summary>
        /// Add, Remove and Clear all raise this event, so the count and the export flag always
        /// match the list; for example, Clear gives 0 and disables export.
        /// </summary>
        private void SubtitleModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CanExportSubtitle = SubtitleModels.Count > 0;
            SubtitlesCount = SubtitleModels.Count;
        }

        public int SubtitlesCount
        {
            get { return subtitlesCount; }
            set
            {
                Set("SubtitlesCount", ref subtitlesCount, value);
            }
        }

        public bool ShowAddVideo
        {
            get { return showAddVideo; }
            set { Set("ShowAddVideo", ref showAddVideo, value); }
        }

        public bool CanAddSubtitle
        {
            get { return canAddSubtitle; }
            set { Set("CanAddSubtitle", ref canAddSubtitle, value); }
        }

        public bool CanExportSubtitle
        {
            get { return canExportSubtitle; }
            set { Set("CanExportSubtitle", ref canExportSubtitle, value); }
        }
        public Unosquare.FFME.MediaElement VideoMediaElement
        {
            get { return videoMediaElement; }
            set
            {
                Set("VideoMediaElement", ref videoMediaElement, value);
                // The view assigns the player here; AddFileCmdExcuted waits for this assignment
                // before opening a file.
                if (value != null)
                {
                    // Removing each handler before adding it means that assigning the same element
                    // twice still leaves exactly one subscription.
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

        private void Value_MediaFailed(object sender, Unosquare.FFME.Common.MediaFailedEventArgs e)
        {
        }

        private void Value_MediaOpened(object sender, Unosquare.FFME.Common.MediaOpenedEventArgs e)
        {
            // When a video opens, the form's end time becomes the whole video length. If a caption
            // is selected, its end time changes too, because the EndTimeSpan setter writes
            // through.
            EndTimeSpan = videoMediaElement.NaturalDuration.Value;
            // Clearing the text also clears the selected caption's content, because SubtitleText
            // writes through to it.
            SubtitleText = string.Empty;
        }

        private void Value_PositionChanged(object sender, Unosquare.FFME.Common.PositionChangedEventArgs e)
        {
        }

        public string SubtitleText
        {
            get { return subtitleText; }
            set
            {
                Set("SubtitleText", ref subtitleText, value);
                // This is the write-through rule shared by all editor properties: the field is
                // updated first, then the selected caption receives the same value.
                if (CurrentSubtitleModel != null)
                {
                    CurrentSubtitleModel.Content = value;
                }
            }
        }

        /// <summary>
        /// This attribute is checked by the IDataErrorInfo indexer through
        /// Validator.TryValidateProperty when the view asks for errors on this property.
        /// </summary>
        [CustomTimeSpanAttribut]
        public TimeSpan StartTimeSpan
        {
            get { return startTimeSpan; }
            set
            {
                Set("StartTimeSpan", ref startTimeSpan, value);
                if (CurrentSubtitleModel != null)
                {
                    CurrentSubtitleModel.StartTime = value;
                }
            }
        }

        [CustomTimeSpanAttribut]
        public TimeSpan EndTimeSpan
        {
            get { return endTimeSpan; }
            set
            {
                Set("EndTimeSpan", ref endTimeSpan, value);
                if (CurrentSubtitleModel != null)
                {
                    CurrentSubtitleModel.EndTime = value;
                }
            }
        }
        public double FontSize
        {
            get { return fontSize; }
            set
            {
                Set("FontSize", ref fontSize, value);
                if (CurrentSubtitleModel != null)
                {
                    CurrentSubtitleModel.FontSize = value;
                }
            }
        }
        public List<double> FontSizes
        {
            get { return fontSizes; }
            set { Set("FontSizes", ref fontSizes, value); }
        }
        private string error = string.Empty;

        public SolidColorBrush TextColor
        {
            get { return textColor; }
            set
            {
                Set("TextColor", ref textColor, value);
                if (CurrentSubtitleModel != null)
                {
                    // The caption stores the color as the brush's string form. Selecting a caption
                    // turns that string back into a brush through SubtitlesHelper.GetColor.
                    CurrentSubtitleModel.Foreground = value.ToString();
                }
            }
        }

        /// <summary>
        /// WPF calls this for each bound property name. The property value is read by reflection
        /// and checked against its DataAnnotations attributes; any failure returns "error", and
        /// none returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                try
                {
                    ValidationContext vc = new ValidationContext(this, null, null)
                    {
                        MemberName = columnName
                    };
                    List<ValidationResult> list = new List<ValidationResult>();
                    Validator.TryValidateProperty(GetType().GetProperty(columnName).GetValue(this, null), vc, list);
                    if (list.Count > 0)
                    {
                        return "error";
                    }
                    else
                        return "";
                }
                catch
                {
                    return "数据错误";
                }
            }
        }

        public string Error
        {
            get { return error; }
        }
        public SubtitleAlignmentEnumModel CurrentEnumModel
        {
            get { return currentEnumModel; }
            set
            {
                Set("CurrentEnumModel", ref currentEnumModel, value);
                if (CurrentSubtitleModel != null)
                {
                    CurrentSubtitleModel.SubtitleAlignmentEnum = value;
                }
            }
        }
        public List<SubtitleAlignmentEnumModel> SubtitleAlignmentEnumModels
        {
            get { return subtitleAlignmentEnumModels; }
            set { Set("SubtitleAlignmentEnumModels", ref subtitleAlignmentEnumModels, value); }
        }
        public ObservableCollection<SubtitleModel> SubtitleModels
        {
            get { return subtitleModels; }
            set { Set("SubtitleModels", ref subtitleModels, value); }
        }
        public SubtitleModel CurrentSubtitleModel
        {
            get { return currentSubtitleModel; }
            set
            {
                // The new model is stored before the form is filled, so each property setter below
                // writes back into this same caption and never into the previously selected one.
                Set("CurrentSubtitleModel", ref currentSubtitleModel, value);
                if (value != null)
                {
                    SubtitleText = value.Content;
                    FontSize = value.FontSize;
                    TextColor = new SolidColorBrush(SubtitlesHelper.GetColor(value.Foreground));
                    StartTimeSpan = value.StartTime;
                    EndTimeSpan = value.EndTime;
                    CurrentEnumModel = value.SubtitleAlignmentEnum;
                }

                // The add button shows only while nothing is selected; with a caption selected,
                // the form edits it in place.
                ShowAddSubtitle = value == null;
            }
        }

        private bool showAddSubtitle = true;
        public bool ShowAddSubtitle
        {
            get { return showAddSubtitle; }
            set { Set("ShowAddSubtitle", ref showAddSubtitle, value); }
        }

        public RelayCommand AddSubtitleCommand
        {
            // Every read of a command property builds a new RelayCommand; the view keeps whichever
            // instance it bound.
            get => new RelayCommand(AddSubtitleCommandExcuted);
        }

        private void AddSubtitleCommandExcuted()
        {
            // The new caption copies the current form values; it does not keep a link to the form.
            SubtitleModel model = new SubtitleModel()
            {
                Content = SubtitleText,
                FontSize = FontSize,
                Foreground = TextColor.ToString(),
                StartTime = StartTimeSpan,
                EndTime = EndTimeSpan,
                SubtitleAlignmentEnum = CurrentEnumModel
            };
            SubtitleModels.Add(model);
            // Only the text is reset; the times, size, color and alignment stay for the next
            // caption.
            ClearContent();
            UpdateModelsIndex();
        }

        public RelayCommand ConfirmSubtitleCommand
        {
            get => new RelayCommand(ConfirmSubtitleCommandExcuted);
        }

        private void ConfirmSubtitleCommandExcuted()
        {
            ClearContent();
        }

        private void ClearContent()
        {
            // The selection is cleared first, so emptying SubtitleText does not erase the content
            // of the caption that was being edited.
            CurrentSubtitleModel = null;
            SubtitleText = string.Empty;
        }

        /// <summary>
        /// Captions are numbered from 1 in list order. For example, with captions 1, 2 and 3,
        /// deleting the second renumbers the remaining two as 1 and 2.
        /// </summary>
        private void UpdateModelsIndex()
        {
            var index = 1;
            foreach (var subtitleModel in SubtitleModels)
            {
                subtitleModel.Index = index;
                index++;
            }
        }

        public RelayCommand<SubtitleModel> DeleteSubtitleModelCommand
        {
            get => new RelayCommand<SubtitleModel>(DeleteSubtitleModelCommandExcuted);
        }

        private void DeleteSubtitleModelCommandExcuted(SubtitleModel obj)
        {
            SubtitleModels.Remove(obj);
            UpdateModelsIndex();
        }

        public RelayCommand ClearSubtitleCommand
        {
            get => new RelayCommand(ClearSubtitleCommandExcuted);
        }

        private void ClearSubtitleCommandExcuted()
        {
            SubtitleModels.Clear();
        }

        public RelayCommand ExportCommand
        {
            get => new RelayCommand(ExportCommandExcuted);
        }

        private void ExportCommandExcuted()
        {
            AnalysisReportHelper.Report_CustomEvent("导出字幕视频");
            // Membership is read from the account object at click time, not from MainViewModel's
            // polled IsVIP.
            if (UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP)
            {
                var model = new ExportModel();
                // The export window receives the source path and full duration of the loaded
                // video, and the mode is set to subtitles.
                model.MediaSource = VideoMediaElement.Source.OriginalString;
                model.NaturalDuration = VideoMediaElement.NaturalDuration.Value;
                model.ExportEnum = ExportEnum.Subtitles;
                ExportSettingWindow exportSettingWindow = new ExportSettingWindow(model);
                // The modal dialog takes the main window's current size and is centred over it;
                // this command returns after the dialog closes.
                exportSettingWindow.Width = Application.Current.MainWindow.ActualWidth;
                exportSettingWindow.Height = Application.Current.MainWindow.ActualHeight;
                exportSettingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                exportSettingWindow.Owner = Application.Current.MainWindow;
                exportSettingWindow.ShowDialog();
            }
            else
            {
                UserAccountHelper.DefaultAccount.ShowLimitToastView();

            }
        }

        public RelayCommand<SubtitleModel> SelectedCommand
        {
            get => new RelayCommand<SubtitleModel>(SelectedCommandExcuted);
        }

        private void SelectedCommandExcuted(SubtitleModel obj)
        {
            CurrentSubtitleModel = obj;
        }


        public RelayCommand PlayCommand
        {
            get => new RelayCommand(PlayCommandExcuted);
        }

        private async void PlayCommandExcuted()
        {
            // From the stopped state, playback is rewound to zero and advanced one frame before
            // Play, so it restarts from the beginning instead of the stopped position.
            if (VideoMediaElement.MediaState == Unosquare.FFME.Common.MediaPlaybackState.Stop)
            {
                await VideoMediaElement.Seek(TimeSpan.Zero);
                await VideoMediaElement.StepForward();
            }
            await VideoMediaElement.Play();
        }

        public RelayCommand PauseCommand
        {
            get => new RelayCommand(PauseCommandExcuted);
        }

        private async void PauseCommandExcuted()
        {
            await VideoMediaElement.Pause();
        }

        public RelayCommand<DragEventArgs> DropAddFileCmd
        {
            get => new RelayCommand<DragEventArgs>(DropAddFileExcuted);
        }

        private async void DropAddFileExcuted(DragEventArgs e)
        {
            // Only .mp4 files are accepted; the extension is lower-cased first, so ".MP4" also
            // matches.
            string[] fileFilters = { ".mp4" };
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (files.Length > 0)
            {
                for (int i = 0; i < files.Count(); i++)
                {
                    FileInfo fileinfo = new FileInfo(files[i]);
                    // Files larger than 2147483648 bytes are skipped. Each accepted file replaces
                    // the previous one in the player, so the last file that opens is the one
                    // shown.
                    if (fileFilters.Contains(fileinfo.Extension.ToLower()) && fileinfo.Length <= 2147483648)
                    {
                        // Unlike AddFileCmdExcuted, this path has no duration check for
                        // non-members and does not wait for VideoMediaElement to be assigned.
                        var opened = await VideoMediaElement.Open(new Uri(fileinfo.FullName));
                        ShowAddVideo = !opened;
                        if (!opened)
                        {
                            // Setting true and then false raises two change notifications. A
                            // binding can react to a failed open even though the stored value ends
                            // as false.
                            IsAddTitle = true;
                            IsAddTitle = false;
                        }
                    }
                }
            }
        }

        public RelayCommand<string> AddFileCmd
        {
            get => new RelayCommand<string>(AddFileCmdExcuted);
        }

        private async void AddFileCmdExcuted(string FileFullName)
        {
            #region 时长限制

            // For non-members, Windows Media Player reads the duration in seconds. Anything over
            // 9:59 is refused: a 600-second video exceeds 599 seconds and is rejected.
            if (!App.Locator.Main.IsVIP)
            {
                WindowsMediaPlayer wmp = new WindowsMediaPlayer();
                var duration = TimeSpan.FromSeconds(wmp.newMedia(FileFullName).duration);
                if (duration > new TimeSpan(0, 9, 59))
                {
                    wmp.close();
                    // If the user accepts the not-a-member dialog, the purchase view opens through
                    // MainViewModel; either way, the file is not opened.
                    if (MessageBoxWindow.ShowDialog("NotVipMsg", Application.Current.MainWindow, MsgBoxType.OK)
                        .Value)
                    {
                        App.Locator.Main.VIPMethod();
                    }

                    return;
                }
                wmp.close();
            }

            #endregion

            // This polls every 50 ms until the view has assigned the player; if the player is
            // never assigned, the loop never ends.
            while (VideoMediaElement == null)
            {
                await Task.Delay(50);
            }

            var opened = await VideoMediaElement.Open(new Uri(FileFullName));
            // On a successful open the drop area is hidden. On failure it stays visible and
            // IsAddTitle is pulsed, the same as in the drop path.
            ShowAddVideo = !opened;
            if (!opened)
            {
                IsAddTitle = true;
                IsAddTitle = false;
            }
        }

        

        private bool _isAddTitle;

        public bool IsAddTitle
        {
            get { return _isAddTitle; }
            set
            {
                Set("IsAddTitle", ref _isAddTitle, value);
            }
        }
    }
}
