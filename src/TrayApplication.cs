using System.Windows;
using System.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification;

namespace ch.iterate.mountainduck.windows
{
    /// <summary>
    /// Application without a main window, shown as an icon in the notification area. At start-up
    /// it creates the icon and gives it the "TrayContextMenu" resource as its menu.
    /// </summary>
    public class TrayApplication : Application
    {
        public TrayApplication()
        {
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        public TaskbarIcon TaskbarIcon { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            TaskbarIcon = new TaskbarIcon
            {
                ContextMenu = (ContextMenu)FindResource("TrayContextMenu"),
                ToolTipText = ch.cyberduck.core.preferences.PreferencesFactory.get().getProperty("application.name"),
            };
            base.OnStartup(e);
        }
    }
}
