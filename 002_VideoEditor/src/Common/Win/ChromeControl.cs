/*
 * Attached flags for borderless windows: an element with any of them set to true lets the user drag
 * its window by pressing the left mouse button on it.
 */
using System.Windows;
using System.Windows.Input;

namespace VideoEditor.Common.Win
{
    /// <summary>
    /// 窗口拖动
    /// </summary>
    public static class ChromeControl
    {
        public static readonly DependencyProperty LeftTopChromeProperty = Register("LeftTopChrome");
        public static readonly DependencyProperty RightTopChromeProperty = Register("RightTopChrome");
        public static readonly DependencyProperty RightBottomChromeProperty = Register("RightBottomChrome");
        public static readonly DependencyProperty LeftBottomChromeProperty = Register("LeftBottomChrome");

        public static bool GetLeftTopChrome(DependencyObject d) => (bool)d.GetValue(LeftTopChromeProperty);
        public static void SetLeftTopChrome(DependencyObject d, bool value) => d.SetValue(LeftTopChromeProperty, value);
        public static bool GetRightTopChrome(DependencyObject d) => (bool)d.GetValue(RightTopChromeProperty);
        public static void SetRightTopChrome(DependencyObject d, bool value) => d.SetValue(RightTopChromeProperty, value);
        public static bool GetRightBottomChrome(DependencyObject d) => (bool)d.GetValue(RightBottomChromeProperty);
        public static void SetRightBottomChrome(DependencyObject d, bool value) => d.SetValue(RightBottomChromeProperty, value);
        public static bool GetLeftBottomChrome(DependencyObject d) => (bool)d.GetValue(LeftBottomChromeProperty);
        public static void SetLeftBottomChrome(DependencyObject d, bool value) => d.SetValue(LeftBottomChromeProperty, value);

        private static DependencyProperty Register(string name)
        {
            return DependencyProperty.RegisterAttached(name, typeof(bool), typeof(ChromeControl), new PropertyMetadata(false, OnChanged));
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                // Removing first keeps one handler however many of the flags are set.
                element.MouseLeftButtonDown -= DragWindow;
                if ((bool)e.NewValue)
                {
                    element.MouseLeftButtonDown += DragWindow;
                }
            }
        }

        private static void DragWindow(object sender, MouseButtonEventArgs e)
        {
            Window.GetWindow((DependencyObject)sender)?.DragMove();
        }
    }
}
