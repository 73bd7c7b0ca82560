/*
 * Shows a small modal message whose text and button labels are looked up as resource keys, with
 * either a Cancel/Confirm pair or a single OK button. The static ShowDialog builds, owns and shows
 * it and returns the button result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VideoEditor.EasyPay.View
{
    /// <summary>
    /// MessageBoxWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public MessageBoxWindow(string content, MsgBoxType type)
        {
            InitializeComponent();

            // content is a resource key, not the text itself. SetResourceReference lets the label
            // follow the resource if it is replaced at run time.
            ContentText.SetResourceReference(TextBlock.TextProperty, content);
            // Only the NotVipMsg key relabels Confirm as ContinueEditing; every other key uses
            // OKTxt.
            if (string.Equals(content, "NotVipMsg"))
            {
                Confirm.SetResourceReference(ContentControl.ContentProperty, "ContinueEditing");
            }
            else
            {
                Confirm.SetResourceReference(ContentControl.ContentProperty, "OKTxt");
            }
            if (type == MsgBoxType.YesOrNo)
            {
                YesOrNo.Visibility = Visibility.Visible;
                OK.Visibility = Visibility.Collapsed;
            }
            else if (type == MsgBoxType.OK)
            {
                OK.Visibility = Visibility.Visible;
                YesOrNo.Visibility = Visibility.Collapsed;
                OKBTN.SetResourceReference(ContentControl.ContentProperty, "OKTxt");
            }
        }

        public static bool? ShowDialog(string content, Window owner, MsgBoxType type = MsgBoxType.OK)
        {
            MessageBoxWindow messageBoxWindow = new MessageBoxWindow(content, type);
            messageBoxWindow.Owner = owner;
            return messageBoxWindow.ShowDialog();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Shared by Confirm and OKBTN, so ShowDialog returns true for either, while Cancel
            // gives false.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
