/*
 * Drives the home page: it takes video files from an open dialog or a drop, and for users who are
 * not VIP it rejects any file longer than 9 minutes 59 seconds, offering the upgrade instead.
 * Accepted files are handed to one of four feature pages. The caller's parameter or the drop
 * target's element name picks the page. The chosen page's view model receives them through its
 * AddFileCmd. After handing them over, the main view model's return control is made visible.
 */
using System;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Controls;
using NetPower.AnalysisReport;
using VideoEditor.EasyPay.View;
using VideoEditor.Infrastructure.Class;
using WMPLib;
namespace VideoEditor.ViewModel
{
    public class HomePageViewModel: ViewModelBase
    {
        private FrameNavigationService _navigationService;
        public HomePageViewModel(FrameNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Operate selects the target page; the values handled are "Edit", "Clip", "Join" and
        /// "Subtitles".
        /// </summary>
        public RelayCommand<string> AddFileCmd => new RelayCommand<string>(AddFileMethod);

        private void AddFileMethod(string Operate)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "视频文件|;*.mp4;*.avi;*.mkv";
            // With a single selection, FileNames holds just the one chosen file, so the array and
            // single-name branches below receive the same file.
            ofd.Multiselect = false;
            if (ofd.ShowDialog() == true)
            {
                if (!App.Locator.Main.IsVIP)
                {

                    WindowsMediaPlayer player = new WindowsMediaPlayer();
                    // The limit is TimeSpan(0, 9, 59), that is 599 seconds: a 600-second file
                    // stops the import, and the upgrade runs only if the dialog returns true.
                    foreach (var item in ofd.FileNames)
                    {
                        TimeSpan span = TimeSpan.FromSeconds(player.newMedia(item).duration);
                        if (span > new TimeSpan(0, 09, 59))
                        {
                            player.close();
                            bool? result = MessageBoxWindow.ShowDialog("NotVipMsg", Application.Current.MainWindow);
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
                }
                AnalysisReportHelper.Report_CustomEvent("导入视频");
                // Navigation happens before AddFileCmd runs, so the page is shown as its view
                // model loads the file; Edit and Join take the whole array, Clip and Subtitles a
                // single name.
                switch (Operate)
                {
                    case "Edit":
                        _navigationService.NavigateTo("EditVideoPage");
                        App.Locator.EditVideoVM.AddFileCmd.Execute(ofd.FileNames);
                        // Only the edit page sends false on the "ForceMax" token after navigating.
                        Messenger.Default.Send<object>(false, "ForceMax");
                        AnalysisReportHelper.Report_CustomEvent("编辑");
                        break;
                    case "Clip":
                        _navigationService.NavigateTo("ClipVideoPage");
                        App.Locator.VideoClip.AddFileCmd.Execute(ofd.FileName);
                        AnalysisReportHelper.Report_CustomEvent("剪辑");
                        break;
                    case "Join":
                        _navigationService.NavigateTo("JoinVideoPage");
                        App.Locator.Join.AddFileCmd.Execute(ofd.FileNames);
                        AnalysisReportHelper.Report_CustomEvent("拼接");
                        break;
                    case "Subtitles":
                        _navigationService.NavigateTo("SubVideoPage");
                        App.Locator.Subtitles.AddFileCmd.Execute(ofd.FileName);
                        AnalysisReportHelper.Report_CustomEvent("加字幕");
                        break;
                    default:
                        break;
                }
                // Set even when Operate matches no case and no page was opened.
                App.Locator.Main.ReturnControlVis = Visibility.Visible;
            }
        }

        public RelayCommand<DragEventArgs> DragFileCmd => new RelayCommand<DragEventArgs>(DragFileMethod);

        private void DragFileMethod(DragEventArgs e)
        {

            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }
            // The extension is the text after the last dot, lower-cased, so "clip.MP4" passes; a
            // name without a dot is checked whole. One unsupported file rejects the entire drop.
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            var lastNames = new string[]
            {
                "mp4","avi","mkv"
            };
            foreach(var file in files)
            {
                string[] data = file.Split('.');
                if (!lastNames.Contains(data.Last().ToLower()))
                {
                    MessageBoxWindow.ShowDialog("JoinErrorTitle", Application.Current.MainWindow, MsgBoxType.OK);
                    return;
                }
            }

            if (files.Length < 0)
            {
                return;
            }
            // Same 599-second limit as the dialog path, checked on every dropped file before any
            // page is opened.
            if (!App.Locator.Main.IsVIP)
            {

                WindowsMediaPlayer player = new WindowsMediaPlayer();
                foreach (var item in files)
                {
                    TimeSpan span = TimeSpan.FromSeconds(player.newMedia(item).duration);
                    if (span > new TimeSpan(0, 09, 59))
                    {
                        player.close();
                        bool? result = MessageBoxWindow.ShowDialog("NotVipMsg",Application.Current.MainWindow);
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
            }
            // The element that raised the drop decides the page; Clip and Subtitles use only the
            // first dropped file, and the other files are not passed on.
            switch ((e.Source as FrameworkElement).Name)
            {

                case "EditBTN":
                    _navigationService.NavigateTo("EditVideoPage");
                    App.Locator.EditVideoVM.AddFileCmd.Execute(files);
                    Messenger.Default.Send<object>(false, "ForceMax");
                    break;
                case "ClipBTN":
                    _navigationService.NavigateTo("ClipVideoPage");
                    App.Locator.VideoClip.AddFileCmd.Execute(files[0]);
                    break;
                case "JoinBTN":
                    _navigationService.NavigateTo("JoinVideoPage");
                    App.Locator.Join.AddFileCmd.Execute(files);
                    break;
                case "SubtitlesBTN":
                    _navigationService.NavigateTo("SubVideoPage");
                    App.Locator.Subtitles.AddFileCmd.Execute(files[0]);
                    break;
                default:
                    break;
            }
            // Shown after any matched or unmatched drop target that passed the checks above.
            App.Locator.Main.ReturnControlVis = Visibility.Visible;
        }
    }
}
