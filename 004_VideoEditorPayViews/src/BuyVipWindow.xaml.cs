/*
 * Purchase dialog that binds to a new view model per window, lets the user drag it from anywhere
 * on its grid, and opens the service popup from either hyperlink.
 */
using System.Windows;
using System.Windows.Input;
using VideoEditor.Pay.ViewModels;

namespace VideoEditor.Pay.Views
{
    public partial class BuyVipWindow : Window
    {
        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so this check guards it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public BuyVipWindow()
        {
            InitializeComponent();

            this.DataContext = new BuyVipWindowViewModel();
        }

        private void ServiceHyperlink_Click(object sender, RoutedEventArgs e)
        {
            ServicePopup.IsOpen = true;
        }
    }
}
