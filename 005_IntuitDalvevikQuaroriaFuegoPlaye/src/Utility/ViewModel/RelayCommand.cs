using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel
{
    /// <summary>
    /// A command whose parameter is of a specific type.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>    
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        readonly Action<T> _execute = null;
        readonly Predicate<T> _canExecute = null;

        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }
        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            // The execute action is required; the predicate may be null.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion
        #region ICommand Members

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled; otherwise the parameter is cast to
            // T, so a parameter of another type throws an InvalidCastException.
            return _canExecute == null ? true : _canExecute((T)parameter);
        }

        /// <summary>
        /// Handlers are only hooked to CommandManager.RequerySuggested when a predicate exists,
        /// since a command without one never changes state and needs no requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { if (_canExecute != null && value != null) CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null && value != null) CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // Execute casts the parameter the same way as CanExecute, so both expect a parameter
            // of type T.
            _execute((T)parameter);
        }
        #endregion
    }
}
