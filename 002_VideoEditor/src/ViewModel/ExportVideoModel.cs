using NetPower.Common;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;
using VideoEditor.Models;
using System.IO;
using FFMpegCore;
using FFMpegCore.Exceptions;
using System.Windows.Media;
using System.Threading;
using VideoEditor.Helper;

namespace VideoEditor.ViewModel
{
    /// <summary>
    /// 视频导出、视频合成
    /// </summary>
    public class ExportVideoModel : ViewModelBase, IDialogResultable<string>
    {
        CancellationTokenSource tokenSource;

        string TempFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public Action CloseAction { get; set; }


        public RelayCommand CloseCmd
        {
            get
            {
                return new RelayCommand(() => CloseMethod());
            }
        }

        private RelayCommand _loadedCmd;

        public RelayCommand LoadedCmd
        {
            get
            {
                if (_loadedCmd == null)
                {
                    _loadedCmd = new RelayCommand(() => LoadedMethod());
                }
                return _loadedCmd;
            }
            set { _loadedCmd = value; }
        }

        private RelayCommand _selectPathCmd;

        public RelayCommand SelectPathCmd
        {
            get
            {
                if (_selectPathCmd == null)
                {
                    _selectPathCmd = new RelayCommand(() => SelectPathMethod());
                }
                return _selectPathCmd;
            }
            set { _selectPathCmd = value; }
        }

        private RelayCommand _exportCmd;

        public RelayCommand ExportCmd
        {
            get
            {
                if (_exportCmd == null)
                {
                    _exportCmd = new RelayCommand(async () => await ExportMethodAsync());
                }
                return _exportCmd;
            }
            set { _exportCmd = value; }
        }

        private RelayCommand _exportOKCmd;

        public RelayCommand ExportOKCmd
        {
            get
            {
                if (_exportOKCmd == null)
                {
                    _exportOKCmd = new RelayCommand(() => ExportOKMethod());
                }
                return _exportOKCmd;
            }
            set { _exportOKCmd = value; }
        }

        private ObservableCollection<JoinFileInfoModel> _joinList;
        /// <summary>
        /// 要合并的文件列表
        /// </summary>
        public ObservableCollection<JoinFileInfoModel> JoinList
        {
            get
            {
                return _joinList;
            }
            set
            {
                _joinList = value;
                this.RaisePropertyChanged(() => JoinList);
            }
        }

        private string _savePath;
        /// <summary>
        /// 合并之后的路径
        /// </summary>
        public string SavePath
        {
            get
            {
                return _savePath;
            }
            set
            {
                _savePath = value;
                this.RaisePropertyChanged(() => SavePath);
            }
        }

        private string _saveName;

        /// <summary>
        /// 导出文件名称
        /// </summary>
        public string SaveName
        {
            get
            {
                return _saveName;
            }
            set
            {
                _saveName = value.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ? value : value + ".mp4";
                this.RaisePropertyChanged(() => SaveName);
            }
        }

        private ImageSource _firstFrame;
        /// <summary>
        /// 合并之前的首桢
        /// </summary>
        public ImageSource FirstFrame
        {
            get => _firstFrame;
            set => Set(ref _firstFrame, value);
        }

        private string _result = string.Empty;
        /// <summary>
        /// 导出的视频
        /// </summary>
        public string Result
        {
            get => _result;
            set => Set(ref _result, value);
        }

        private Visibility _exportVisibility = Visibility.Visible;

        /// <summary>
        /// 导出页
        /// </summary>
        public Visibility ExportVisibility
        {
            get
            {
                return _exportVisibility;
            }
            set
            {
                _exportVisibility = value;
                this.RaisePropertyChanged(() => ExportVisibility);
            }
        }

        private Visibility _proVisibility = Visibility.Collapsed;

        /// <summary>
        /// 进度条页
        /// </summary>
        public Visibility ProVisibility
        {
            get
            {
                return _proVisibility;
            }
            set
            {
                _proVisibility = value;
                this.RaisePropertyChanged(() => ProVisibility);
            }
        }


        private Visibility _joinOKVisibility = Visibility.Collapsed;

        /// <summary>
        /// 完成页
        /// </summary>
        public Visibility JoinOKVisibility
        {
            get
            {
                return _joinOKVisibility;
            }
            set
            {
                _joinOKVisibility = value;
                this.RaisePropertyChanged(() => JoinOKVisibility);
            }
        }




        private bool _btnEnabled = true;
        public bool BtnEnabled
        {
            get
            {
                return _btnEnabled;
            }
            set
            {
                _btnEnabled = value;
                this.RaisePropertyChanged(() => BtnEnabled);
            }
        }

        private double _joinValue;
        /// <summary>
        /// 视频合并进度
        /// </summary>
        public double JoinValue
        {
            get
            {
                return _joinValue;
            }
            set
            {
                _joinValue = value;
                this.RaisePropertyChanged(() => JoinValue);
            }
        }


        private string _joinValueStr;
        /// <summary>
        /// 视频合并进度字符串
        /// </summary>
        public string JoinValueStr
        {
            get
            {
                return _joinValueStr;
            }
            set
            {
                _joinValueStr = value + "%";
                this.RaisePropertyChanged(() => JoinValueStr);
            }
        }

        private bool _isErrorTitle;
        /// <summary>
        /// 是否刷新视频题目
        /// </summary>
        public bool IsErrorTitle
        {
            get
            {
                return _isErrorTitle;
            }
            set
            {
                _isErrorTitle = value;
                this.RaisePropertyChanged(() => IsErrorTitle);
            }
        }

        public string OutputPath
        {
            get
            {
                return SavePath + "\\" + SaveName;
            }
        }
        /// <summary>
        /// 复合体
        /// </summary>
        public List<JoinFileInfoModel> ComplexVideo
        {
            get; set;
        }

        /// <summary>
        /// 复合音频
        /// </summary>
        public List<JoinFileInfoModel> ComplexAudio
        {
            get; set;
        }
        /// <summary>
        /// 复合字幕
        /// </summary>
        public List<SubtitleModel> ComplexSubtitle
        {
            get; set;
        }
        /// <summary>
        /// 标记复合导出
        /// </summary>
        public bool ComplexExport { get; set; }

        public List<JoinFileInfoModel> TemporaryComplexVideo { get; set; }

        string assName = Guid.NewGuid().ToString() + ".ass";

        string vidName = Guid.NewGuid().ToString() + ".mp4";

        string resultName = Guid.NewGuid().ToString() + ".mp4";




        #region 方法

        /// <summary>
        /// 加载
        /// </summary>
        private void LoadedMethod()
        {
            ExportVisibility = Visibility.Visible;
            ProVisibility = Visibility.Collapsed;
            JoinOKVisibility = Visibility.Collapsed;
            if (JoinList != null && JoinList.Count > 0)
            {
                SavePath = JoinList[0].Path;
                SaveName = DateTime.Now.ToString("yyyyMMddHHmmss");
                FirstFrame = JoinList[0].FirstFrame;
            }

            if (ComplexExport && ComplexVideo != null && ComplexVideo.Count > 0)
            {
                SavePath = ComplexVideo[0].Path;
                SaveName = DateTime.Now.ToString("yyyyMMddHHmmss");
                FirstFrame = ComplexVideo[0].FirstFrame;
            }

        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void CloseMethod()
        {
            CloseAction?.Invoke();
            DeleteTempFile();
        }

        /// <summary>
        /// 选择要导出的路径
        /// </summary>
        private void SelectPathMethod()
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!Directory.Exists(folderBrowserDialog.SelectedPath))
                {
                    Directory.CreateDirectory(folderBrowserDialog.SelectedPath);
                }
                SavePath = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        private async Task ExportMethodAsync()
        {
            if (ComplexExport)
            {
                await ComplexExportMethod();
            }
            else
            {

                ExportVisibility = Visibility.Collapsed;
                ProVisibility = Visibility.Visible;
                App.Locator.Main.Waiting = true;
                _ = Task.Run(async () =>
                  {
                      JoinProgress(0);
                      if (Join(OutputPath, JoinList.Select(InputPath).ToArray()))
                      {
                          JoinProgress(100);
                          ProVisibility = Visibility.Collapsed;
                          JoinOKVisibility = Visibility.Visible;
                      }
                      else
                      {
                          IsErrorTitle = true;
                          IsErrorTitle = false;
                          ExportVisibility = Visibility.Visible;
                          ProVisibility = Visibility.Collapsed;
                      }
                      DeleteTempFile();
                      App.Locator.Main.Waiting = false;
                  });
            }

        }

        /// <summary>
        /// 复合导出
        /// </summary>
        /// <returns></returns>
        private async Task ComplexExportMethod()
        {
            ExportVisibility = Visibility.Collapsed;
            ProVisibility = Visibility.Visible;
            App.Locator.Main.Waiting = true; 

            await Task.Run(async () =>
            {
                IMediaAnalysis analysis = null;
                JoinProgress(1);
                VideoSort();//视频排序
                List<string> newfile = new List<string>();//看前面还有没有素材
                    JoinProgress(5);
                for (int a = 0; a < App.Locator.EditVideoVM.Mp4FileList.Count; a++)
                {
                    string name = DateTime.Now.ToFileTimeUtc().ToString() + ".mp3";
                    string path = TempFolder + "\\WMTemp\\" + name;
                    int rightBar = App.Locator.EditVideoVM.VideoThumbPosition[App.Locator.EditVideoVM.Mp4FileList[a].FullPath][1];
                    int leftBar = App.Locator.EditVideoVM.VideoThumbPosition[App.Locator.EditVideoVM.Mp4FileList[a].FullPath][0];
                    double totalSeconds = (rightBar - leftBar) / App.Locator.EditVideoVM.Dial_Cell_S;

                    string command = $" -f lavfi -i anullsrc=r=44100:cl=stereo -t {totalSeconds} \"{path}\"";
                    tokenSource = new CancellationTokenSource();
                    new CmdHelper(command, (TimeSpan time) =>
                    {
#if DEBUG
                        Trace.WriteLine(time);
#endif
                    }, tokenSource);
                    newfile.Add(path);

                }
                if (TemporaryComplexVideo!=null)
                {
                    TemporaryComplexVideo.Clear();
                }
                else
                {
                    TemporaryComplexVideo = new List<JoinFileInfoModel>();
                }
                TemporaryComplexVideo.AddRange(ComplexVideo);
                bool joined = true;
                if (ComplexVideo.Count > 1)
                {
                    OtherFormatsVideoTranscoding();//其他格式 视频转码
                    JoinProgress(10);
                    AddBlackFramesToTheVideo();
                        JoinProgress(15);
                    var paths = TemporaryComplexVideo.Select(InputPath).ToArray();
                        if (ComplexSubtitle != null && ComplexSubtitle.Count > 0)
                    {
                        joined = Join(TempFolder + "\\WMTemp\\" + assName + ".mp4", paths);
                        if (joined)
                        {
                            analysis = FFProbe.Analyse(TempFolder + "\\WMTemp\\" + assName + ".mp4");
                            ///***字幕***
                            vidName = GenerateSubtitleFile(analysis, TempFolder + "\\WMTemp\\" + assName + ".mp4");
                        }
                    }
                    else
                    {
                        joined = Join(TempFolder + "\\WMTemp\\" + vidName, paths);
                    }

                }
                else if (TemporaryComplexVideo.Count == 1)
                {
                    vidName = ComplexVideo[0].Name;
                    OtherFormatsVideoTranscoding();//其他格式 视频转码
                    JoinProgress(15);
                    if (ComplexSubtitle != null && ComplexSubtitle.Count > 0)
                                        {
                    analysis = TemporaryComplexVideo[0].FileAnalysis;
                    vidName = GenerateSubtitleFile(analysis, InputPath(TemporaryComplexVideo[0]));
                    }
                    JoinProgress(50);
                }
                if (!joined)
                {
                    ExportVisibility = Visibility.Visible;
                    ProVisibility = Visibility.Collapsed;
                    DeleteTempFile();
                    App.Locator.Main.Waiting = false;
                    return;
                }

                if (TemporaryComplexVideo != null && TemporaryComplexVideo.Count > 0)
                {
                    for (int i = 0; i < newfile.Count; i++)
                    {
                        string nextName = Guid.NewGuid().ToString() + ".mp4";
                        string frameArgs = $" -i \"{TempFolder + "\\WMTemp\\" + vidName}\" -i \"{newfile[i]}\" -c copy -y \"{TempFolder + "\\WMTemp\\" + nextName}\"";
                        tokenSource = new CancellationTokenSource();
                        new CmdHelper(frameArgs, (TimeSpan time) => {
#if DEBUG
                            Trace.WriteLine(time);
#endif
                        }, tokenSource);
                        vidName = nextName;
                    }
                    JoinProgress(60);

                    string res = Guid.NewGuid().ToString() + ".mp4";
                    string complexStr = string.Empty;
                    // An earlier export's result goes, so a failed mix leaves nothing to copy.
                    File.Delete(TempFolder + "\\WMTemp\\" + resultName);
                    for (int i = 0; i < ComplexAudio.Count; i++)
                    {
                        if (i == ComplexAudio.Count - 1)
                        {
                            res = resultName;
                        }
                        int audioLeft = App.Locator.EditVideoVM.AudioThumbPosition[ComplexAudio[i].FullPath][0];
                        audioLeft = (int)((audioLeft / App.Locator.EditVideoVM.Dial_Cell_S) * 1000);

                        string audioStr = $"-y -i \"{TempFolder}\\WMTemp\\{vidName}\" -i \"{ComplexAudio[i].FullPath}\" -filter_complex \"[1]adelay = { audioLeft }| { audioLeft } =[s1]; [0][s1]amix\" -c:v copy \"{ TempFolder }\\WMTemp\\{ res }\"";
                        tokenSource = new CancellationTokenSource();
                        new CmdHelper(audioStr, (TimeSpan time) => {
#if DEBUG
                            Trace.WriteLine(time);
#endif
                        }, tokenSource);
                        string previousName = vidName;
                        vidName = res;
                        res = previousName;
                    }
                    JoinProgress(80);

                }
                JoinProgress(100);

                // A step that failed leaves no result to copy: the export panel comes back.
                bool copied = CopyToFile(TempFolder + "\\WMTemp\\" + vidName,OutputPath);
                ProVisibility = Visibility.Collapsed;
                if (copied) JoinOKVisibility = Visibility.Visible; else ExportVisibility = Visibility.Visible;
                DeleteTempFile();
                App.Locator.Main.Waiting = false;
            });
        }

        /// <summary>
        /// The file an item is read from: its transcoded copy when one was made.
        /// </summary>
        static string InputPath(JoinFileInfoModel item)
        {
            return String.IsNullOrEmpty(item.TransCodingPath) ? item.FullPath : item.TransCodingPath;
        }

        /// <summary>
        /// FFMpeg.Join throws when the join fails (ArgumentException for an odd frame size): a
        /// failure, thrown or returned, answers false.
        /// </summary>
        static bool Join(string output, string[] paths)
        {
            try
            {
                return FFMpeg.Join(output, paths);
            }
            catch (Exception ex) when (ex is FFMpegException || ex is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// 视频合并
        /// </summary>
        void MergeVideo()
        {
        }

        /// <summary>
        /// 其他格式视频转码
        /// </summary>
        void OtherFormatsVideoTranscoding()
        {
            foreach (var item in ComplexVideo)
            {


                IMediaAnalysis analysis = FFProbe.Analyse(item.FullPath);
                if (string.Equals(analysis.PrimaryVideoStream.CodecName, "mpeg4") ||
                        string.Equals(analysis.PrimaryVideoStream.CodecName, "mpeg2video"))
                {
                    var path = TempFolder + "\\WMTemp\\" + item.Name + ".mp4";
                    if (!Directory.Exists(TempFolder + "\\WMTemp"))
                    {
                        Directory.CreateDirectory(TempFolder + "\\WMTemp");
                    }
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    string str = " -i \"" + item.FullPath + "\" -vcodec h264 -acodec aac \"" + path;
                    tokenSource = new CancellationTokenSource();
                    new CmdHelper(str, (TimeSpan time) => {
#if DEBUG
                            Trace.WriteLine(time);
#endif
                        }, tokenSource);
                    analysis = FFProbe.Analyse(path);
                    item.TransCodingPath = path;
                }
                item.FileAnalysis = analysis;   
            }
        }

        /// <summary>
        /// 给视频添加黑帧
        /// </summary>
        void AddBlackFramesToTheVideo()
        {
            for (int i = 0; i < ComplexVideo.Count - 1; i++)
            {
                string frameName = DateTime.Now.ToFileTimeUtc().ToString() + ".mp4";
                string frameSetPath = TempFolder + "\\WMTemp\\" + frameName;


                int rightBarOne = App.Locator.EditVideoVM.VideoThumbPosition[ComplexVideo[i].FullPath][1];
                int leftBarTwo = App.Locator.EditVideoVM.VideoThumbPosition[ComplexVideo[i + 1].FullPath][0];


                double frameTotalSeconds = (leftBarTwo - rightBarOne) / App.Locator.EditVideoVM.Dial_Cell_S;


                string frameStr = $" -i \"{ComplexVideo[i].FullPath}\" -vf tpad=stop_mode=add:stop_duration={frameTotalSeconds} -ss 0 -t 480 \"{frameSetPath}\"";
                tokenSource = new CancellationTokenSource();
                new CmdHelper(frameStr, (TimeSpan time) =>
                {
#if DEBUG
                        Trace.WriteLine(time);
#endif
                    }, tokenSource);
                TemporaryComplexVideo[i].FullPath = frameSetPath;
                TemporaryComplexVideo[i].TotalTime = ComplexVideo[i].TotalTime + TimeSpan.FromSeconds(frameTotalSeconds);
                TemporaryComplexVideo[i].Name = frameName;
                TemporaryComplexVideo[i].Path = TempFolder + "\\WMTemp\\";
                TemporaryComplexVideo[i].TransCodingPath = null;
                TemporaryComplexVideo[i].FileAnalysis = FFProbe.Analyse(frameSetPath);
            }
        }

        void VideoSort()
        {
            List<string> paths = new List<string>();
            List<int> lefts = new List<int>();//声明一个泛型集合 存放每个视频的left距离
            for (int a = 0; a < ComplexVideo.Count; a++)
            {
                paths.Add(ComplexVideo[a].FullPath);
                lefts.Add(App.Locator.EditVideoVM.VideoThumbPosition[ComplexVideo[a].FullPath][0]);
            }

            //对left距离数组进行排序
            for (int a = 0; a < lefts.Count; a++)
            {
                for (int j = 0; j < lefts.Count - 1; j++)
                {
                    if (lefts[j] > lefts[j + 1])
                    {
                        lefts[j] += lefts[j + 1];
                        lefts[j + 1] = lefts[j] - lefts[j + 1];
                        lefts[j] = lefts[j] - lefts[j + 1];
                        var path = paths[j];
                        paths[j] = paths[j + 1];
                        paths[j + 1] = path;
                    }
                }
            }
            List<JoinFileInfoModel> unsorted = new List<JoinFileInfoModel>();
            unsorted.AddRange(ComplexVideo);
            for (int a = 0; a < ComplexVideo.Count; a++)
            {
                for (int i = 0; i < unsorted.Count; i++)
                {
                    if (paths[a] == unsorted[i].FullPath)
                    {
                        ComplexVideo[a] = unsorted[i];
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 创建ASS文件(字幕导出 合成)
        /// </summary>
        /// <param name="mediaAnalysis"></param>
        public string GenerateSubtitleFile(IMediaAnalysis mediaAnalysis, string path)
        {
            var assPath = Path.Combine(TempFolder + "\\WMTemp", assName);
            ComplexSubtitleWriter(assPath, mediaAnalysis);
            string outputName = Guid.NewGuid().ToString() + ".mp4";

            string args = " -i \"" + path + "\" -vf subtitles=\"'" + assPath.Replace("\\", "\\\\").Replace(":", "\\:") + "'\" \"" + TempFolder + "\\WMTemp\\" + outputName + "\"";

            tokenSource = new CancellationTokenSource();
            new CmdHelper(args, (TimeSpan time) => {
#if DEBUG
                Trace.WriteLine(time);
#endif
            }, tokenSource);
            return outputName;
        }

        /// <summary>
        /// 复合字幕文件创建 导出
        /// </summary>
        /// <param name="assPath"></param>
        /// <param name="mediaAnalysis"></param>
        string ComplexSubtitleWriter(string assPath, IMediaAnalysis mediaAnalysis)
        {
            using (StreamWriter writer = new StreamWriter(assPath))
            {
                writer.WriteLine("[Script Info]");
                writer.WriteLine("; Script generated by FFmpeg/Lavc58.54.100");
                writer.WriteLine("ScriptType: v4.00+");
                writer.WriteLine($"PlayResX: {mediaAnalysis.PrimaryVideoStream.Width}");
                writer.WriteLine($"PlayResY: {mediaAnalysis.PrimaryVideoStream.Height}");
                writer.WriteLine("");
                writer.WriteLine("[V4+ Styles]");
                writer.WriteLine("Format: Name, Fontname, Fontsize, PrimaryColour, SecondaryColour, OutlineColour, BackColour, Bold, Italic, Underline, StrikeOut, ScaleX, ScaleY, Spacing, Angle, BorderStyle, Outline, Shadow, Alignment, MarginL, MarginR, MarginV, Encoding");
                writer.WriteLine("Style: Default,Arial,16,&Hffffff,&Hffffff,&H0,&H0,0,0,0,0,100,100,0,0,1,1,0,7,10,10,10,0");
                foreach (var model in ComplexSubtitle)
                {
                    writer.WriteLine($"Style: {model.Index},Arial,{ model.FontSize * model.VideoLevel},&H{model.Foreground.Substring(3).Substring(4, 2) + model.Foreground.Substring(3).Substring(2,2) + model.Foreground.Substring(3).Substring(0,2)},&Hffffff,&H0,&H0,0,0,0,0,100,100,0,0,1,1,0,7,10,10,10,0");

                }
                writer.WriteLine("");
                writer.WriteLine("[Events]");
                writer.WriteLine("Format: Layer, Start, End, Style, Name, MarginL, MarginR, MarginV, Effect, Text");

                foreach (var model in ComplexSubtitle)
                {
                    writer.WriteLine($"Dialogue: 0,{model.StartTime.ToString() + ".00"},{model.EndTime.ToString() + ".00"},{ model.Index},,{ model.ASSMarginL * model.VideoLevel},0,{ model.ASSMarginV * model.VideoLevel},,{ model.Content}");
                }

            }
            return assPath;
        }

        string ComplexAudioJoin(string path)
        {
            StringBuilder adelayStr = new StringBuilder();
            foreach (var item in ComplexAudio)
            {
                adelayStr.Append($"-i \"{item.FullPath}\" ");
            }
            adelayStr.Append(" -filter_complex ");
            adelayStr.Append("\"");

            var firstAudio = ComplexAudio.Where(x => x.FullPath == App.Locator.EditVideoVM.AudioThumbPosition.Where(p => p.Value[0] == App.Locator.EditVideoVM.AudioThumbPosition.Min(m => m.Value[0])).First().Key).First();
            ComplexAudio.Remove(firstAudio);
            ComplexAudio.Insert(0, firstAudio);
            for (int i = 0; i < ComplexAudio.Count; i++)
            {
                var res = App.Locator.EditVideoVM.AudioThumbPosition.Where(x => x.Key == ComplexAudio[i].FullPath).First();
                if (i != 0)
                {
                    adelayStr.Append($"[{ i }]adelay={((res.Value[0]) / App.Locator.EditVideoVM.Dial_Cell_S) * 1000}|{((res.Value[0]) / App.Locator.EditVideoVM.Dial_Cell_S) * 1000}[aud{ i }],");
                }
            }

            for (int i = 0; i < ComplexAudio.Count - 1; i++)
            {
                if (i == 0)
                {
                    adelayStr.Append($"[0][aud1]amix[out]");
                }
                else if (i == ComplexAudio.Count - 2)
                {
                    adelayStr.Append($",[aud{ i + 1 }][out]amix");
                }
                else
                {
                    adelayStr.Append($",[aud{ i + 1 }][out]amix[out]");

                }
            }
            adelayStr.Append("\"");
            adelayStr.Append(" \"" + path + "\"");
            return adelayStr.ToString();
        }

        /// <summary>
        /// 导出成功后删除 
        /// </summary>
        private void DeleteTempFile()
        {
            if (JoinList != null && JoinList.Count > 0)
            {
                foreach (var item in JoinList)
                {
                    if (!String.IsNullOrEmpty(item.TransCodingPath) && item.TransCodingPath.Contains(TempFolder))
                    {
                        File.Delete(item.TransCodingPath);
                    }
                }
            }

            if (ComplexVideo != null && ComplexVideo.Count > 0)
            {
                foreach (var item in ComplexVideo)
                {
                    if (!String.IsNullOrEmpty(item.TransCodingPath) && item.TransCodingPath.Contains(TempFolder))
                    {
                        File.Delete(item.TransCodingPath);
                    }
                }
            }

        }

        #endregion

        #region 进度条动画
        public void JoinProgress(double pro)
        {
            JoinValue = pro;
            JoinValueStr = Convert.ToInt32(JoinValue).ToString();
        }

        private void ExportOKMethod()
        {
            Process.Start("Explorer.exe", "/select, " + OutputPath);
            ExportVisibility = Visibility.Visible;
            ProVisibility = Visibility.Collapsed;
            JoinOKVisibility = Visibility.Collapsed;
            CloseAction?.Invoke();
        }
        #endregion


        /// <summary>
        /// 拷贝文件
        /// </summary>
        public bool CopyToFile(string sourceName, string folderPath)
        {
            FileInfo file = new FileInfo(sourceName);
            if (file.Exists)
            {
                file.CopyTo(folderPath,true);
            }
            return file.Exists;
        }
    }
}
