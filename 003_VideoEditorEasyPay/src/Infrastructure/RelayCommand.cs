/*
 * Commands for the windows' buttons: each runs the action it was built with and can always
 * execute. RelayCommand<T> passes the command parameter on as T; RelayCommand ignores it.
 */
using System;
using System.Windows.Input;

namespace VideoEditor.EasyPay.Infrastructure
{
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute) : base(_ => execute())
        {
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
