/*
 * Page for joining videos. It hosts the shared FFME MediaElement from App.Locator.Join in
 * MediaGrid and keeps the list popup as tall as the page. It also opens the list and volume
 * popups. Per-row play and remove buttons do not act directly: they send the row's item through
 * the MVVM Light Messenger with the tokens "FilePlay" and "FileRemove" to whatever has registered
 * for them.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using Unosquare.FFME;

namespace VideoEditor.Views
{
    /// <summary>
    /// VideoJoinViewControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoJoinViewControl : System.Windows.Controls.Page
    {
        public VideoJoinViewControl()
        {
            InitializeComponent();
            // Subscribed before the element is added, so every later resize of the page updates
            // the popup height.
            this.SizeChanged += this.ListSizeHeightChange;
            if (App.Locator.Join.MyMediaElement == null)
            {
                var mediaElement = new Unosquare.FFME.MediaElement();
                mediaElement.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0F1732"));
                mediaElement.LoadedBehavior = Unosquare.FFME.Common.MediaPlaybackState.Manual;
                App.Locator.Join.MyMediaElement = mediaElement;
            }
            // The element is added only if it has no parent. The grid placement below runs on
            // every construction, even when the element is already attached.
            if (App.Locator.Join.MyMediaElement.Parent == null)
                this.MediaGrid.Children.Add(App.Locator.Join.MyMediaElement);
            //视频放在列表右侧的展示区域
            Grid.SetColumn(App.Locator.Join.MyMediaElement, 1);
            Grid.SetRowSpan(App.Locator.Join.MyMediaElement, 3);
        }
        private void ListSizeHeightChange(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // ActualHeight is the page's rendered height, so the list popup spans the full page
            // after each resize.
            popJoinList.Height = this.ActualHeight;
        }

        //视频的列表
        private void Btn_JoinList_Click(object sender, RoutedEventArgs e)
        {
            this.Popup_Join.IsOpen = true;
        }
        private void Btn_Volue_Click(object sender, RoutedEventArgs e)
        {
            this.Popup_JoinVolue.IsOpen = true;
        }
        //播放
        private void Btn_playList_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                //获取当前按钮所在的行
                ListBoxItem item = this.JoinListBox.ItemContainerGenerator.ContainerFromItem(button.DataContext) as ListBoxItem;
                if (item != null)
                {
                    // For a generated container, Content is the bound data item, so receivers of
                    // "FilePlay" get the row's own object.
                    Messenger.Default.Send(item.Content, "FilePlay");
                }
            }
        }

        //移除
        private void Btn_removeList_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                //获取当前按钮所在的行
                ListBoxItem item = this.JoinListBox.ItemContainerGenerator.ContainerFromItem(button.DataContext) as ListBoxItem;
                if (item != null)
                {
                    // Removal is left to receivers of "FileRemove". This handler changes neither
                    // the list nor the player.
                    Messenger.Default.Send(item.Content, "FileRemove");
                }
            }
        }
    }
}
