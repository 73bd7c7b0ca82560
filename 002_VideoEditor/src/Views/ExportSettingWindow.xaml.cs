/*
 * Hosts the export settings dialog, bound to an ExportViewModel built from the passed ExportModel.
 * The constructor watches the view model's property changes. When CmdCompleted becomes true while
 * the window is still visible, it runs the same handler as the confirm button. That handler opens
 * the output location and ends the dialog with a true result. Cancel ends it with false.
 */
using System.Windows;
using System.Windows.Controls;
using VideoEditor.Helper;
using VideoEditor.Models;
using VideoEditor.ViewModel;

namespace VideoEditor.Views
{
    /// <summary>
    /// ExportSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExportSettingWindow : Window
    {
        public ExportViewModel exportModel;
        /// <summary>
        /// 设置窗口
        /// </summary>
        /// <param name="model"></param>
        public ExportSettingWindow(ExportModel model)
        {
            InitializeComponent();
            exportModel = new ExportViewModel(model);
            this.DataContext = exportModel;
            this.Loaded += ExportSettingWindow_Loaded;
            //导出完成后打开输出位置并关闭（已关闭的窗口不再处理）
            exportModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ExportViewModel.CmdCompleted) && exportModel.CmdCompleted && IsVisible)
                {
                    // The handler never reads its event args, so passing null is enough to reuse
                    // the confirm path when an export finishes.
                    btnConfirm_Click(btnConfirm, null);
                }
            };
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and returns this
            // value to the caller.
            this.DialogResult = false;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHelper.OpenFileLocation(exportModel.OutPath);
            // The output location is opened before DialogResult is set, because setting
            // DialogResult closes the window.
            this.DialogResult = true;
        }
    }
}
