/*
 * Retention dialog that builds its XAML and then binds to its own new RetainViewModel, so separate
 * windows share no view-model state.
 */
using System.Windows;
using VideoEditor.Pay.ViewModel;

namespace VideoEditor.Pay.Views
{
    /// <summary>
    /// RetainView.xaml 的交互逻辑
    /// </summary>
    public partial class RetainView : Window
    {
        public RetainView()
        {
            InitializeComponent();
            this.DataContext = new RetainViewModel();
        }
    }
}
