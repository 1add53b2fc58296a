using System;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// ICommand over an action that ignores the command parameter. It can always execute.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action execute;

        public Command(Action execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Never raised, since whether the command can execute does not change.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
