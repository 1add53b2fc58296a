using ch.iterate.mountainduck.windows.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Show the preferences window
    /// </summary>
    public class PreferencesCommand : ICommand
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
            // Reuses an open preferences window, otherwise the container creates one.
            PreferencesWindow w = Application.Current.Windows.OfType<PreferencesWindow>().FirstOrDefault()
                ?? App.GetInstance<PreferencesWindow>();

            w.Show();
            w.Activate();
        }
    }
}
