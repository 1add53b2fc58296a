using ch.iterate.mountainduck.windows.Services.Interfaces;
using System;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Quit the application, after all mounts could be disconnected
    /// </summary>
    public class ShutdownCommand : ICommand
    {
        /// <summary>
        /// Never raised, since CanExecute is always true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            App.GetInstance<IAppService>().ShutdownApp();
        }
    }
}
