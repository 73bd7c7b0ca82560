using System.Windows.Controls;

namespace VideoEditor.Views
{
    /// <summary>
    /// CompanyInformationControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompanyInformationControl : Page
    {
        public CompanyInformationControl()
        {
            InitializeComponent();
        }
    }
}
