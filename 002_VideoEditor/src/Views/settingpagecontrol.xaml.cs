/*
 * Settings page whose back button hides the settings area by setting MainViewModel.SetControlVis
 * to Collapsed.
 */
using CommonServiceLocator;
using System.Windows;
using System.Windows.Controls;
using VideoEditor.Common;
using VideoEditor.Helper;
using VideoEditor.ViewModel;

namespace VideoEditor.Views
{
    /// <summary>
    /// SettingPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingPageControl : Page
    {
        public SettingPageControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MainViewModel is resolved through CommonServiceLocator on each click rather than held in
        /// a field.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            //返回
            ServiceLocator.Current.GetInstance<MainViewModel>().SetControlVis = Visibility.Collapsed;
        }
    }
}
