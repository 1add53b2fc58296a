using System;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// ICommand over an action that takes the command parameter as T. It can execute when the
    /// parameter is a T or null.
    /// </summary>
    public class Command<T> : ICommand
    {
        private readonly Action<T> execute;

        public Command(Action<T> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Never raised, since whether the command can execute does not change.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return parameter is T || parameter == null;
        }

        public void Execute(object parameter)
        {
            execute(parameter is T value ? value : default);
        }
    }
}
