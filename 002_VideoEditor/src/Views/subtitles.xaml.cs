/*
 * Subtitles page that shows the FFME MediaElement stored on App.Locator.Subtitles. On first use it
 * creates that element with a dark background and manual playback. Because the element is kept on
 * the locator's object, later page instances reuse the same player. The time text handler turns
 * CanAddSubtitle on only when the subtitle text is not blank and both time boxes parse as a
 * TimeSpan.
 */
using System;
using System.Windows.Controls;

namespace VideoEditor.Views
{
    /// <summary>
    /// Subtitles.xaml 的交互逻辑
    /// </summary>
    public partial class Subtitles : Page
    {
        public Subtitles()
        {
            InitializeComponent();
            if (App.Locator.Subtitles.VideoMediaElement == null)
            {
                var mediaElement = new Unosquare.FFME.MediaElement();
                mediaElement.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0F1732"));
                // With Manual, loading a page or a source does not start playback, so the view
                // model must start it.
                mediaElement.LoadedBehavior = Unosquare.FFME.Common.MediaPlaybackState.Manual;
                App.Locator.Subtitles.VideoMediaElement = mediaElement;
            }
            // A WPF element can have only one logical parent, so it is added only when detached.
            // If it is still attached elsewhere it is left where it is.
            if (App.Locator.Subtitles.VideoMediaElement.Parent == null)
                this.videoGrid.Children.Add(App.Locator.Subtitles.VideoMediaElement);
        }

        private void txtTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(App.Locator.Subtitles.SubtitleText))
            {
                App.Locator.Subtitles.CanAddSubtitle = false;
                return;
            }
            // The null-conditional guards against a box that does not exist yet. TryParse returns
            // false for null text. For example, "00:01:05" in both boxes enables adding, while a
            // blank end box disables it.
            if (TimeSpan.TryParse(this.txtStartTime?.Text, out TimeSpan startTime))
                if (TimeSpan.TryParse(this.txtEndTime?.Text, out TimeSpan endTime))
                    App.Locator.Subtitles.CanAddSubtitle = true;
                else
                    App.Locator.Subtitles.CanAddSubtitle = false;
            else
                App.Locator.Subtitles.CanAddSubtitle = false;
        }
    }
}
