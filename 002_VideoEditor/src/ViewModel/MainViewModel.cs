/*
 * Clears leftover temporary files, keeps sign-in and membership flags current, and routes the main
 * window's buttons to pages, the purchase and login views, and the store review page. When the
 * window loads, LoadedCommand empties the temp folder and shows HomePage. A one-second timer polls
 * EasyPayEntry and copies its login and VIP state into IsLogin and IsVIP. Other view models read
 * IsVIP, and SubtitlesViewModel calls VIPMethod. ReturnMainCmd resets the editing view models
 * through App.Locator before it navigates back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using EasyPay;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NetPower.AnalysisReport;
using VideoEditor.EasyPay;
using VideoEditor.EasyPay.View;
using VideoEditor.Infrastructure.Class;
using VideoEditor.Views;

namespace VideoEditor.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the only source the polling timer reads for login and VIP state.
        /// </summary>
        public EasyPayEntry _EasyPayEntry { get; set; } = new EasyPayEntry();

        private System.Timers.Timer timer;
        public MainViewModel(FrameNavigationService navigationService)
        {
            _navigationService = navigationService;
            // The timer starts as soon as the view model is built and fires every 1000 ms on a
            // thread-pool thread, not on the UI thread.
            this.timer = new System.Timers.Timer(1000);
            timer.Elapsed += LoginStatusTimer;
            timer.Enabled = true;
        }


        private bool _isLogin;
        /// <summary>
        /// This is set while a poll is running, so a tick that arrives during a slow GetUserInfo
        /// call is skipped instead of starting a second call.
        /// </summary>
        private bool _isGetting;
        private bool _isVIP;
        public FrameNavigationService _navigationService { get; set; }
        public bool IsLogin
        {
            get { return _isLogin; }
            set { Set("IsLogin", ref _isLogin, value); }
        }

        /// <summary>
        /// SubtitlesViewModel reads this through App.Locator.Main to decide whether to enforce the
        /// video duration limit, so its value can lag the real account by up to one timer tick.
        /// </summary>
        public bool IsVIP
        {
            get { return _isVIP; }
            set
            {
                Set("IsVIP", ref _isVIP, value);
            }
        }

        private bool waiting;

        public bool Waiting
        {
            get { return waiting; }
            set { Set("Waiting", ref waiting, value); }
        }

        /// <summary>
        /// All three panels start collapsed; only ReturnControlVis is changed in this class, by the
        /// page commands.
        /// </summary>
        private Visibility _moreControlVis = Visibility.Collapsed;
        private Visibility _setControlVis = Visibility.Collapsed;
        private Visibility _returnControlVis = Visibility.Collapsed;

        public Visibility MoreControlVis
        {
            get { return _moreControlVis; }
            set { _moreControlVis = value; RaisePropertyChanged(() => MoreControlVis); }
        }

        public Visibility SetControlVis
        {
            get { return _setControlVis; }
            set { _setControlVis = value; RaisePropertyChanged(() => SetControlVis); }
        }

        public Visibility ReturnControlVis
        {
            get { return _returnControlVis; }
            set { _returnControlVis = value; RaisePropertyChanged(() => ReturnControlVis); }
        }
        private RelayCommand _loadedCommand;

        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(
                    () =>
                    {
                        // This deletes everything inside the WMTemp folder under the user's
                        // Documents (Personal) folder but keeps the folder itself, then opens the
                        // start page.
                        DeleteDir(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\WMTemp\\");
                        _navigationService.NavigateTo("HomePage");
                    }));
            }
        }

        private RelayCommand _evaluationCmd;

        public RelayCommand EvaluationCmd
        {
            get
            {
                if (_evaluationCmd == null)
                {
                    _evaluationCmd = new RelayCommand(() =>
                       {
                           EvaluationMethod();
                       });
                }

                return _evaluationCmd;
            }

            set { _evaluationCmd = value; }
        }

        private RelayCommand _btnSetCmd;
        public RelayCommand BtnSetCmd
        {
            get
            {
                if (_btnSetCmd == null)
                {
                    _btnSetCmd = new RelayCommand(() =>
                    {
                        // The return control is made visible before navigating, so the back button
                        // is available on the settings page.
                        ReturnControlVis = Visibility.Visible;
                        _navigationService.NavigateTo("SetPage");
                    });
                }
                return _btnSetCmd;
            }

        }

        private RelayCommand _btnMoreCmd;

        public RelayCommand BtnMoreCmd
        {
            get
            {
                if (_btnMoreCmd == null)
                {
                    _btnMoreCmd = new RelayCommand(() =>
                    {
                        _navigationService.NavigateTo("CoInfo");
                        ReturnControlVis = Visibility.Visible;
                    });
                }
                return _btnMoreCmd;
            }

        }


        private RelayCommand _returnMainCmd;

        public RelayCommand ReturnMainCmd
        {
            get
            {
                if (_returnMainCmd == null)
                {
                    _returnMainCmd = new RelayCommand(() =>
                    {
                        // The clip, edit, subtitle and join view models hold per-video state;
                        // clearing them before going back makes the next visit start empty.
                        App.Locator.VideoClip.Clear();
                        App.Locator.EditVideoVM.Clear();
                        App.Locator.Subtitles.Clear();
                        App.Locator.Join.Clear();
                        _navigationService.GoBack();

                        // The return control is hidden only when going back lands on HomePage;
                        // going back from a deeper page to another inner page keeps it visible.
                        if (_navigationService.CurrentPageKey == "HomePage") { ReturnControlVis = Visibility.Collapsed; }
                        // This broadcasts true to any recipient registered on the "ForceMax"
                        // token; with no recipient nothing happens.
                        Messenger.Default.Send<object>(true, "ForceMax");
                        Waiting = false;
                    });
                }
                return _returnMainCmd;
            }

        }

        private RelayCommand _VIPCommand;

        public RelayCommand VIPCommand
        {
            get
            {
                if (_VIPCommand == null)
                {
                    _VIPCommand = new RelayCommand(() =>
                    {
                        VIPMethod();
                    });
                }

                return _VIPCommand;
            }

            set { _VIPCommand = value; }
        }

        private RelayCommand _loginCommand;

        public RelayCommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                {
                    _loginCommand = new RelayCommand(() =>
                        {
                            LoginMethod();
                        });
                }

                return _loginCommand;
            }

            set { _loginCommand = value; }
        }
        /// <summary>
        /// 定时器获取会员状态
        /// </summary>
        private async void LoginStatusTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The flag check and set are separate steps, so they only reduce overlap between
            // ticks.
            if (!_isGetting)
            {
                _isGetting = true;
                // GetUserInfo is called synchronously and holds this pool thread until it returns;
                // its result overwrites both flags on every tick.
                var userinfo = _EasyPayEntry.GetUserInfo();
                IsLogin = userinfo.IsLogin;
                IsVIP = userinfo.IsVIP;
                _isGetting = false;
            }
        }

        /// <summary>
        /// 展示登录界面
        /// </summary>
        public void LoginMethod()
        {
            AnalysisReportHelper.Report_ClickLogin();
            UserAccountHelper.DefaultAccount.ShowLoginView();

        }


        /// <summary>
        /// 购买会员按钮
        /// </summary>
        public void VIPMethod()
        {
            // The event is reported with a fixed source label before the purchase view opens;
            // SubtitlesViewModel reuses this method when a non-member accepts the upgrade dialog.
            AnalysisReportHelper.Report_OpenVipPage("首页打开");
            UserAccountHelper.DefaultAccount.ShowPurchaseView();
        }



        //显示“软件评价”
        private void EvaluationMethod()
        {
            Process myProcess = new Process();
            // Through the shell, which .NET does not use by default, Windows hands this
            // ms-windows-store URI to the Store app rather than running a file.
            ProcessStartInfo myProcessStartInfo = new ProcessStartInfo("ms-windows-store://review/?ProductId=YOUR_STORE_PRODUCT_ID");
            myProcessStartInfo.UseShellExecute = true;
            myProcess.StartInfo = myProcessStartInfo;
            myProcess.Start();

        }
        /// <summary>
        /// 清空临时文件
        /// </summary>
        public void DeleteDir(string srcPath)
        {
            try
            {
                // A missing folder is skipped silently; the report event is sent only when there
                // is something to clear.
                if (Directory.Exists(srcPath))
                {
                    AnalysisReportHelper.Report_CustomEvent("删除文件");
                    DirectoryInfo dir = new DirectoryInfo(srcPath);
                    // This lists only the top-level entries; the recursion happens in the
                    // Delete(true) call on each subfolder.
                    FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();   //返回目录中所有文件和子目录
                    foreach (FileSystemInfo i in fileinfo)
                    {
                        try
                        {
                            if (i is DirectoryInfo)            //判断是否文件夹
                            {
                                DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                                // Delete(true) removes the subfolder with all nested files and
                                // folders; a locked file makes it throw.
                                subdir.Delete(true);          //删除子目录和文件
                            }
                            else
                            {
                                File.Delete(i.FullName);      //删除指定文件
                            }
                        }
                        // A locked or read-only entry stays until a later start; the rest are
                        // still deleted and the start page still opens.
                        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
