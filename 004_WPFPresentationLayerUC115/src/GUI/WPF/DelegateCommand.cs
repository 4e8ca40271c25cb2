using System;
using System.Windows.Input;

namespace renrelio.vbecs.GUI.WPF
{
    /// <summary>
    /// A command that runs an action; it can also be run from code without a parameter. It can always run.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute()
        {
            return true;
        }

        public void Execute()
        {
            _execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }
}
