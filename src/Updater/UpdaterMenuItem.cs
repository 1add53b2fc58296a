using System.Windows;
using System.Windows.Controls;
using ch.cyberduck.core.updater;
using ch.iterate.mountainduck.windows.i18n;

namespace ch.iterate.mountainduck.windows.Updater
{
    /// <summary>
    /// Tray menu entry of the update checker. A click checks for updates in the foreground; once a
    /// check finds a newer version the entry names it. The update itself is left to the other
    /// handlers.
    /// </summary>
    public class UpdaterMenuItem : MenuItem, UpdateChecker.Handler
    {
        private readonly PeriodicUpdateChecker checker;

        public UpdaterMenuItem(PeriodicUpdateChecker checker)
        {
            this.checker = checker;
            Header = MainStrings.Localize("Check for Update…");
            Click += UpdaterMenuItem_Click;
        }

        public bool handle(UpdateChecker.Update item)
        {
            Dispatcher.InvokeAsync(() => Header = string.Format(MainStrings.Localize("Update to {0}"), item.getVersion()));
            return false;
        }

        private void UpdaterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            checker.check(false);
        }
    }
}
