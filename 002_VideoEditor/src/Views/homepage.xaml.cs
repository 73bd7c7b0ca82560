/*
 * Code-behind for the home page, which only loads its XAML content.
 */
using System.Windows.Controls;
using VideoEditor.ViewModel;

namespace VideoEditor.Views
{
    /// <summary>
    /// HomePage.xaml 的交互逻辑
    /// </summary>
    public partial class HomePage : Page
    {
        public HomePage()
        {
            InitializeComponent();
        }
    }
}
