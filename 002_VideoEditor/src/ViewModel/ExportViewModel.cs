/*
 * Runs the export of the current media through an external command built from the export model and
 * shows its progress. The constructor copies the duration, preview image and a free file name from
 * the model. The confirm command resolves the output path, asks before overwriting, and builds
 * command arguments for either a subtitle burn-in or a stream-copy clip. It then runs the command
 * on a worker task that marshals progress and the final state back through the dispatcher. A token
 * source shared with the cancel command lets that run be stopped.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VideoEditor.Helper;
using VideoEditor.Models;
using System.Threading;
using Microsoft.WindowsAPICodePack.Dialogs;
using VideoEditor.Views;

namespace VideoEditor.ViewModel
{
    public class ExportViewModel : ViewModelBase
    {
        private ExportModel exportModel;

        /// <summary>
        /// Runs InitLoad before the image is copied, so FolderName's setter has already pushed the
        /// base folder into ValueBase.
        /// </summary>
        public ExportViewModel(ExportModel model)
        {
            exportModel = model;
            InitLoad();
            Image = model.Image;
        }

        private void InitLoad()
        {
            NaturalDuration = exportModel.NaturalDuration;
            // Asks the helper for a name derived from the media source that is checked against the
            // current base folder.
            FileName = FileNameCheckHelper.GetNewFileName(exportModel.MediaSource, ValueBase.BaseFolder);
            FolderName = ValueBase.BaseFolder;
        }

        private ImageSource image;
        public ImageSource Image
        {
            set => Set(ref image, value);
            get => image;
        }
        private TimeSpan naturalDuration;
        public TimeSpan NaturalDuration
        {
            set => Set(ref naturalDuration, value);
            get => naturalDuration;
        }
        private string fileName;
        public string FileName
        {
            get => fileName;
            set => Set(ref fileName, value);
        }
        private string folderName;
        /// <summary>
        /// Every write also becomes the shared base folder and the displayed folder, so later
        /// exports start from the last chosen location.
        /// </summary>
        public string FolderName
        {
            set
            {
                Set(ref folderName, value);
                ValueBase.BaseFolder = value;
                ShowFolderName = value;
            }
            get => folderName;
        }
        private string showFolderName;
        public string ShowFolderName
        {
            set => Set(ref showFolderName, value);
            get => showFolderName;
        }
        /// <summary>
        /// The three Cmd flags describe the export stage: waiting starts true, running is set when
        /// the task starts, and completed is set only when a run ends without cancellation.
        /// </summary>
        private bool cmdWaiting = true;
        public bool CmdWaiting
        {
            set => Set(ref cmdWaiting, value);
            get => cmdWaiting;
        }
        private bool cmdRuning;
        public bool CmdRuning
        {
            get => cmdRuning;
            set => Set(ref cmdRuning, value);
        }
        private bool cmdCompleted;
        public bool CmdCompleted
        {
            get => cmdCompleted;
            set => Set(ref cmdCompleted, value);
        }

        private double progress;
        public double Progress
        {
            get => progress;
            set => Set(ref progress, value);
        }
        private bool fileCoverRemindOpen;
        public bool FileCoverRemindOpen
        {
            get => fileCoverRemindOpen;
            set => Set(ref fileCoverRemindOpen, value);
        }

        /// <summary>
        /// Each read builds a new command instance; the handler only changes the folder when the
        /// picker returns Ok.
        /// </summary>
        public RelayCommand SelectedFolderCommand => new RelayCommand(SelectedFolderCommandExcuted);
        private void SelectedFolderCommandExcuted()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                FolderName = dialog.FileName;
                ValueBase.BaseFolder = dialog.FileName;
            }
        }
        private string outPath = string.Empty;
        public string OutPath
        {
            get => outPath;
        }
        public RelayCommand ConfirmCommand => new RelayCommand(ConfirmCommandExcuted);
        /// <summary>
        /// The output keeps the source's extension, so "a.mp4" with FileName "b" in folder F gives
        /// F\b.mp4.
        /// </summary>
        private void ConfirmCommandExcuted()
        {
            string folder = ValueBase.BaseFolder;

            var extension = Path.GetExtension(exportModel.MediaSource);
            outPath = Path.Combine(ValueBase.BaseFolder, FileName + extension);
            // An existing file is deleted only when the dialog returns true; any other result ends
            // the export before anything runs.
            if (File.Exists(outPath))
            {
                FileCoverRemindOpen = true;
                var remind = new FileCoverRemind();
                remind.MyFileCoverName = FileName;
                remind.Width = Application.Current.MainWindow.ActualWidth;
                remind.Height = Application.Current.MainWindow.ActualHeight;
                remind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                remind.Owner = Application.Current.MainWindow;
                var result = remind.ShowDialog();
                if (result == true)
                {
                    File.Delete(outPath);
                }
                else
                {
                    return;
                }
            }

            string args = string.Empty;
            string srtName = string.Empty;

            if (exportModel.ExportEnum == ExportEnum.Subtitles)
            {
                // A unique name keeps the temporary subtitle file from clashing with files already
                // in the export folder.
                srtName = Guid.NewGuid().ToString() + ".srt";
                using (StreamWriter sr = new StreamWriter(Path.Combine(folder, srtName)))
                {
                    foreach (var item in App.Locator.Subtitles.SubtitleModels)
                    {
                        // Writes one SRT block per subtitle: index, "hh:mm:ss,fff -->
                        // hh:mm:ss,fff", then the text in a font tag with a {\anN} alignment tag;
                        // the colour drops the first three characters, so "#FF112233" becomes
                        // "112233".
                        sr.WriteLine(item.Index.ToString() + "\r\n" + string.Format("{0:hh\\:mm\\:ss\\,fff}", item.StartTime) + " --> " + string.Format("{0:hh\\:mm\\:ss\\,fff}", item.EndTime) + "\r\n" + string.Format("<font size=\"{0}\" color=\"#{3}\">{{\\an{1}}}{2}</font>", item.FontSize, item.SubtitleAlignmentEnum.Align, item.Content, item.Foreground.Substring(3)));
                        sr.WriteLine();
                    }
                }

                // The folder goes through SubtitlesHelper before the file name is appended,
                // because it is embedded in single quotes inside the subtitles filter argument.
                string fold = SubtitlesHelper.FormatPath(folder) + srtName;
                args = " -i \"" + exportModel.MediaSource + "\"  -vf subtitles=\"'" + fold + "'\" \"" + outPath + "\"";
            }
            else if (exportModel.ExportEnum == ExportEnum.VideoClip)
            {
                // Seeks to the start, copies both streams without re-encoding, and limits the
                // length to End minus Start, so 00:01:00 to 00:01:30 gives -t 00:00:30.
                args = string.Format("-ss {0}  -i \"{1}\" -vcodec copy -acodec copy -t {2} \"{3}\"   -preset slow", exportModel.StartTime, exportModel.MediaSource, exportModel.EndTime - exportModel.StartTime, outPath);
            }
            CmdWaiting = false;
            CmdRuning = true;
            // A new source per run; the cancel command cancels whichever source was created most
            // recently.
            tokenSource = new CancellationTokenSource();
            Task.Run(() =>
            {
                new CmdHelper(args, (time) =>
                {
                    if (time != TimeSpan.Zero)
                    {
                        // Progress is a percentage of the model's duration: 30 seconds reported on
                        // a 120-second source gives 25. Zero times are skipped.
                        double pro = (time.TotalSeconds / exportModel.NaturalDuration.TotalSeconds) * 100;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Progress = pro;
                        });
                    }
                }, tokenSource);
                // A cancelled export is not completed: its cut-off output goes.
                bool cancelled = tokenSource.IsCancellationRequested;
                if (cancelled)
                {
                    File.Delete(outPath);
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Progress = 100;
                    });
                }
                // Waits half a second after the run before the temporary subtitle file is deleted.
                Thread.Sleep(500);
                if (exportModel.ExportEnum == ExportEnum.Subtitles)
                {
                    File.Delete(Path.Combine(folder, srtName));
                }
                // Both the waiting and running flags end false, so neither stage shows again until
                // the view model is recreated.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CmdWaiting = false;
                    CmdRuning = false;
                    CmdCompleted = !cancelled;
                });
            });
        }

        public RelayCommand CancelExportCommand => new RelayCommand(CancelExportCommandExcuted);
        private CancellationTokenSource tokenSource;
        private void CancelExportCommandExcuted()
        {
            tokenSource?.Cancel();
        }
    }
}
