/*
 * Button that adds a bindable corner radius for its template to use, defaulting to square corners.
 */
using System.Windows;
using System.Windows.Controls;

namespace VideoEditor.Controls
{
    /// <summary>
    /// 圆角按钮类，可使用FormatButton样式(通用设置面板按钮样式)
    /// </summary>
    public class RadiumCornerButton : Button
    {
        static RadiumCornerButton()
        {
            // WPF then looks for an implicit style keyed by this type, whose template must bind
            // RadiumCorner for the radius to show.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiumCornerButton),
              new FrameworkPropertyMetadata(typeof(RadiumCornerButton)));
        }

        public static readonly DependencyProperty RadiumCornerProperty =
           DependencyProperty.Register("RadiumCorner",
               typeof(CornerRadius),
               typeof(RadiumCornerButton),
               new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 圆角描述
        /// </summary>
        public CornerRadius RadiumCorner
        {
            get { return (CornerRadius)GetValue(RadiumCornerProperty); }
            set { SetValue(RadiumCornerProperty, value); }
        }
    }
}
