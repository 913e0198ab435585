/*
 * Adapts a pair of delegates to ICommand, with Execute calling the action and CanExecute calling
 * the predicate. A null predicate means the command is always enabled.
 */
using System;
using System.Windows.Input;

namespace RepetierConnectionTest.Utilities
{
    public partial class RelayCommand : ICommand
    {
        #region Fields
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        #endregion

        #region Constructors
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion

        #region Methods
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter) => _canExecute is null || _canExecute(parameter);
        public event EventHandler CanExecuteChanged
        {
            // Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-checks
            // CanExecute on its own requery events and no code has to raise this event.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        public void Execute(object parameter) => _execute(parameter);
        #endregion
    }
}
