/*
 * Rounded button with separate images for the normal and mouse-over states, both unset by default.
 * Its template chooses which image to draw; the class holds only the two values.
 */
using System.Windows;
using System.Windows.Media;

namespace VideoEditor.Controls
{
    /// <summary>
    /// 圆角图片按钮类
    /// </summary>
    public class RadiumCornerHoverImageButton : RadiumCornerButton
    {
        static RadiumCornerHoverImageButton()
        {
            // This type gets its own default style key, so the parent's style is not reused, and a
            // style keyed by RadiumCornerHoverImageButton must exist.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiumCornerHoverImageButton),
              new FrameworkPropertyMetadata(typeof(RadiumCornerHoverImageButton)));
        }

        /// <summary>
        /// 未悬停图片
        /// </summary>
        public static readonly DependencyProperty UnhoverImageProperty =
            DependencyProperty.Register("UnhoverImage",
                typeof(ImageSource),
                typeof(RadiumCornerHoverImageButton),
                new PropertyMetadata(null));

        /// <summary>
        /// 鼠标悬停图片
        /// </summary>
        public static readonly DependencyProperty HoverImageProperty =
            DependencyProperty.Register("HoverImage",
                typeof(ImageSource),
                typeof(RadiumCornerHoverImageButton),
                new PropertyMetadata(null));


        /// <summary>
        /// Bindings and styles set the dependency property directly and skip these wrappers, so any
        /// logic put here would not always run.
        /// </summary>
        public ImageSource UnhoverImage
        {
            get
            {
                return (ImageSource)GetValue(UnhoverImageProperty);
            }
            set
            {
                SetValue(UnhoverImageProperty, value);
            }
        }

        public ImageSource HoverImage
        {
            get
            {
                return (ImageSource)GetValue(HoverImageProperty);
            }
            set
            {
                SetValue(HoverImageProperty, value);
            }
        }
    }
}
