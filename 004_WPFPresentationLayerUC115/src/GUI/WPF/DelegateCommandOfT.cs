using System;
using System.Windows.Input;

namespace renrelio.vbecs.GUI.WPF
{
    /// <summary>
    /// A command that runs an action on its parameter (a row's view model, from the XAML CommandParameter). It can
    /// always run.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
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
