/*
 * Code-behind for the account window that shows the user's name, membership and expiry date; it
 * only loads its XAML. EasyPayEntry sets its owner and its DataContext, the UserLoginInfoViewModel.
 */
using System.Windows;

namespace VideoEditor.EasyPay.View
{
    /// <summary>
    /// UserLoginInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserLoginInfoWindow : Window
    {
        public UserLoginInfoWindow()
        {
            InitializeComponent();
        }
    }
}
