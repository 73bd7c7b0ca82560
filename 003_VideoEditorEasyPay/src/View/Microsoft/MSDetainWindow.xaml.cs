/*
 * Code-behind for the retention dialog shown when the payment window closes; it only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VideoEditor.EasyPay.View.Microsoft
{
    /// <summary>
    /// MSDetainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MSDetainWindow : Window
    {
        public MSDetainWindow()
        {
            InitializeComponent();
        }
    }
}
