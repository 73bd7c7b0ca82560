/*
 * Stand-in for HandyControl's Dialog and its extensions. Dialog.Show<T>() puts a new T in a
 * window owned by the main window and opens it modally as soon as the caller yields, so the
 * caller can still chain Initialize (configures the content's view model, which must be the
 * asked-for type) and GetResultAsync (completes with the view model's Result when it calls its
 * CloseAction, which also closes the window; closing the window otherwise gives the default).
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Controls
{
    public class Dialog : Window
    {
        public static Dialog Show<T>() where T : new()
        {
            var dialog = new Dialog
            {
                Content = new T(),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow,
                ShowInTaskbar = false
            };
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner.IsLoaded)
            {
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            dialog.Dispatcher.BeginInvoke(new Action(() => dialog.ShowDialog()));
            return dialog;
        }

        internal object ViewModel => (Content as FrameworkElement)?.DataContext;
    }
}

namespace HandyControl.Tools.Extension
{
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        public static Dialog Initialize<TViewModel>(this Dialog dialog, Action<TViewModel> configure)
        {
            if (dialog.ViewModel is not TViewModel viewModel)
                throw new InvalidOperationException($"The dialog's content has no {typeof(TViewModel).Name} as its DataContext.");
            configure(viewModel);
            return dialog;
        }

        public static Task<TResult> GetResultAsync<TResult>(this Dialog dialog)
        {
            var done = new TaskCompletionSource<TResult>();
            if (dialog.ViewModel is IDialogResultable<TResult> resultable)
            {
                resultable.CloseAction = () =>
                {
                    done.TrySetResult(resultable.Result);
                    dialog.Close();
                };
            }
            dialog.Closed += (s, e) => done.TrySetResult(default);
            return done.Task;
        }
    }
}
