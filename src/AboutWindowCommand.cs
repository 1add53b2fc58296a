/*
 * Implements a WPF command that shows the about window, reusing an open instance rather than
 * creating a second one.
 */
using ch.iterate.mountainduck.windows.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Show the about window
    /// </summary>
    public class AboutWindowCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The command is always enabled.
            return true;
        }

        public void Execute(object parameter)
        {
            // SingleOrDefault yields null when no AboutWindow is open and throws if several are.
            AboutWindow w = Application.Current.Windows.OfType<AboutWindow>().SingleOrDefault();
            if (w == null)
            {
                w = new AboutWindow();
            }

            w.Show();
        }
    }
}
