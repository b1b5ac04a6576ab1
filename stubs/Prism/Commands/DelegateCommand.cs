// Stands in for Prism.Core's Prism.Commands.DelegateCommand (package Prism.Core, not served here).
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Routes ICommand calls to the typed Execute and CanExecute of the derived commands. Prism's
    /// base class also has ObservesProperty, ObservesCanExecute and IsActive; this one has none of
    /// them.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the event on the calling thread, where Prism posts it to the synchronization
        /// context captured when the command was made.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected abstract void Execute(object parameter);
        protected abstract bool CanExecute(object parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);
        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);
    }

    /// <summary>A command that runs an action without a parameter.</summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => _executeMethod();
        public bool CanExecute() => _canExecuteMethod();

        protected override void Execute(object parameter) => Execute();
        protected override bool CanExecute(object parameter) => CanExecute();
    }

    /// <summary>A command that runs an action with a parameter of type T.</summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter) => _executeMethod(parameter);
        public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

        /// <summary>
        /// A null parameter becomes default(T), so for an int T it gives 0. Prism instead refuses a
        /// non-nullable value type T in its constructor.
        /// </summary>
        protected override void Execute(object parameter) => Execute(parameter is null ? default : (T)parameter);
        protected override bool CanExecute(object parameter) => CanExecute(parameter is null ? default : (T)parameter);
    }
}
