using System;
using System.Windows.Input;

namespace AppLib
{
    /// <summary>
    /// A command made of an execute action and an optional can-execute test. The optional name
    /// goes to the log each time the command runs.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly string _name;

        public RelayCommand(Action<object> execute, string name = null)
            : this(execute, null, name)
        {
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute, string name = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
            _name = name;
        }

        /// <summary>
        /// WPF asks again whenever the input state changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public virtual bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            if (_name != null)
            {
                _logger.Info("command {0}", _name);
            }
            _execute(parameter);
        }
    }

    /// <summary>
    /// A command that runs once and stays disabled until Reset, typically called when the work it
    /// started has finished.
    /// </summary>
    public class SynchCommand : RelayCommand
    {
        private bool _running;

        public SynchCommand(Action<object> execute, Func<object, bool> canExecute, string name = null)
            : base(execute, canExecute, name)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !_running && base.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            _running = true;
            base.Execute(parameter);
        }

        public void Reset()
        {
            _running = false;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
