/*
 * The main window: a top bar with the main view model's buttons, the frame the navigation service
 * shows pages in, and a busy overlay. "ForceMax" true gives the normal fixed size; false lets the
 * window be resized and maximizes it for the editor.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using VideoEditor.ViewModel;

namespace VideoEditor
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => ((MainViewModel)DataContext).LoadedCommand.Execute(null);
            Messenger.Default.Register<object>(this, "ForceMax", o =>
            {
                if ((bool)o)
                {
                    WindowState = WindowState.Normal;
                    ResizeMode = ResizeMode.CanMinimize;
                }
                else
                {
                    ResizeMode = ResizeMode.CanResize;
                    WindowState = WindowState.Maximized;
                }
            });
        }
    }
}
