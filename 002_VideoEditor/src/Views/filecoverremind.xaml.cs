/*
 * Confirmation dialog that exposes the existing file name through the MyFileCoverName dependency
 * property for its XAML to bind to. It reports the user's choice through DialogResult: true for
 * confirm and false for cancel.
 */
using System.Windows;
using VideoEditor.Common;

namespace VideoEditor.Views
{
    /// <summary>
    /// FileCoverRemind.xaml 的交互逻辑
    /// </summary>
    public partial class FileCoverRemind : System.Windows.Window
    {
        public FileCoverRemind()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default value is null until a caller sets the name.
        /// </summary>
        public static readonly DependencyProperty MyFileCoverNameProperty =
            DependencyProperty.Register("MyFileCoverName", typeof(string), typeof(FileCoverRemind));

        /// <summary>
        /// 已存在的文件名
        /// </summary>
        public string MyFileCoverName
        {
            get { return (string)GetValue(MyFileCoverNameProperty); }
            set { SetValue(MyFileCoverNameProperty, value); }
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the caller of ShowDialog that the user declined.
            this.DialogResult = false;
            this.Close();
        }
    }
}
