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
            this.DialogResult = false;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHelper.OpenFileLocation(exportModel.OutPath);
            this.DialogResult = true;
        }
    }
}
