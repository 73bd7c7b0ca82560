/*
 * Starts the editor. On startup it reads or records the first-install time and initializes both
 * analytics clients with that time and with the install folder's last-write time. It sends an
 * activation report only on the run that first stores the install time, and it hooks three
 * unhandled-exception sources so each one is reported. Only after that does it create and show the
 * main window, then point FFMpegCore and FFME at the "Dll" folder beside the executable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using NetPower.Analysis;
using NetPower.AnalysisReport;
using NetPower.Common.Enums;
using Newtonsoft.Json;
using System.Timers;
using VideoEditor.ViewModel;
using FFmpeg.AutoGen;
using FFMpegCore;
using Unosquare.FFME;
using VideoEditor.Properties;
using System.Reflection;
using CommonServiceLocator;
using NetPower.Common;

namespace VideoEditor;

/// <summary>
/// App.xaml 的交互逻辑
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// 应用更新时间
    /// </summary>
    long UpdateTime = 0;
    /// <summary>
    /// Milliseconds since the Unix epoch, taken from the stored first-install setting; it stays
    /// zero until AddExceptionAnalysis runs.
    /// </summary>
    public static long FirstInstallTime = 0;
    public static readonly System.Version PackageVersion = Assembly.GetExecutingAssembly().GetName().Version;
    public static DataServicesPlatform Platform { get; set; } = DataServicesPlatform.netPower;
    public static readonly DataServicesPlatform NetPowerPackageChannel = DataServicesPlatform.netPower;
    protected override void OnExit(ExitEventArgs e)
    {
        // Ends the process with exit code -1, which also stops any foreground threads that are
        // still running.
        Environment.Exit(-1);
        base.OnExit(e);
    }

    public static ViewModelLocator Locator
    {
        get
        {
            // The as cast yields null if the "Locator" resource is missing or is of another type.
            return (Current.Resources["Locator"] as ViewModelLocator);
        }
    }
    public App()
    {
        this.InitializeComponent();
        // All setup happens in App_Startup rather than in the constructor.
        this.Startup += this.App_Startup;
    }

    /// <summary>
    /// 添加异常捕获
    /// </summary>
    void AddExceptionAnalysis()
    {
        var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        // The last-write time of the application folder is used as the update time sent to
        // analytics.
        UpdateTime = new DateTimeOffset(directory.LastWriteTime).ToUnixTimeMilliseconds();
        
        // Runs on the UI thread during Startup, so DispatcherHelper captures the UI dispatcher.
        DispatcherHelper.Initialize();
        var appset = VideoEditor.Properties.Settings.Default;
        bool generate = false;
        // A missing or empty setting marks a first run. The current local time is saved, and
        // generate requests the one-time activation report.
        if (string.IsNullOrEmpty(appset["FirstInstallTime"]?.ToString()))
        {
            appset["FirstInstallTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            appset.Save();
            generate = true;
        }
        // The saved text is parsed back as a local time and converted to Unix milliseconds.
        FirstInstallTime = new DateTimeOffset(Convert.ToDateTime(appset["FirstInstallTime"])).ToUnixTimeMilliseconds();
        AnalysisManager.Initialize("windows.netpower.videoeditor", PackageVersion.ToString(3), NetPowerPackageChannel,
FirstInstallTime, UpdateTime, enable: false, startThread: true);
        AnalysisReportHelper.Init("windows.netpower.videoeditor", PackageVersion.ToString(3), NetPowerPackageChannel,
FirstInstallTime, UpdateTime,false);
        // Only the run that wrote the setting reports activation, so later launches never repeat
        // it.
        if (generate)
        {
            AnalysisReportHelper.Report_Activation(FirstInstallTime);
        }
        this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        Exception ex = new Exception();
        // Thrown objects that are not exceptions are wrapped, keeping their ToString text as the
        // message.
        if (e.ExceptionObject is not Exception obj)
        {
            ex = new Exception(e.ExceptionObject?.ToString());
        }
        else
        {
            ex = obj;
        }
        AnalysisManager.ReportException(ex);
    }

    private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        AnalysisManager.ReportException(e.Exception);
    }

    private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        AnalysisManager.ReportException(e.Exception);
        // Marking the exception handled keeps the application running after a UI-thread exception
        // is reported.
        e.Handled = true;
    }

    /// <summary>
    /// App启动方法
    /// </summary>
    private void App_Startup(object sender, StartupEventArgs e)
    {
        AddExceptionAnalysis();
        // Stores the platform as an int under "ChannelName" in the app domain data.
        AppDomain.CurrentDomain.SetData("ChannelName",(int)App.Platform);
        Current.MainWindow = new MainWindow();
        Current.MainWindow.Show();
        // FFMpegCore looks for the ffmpeg binaries in the bundled "Dll" folder.
        GlobalFFOptions.Configure(new FFOptions()
        {
            BinaryFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dll"),
        });
        Library.FFmpegDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dll");
        Library.FFmpegLoadModeFlags = FFmpegLoadMode.FullFeatures;
        // Loads FFME's native FFmpeg libraries from the same folder with full features, after the
        // main window is already shown.
        Library.LoadFFmpeg();

    }


}
