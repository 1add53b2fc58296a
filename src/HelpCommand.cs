/*
 * An ICommand that ignores its parameter and passes the address from the provider help service to
 * the browser launcher.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using System;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Opens the help pages in the browser
    /// </summary>
    public class HelpCommand : ICommand
    {
        /// <summary>
        /// Never raised, since CanExecute always returns true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            BrowserLauncherFactory.get().open(ProviderHelpServiceFactory.get().help());
        }
    }
}
