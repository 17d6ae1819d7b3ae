using System;
using System.Windows.Input;

namespace SpinFire.Controls.Commands
{
    /// <summary>
    /// A command whose parameter is handed to <see cref="ExecuteDelegate"/>; <see cref="CanExecuteDelegate"/>,
    /// when set, decides whether it can run. A parameter of another type reaches the delegate as default(T).
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        public Action<T> ExecuteDelegate { get; set; }

        public Predicate<T> CanExecuteDelegate { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => CanExecuteDelegate?.Invoke(parameter is T value ? value : default(T)) ?? true;

        public void Execute(object parameter) => ExecuteDelegate?.Invoke(parameter is T value ? value : default(T));
    }
}
