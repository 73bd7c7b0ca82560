/*
 * Code-behind for the add-on purchase dialog that only loads its XAML. MSPaymentViewModel creates
 * the window and sets its owner, DataContext and Closing handler, and bindings reach the add-ons
 * through that DataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VideoEditor.EasyPay.Model.Microsoft;
using VideoEditor.EasyPay.ViewModel.Microsoft;

namespace VideoEditor.EasyPay.View.Microsoft
{
    /// <summary>
    /// MSPaymentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MSPaymentWindow : Window
    {
        public List<MicrosoftProductModel> MSAddOns { get; set; }
        public MicrosoftProductModel SelectProductModel { get; set; }
        public MSPaymentViewModel _MSPaymentViewModel { get; set; }
        public MSPaymentWindow()
        {
            InitializeComponent();
        }
    }
}
