using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map.UI.Wpf;

namespace Intuit.Dalvevik.Map.Mediator
{
    /// <summary>
    /// A command that runs an action, enabled while its predicate (if any) holds.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action myExecute;
        private readonly Func<bool> myCanExecute;

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            myExecute = execute;
            myCanExecute = canExecute;
        }

        /// <summary>
        /// Raised when WPF asks its commands to re-query (nothing is raised where WPF is absent).
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandRequery.Add(value); }
            remove { CommandRequery.Remove(value); }
        }

        public bool CanExecute(object parameter)
        {
            return myCanExecute == null || myCanExecute();
        }

        public void Execute(object parameter)
        {
            myExecute();
        }
    }

    /// <summary>
    /// A command whose parameter is of type T; a parameter of another type counts as default(T).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> myExecute;
        private readonly Predicate<T> myCanExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            myExecute = execute;
            myCanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandRequery.Add(value); }
            remove { CommandRequery.Remove(value); }
        }

        public bool CanExecute(object parameter)
        {
            return myCanExecute == null || myCanExecute(parameter is T ? (T)parameter : default(T));
        }

        public void Execute(object parameter)
        {
            myExecute(parameter is T ? (T)parameter : default(T));
        }
    }
}
