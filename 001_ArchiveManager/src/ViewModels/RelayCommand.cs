using System;
using System.Windows.Input;

namespace ArchiveManager.ViewModels
{
    /// <summary>
    /// A command that runs a delegate; CanExecuteChanged follows CommandManager.RequerySuggested,
    /// so bound buttons enable and disable as the state they test changes.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>
    /// A RelayCommand whose parameter is cast to T, such as the MenuItem a sort entry passes.
    /// </summary>
    public class RelayCommand<T> : RelayCommand
    {
        public RelayCommand(Action<T> execute)
            : base(p => execute((T)p))
        {
        }
    }
}
