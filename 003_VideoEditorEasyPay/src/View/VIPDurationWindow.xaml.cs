/*
 * Code-behind for the membership window that shows whether the user is a member and until when; it
 * only loads its XAML. EasyPayEntry sets its owner and its DataContext, the UserLoginInfoViewModel.
 */
using System.Windows;

namespace VideoEditor.EasyPay.View
{
    /// <summary>
    /// VIPDurationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VIPDurationWindow : Window
    {
        public VIPDurationWindow()
        {
            InitializeComponent();
        }
    }
}
