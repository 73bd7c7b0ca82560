/*
 * VideoClip page that shows the FFME MediaElement stored on App.Locator.VideoClip inside
 * videoGrid. It creates the element once, with a dark background and manual playback, and reuses
 * it on later page instances.
 */
using System.Windows.Controls;
using VideoEditor.ViewModel;

namespace VideoEditor.Views
{
    /// <summary>
    /// VideoClip.xaml 的交互逻辑
    /// </summary>
    public partial class VideoClip : Page
    {
        public VideoClip()
        {
            InitializeComponent();
            if (App.Locator.VideoClip.VideoMediaElement == null)
            {
                var mediaElement = new Unosquare.FFME.MediaElement();
                mediaElement.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0F1732"));
                mediaElement.LoadedBehavior = Unosquare.FFME.Common.MediaPlaybackState.Manual;
                // Column 1 and a span of 3 rows are set only when the element is created. Attached
                // grid values stay on the element, so they still apply when a later page adds it
                // to its grid.
                Grid.SetColumn(mediaElement, 1);
                Grid.SetRowSpan(mediaElement, 3);
                App.Locator.VideoClip.VideoMediaElement = mediaElement;
            }
            if (App.Locator.VideoClip.VideoMediaElement.Parent == null)
                this.videoGrid.Children.Add(App.Locator.VideoClip.VideoMediaElement);
        }
    }
}
