/*
 * Code-behind for a Border-derived export control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace VideoEditor.Views
{
    /// <summary>
    /// ExportVideoControl.xaml 的交互逻辑
    /// </summary>
    public partial class ExportVideoControl : Border
    {
        public ExportVideoControl()
        {
            InitializeComponent();
        }
    }
}
