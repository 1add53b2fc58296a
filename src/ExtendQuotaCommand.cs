using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using System;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Opens the web page where the storage quota can be extended
    /// </summary>
    public class ExtendQuotaCommand : ICommand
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
            BrowserLauncherFactory.get().open(PreferencesFactory.get().getProperty("website.quota"));
        }
    }
}
