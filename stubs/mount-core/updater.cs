// Stand-in for the core library's update handlers (ch.iterate.mountainduck.updater): told of a newer
// version, they show a desktop notification, pause synchronisation and save the settings before
// the update installs. Each leaves the update to the next handler (returns false).
using ch.cyberduck.core.notification;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.updater;
using ch.iterate.mountainduck.fs;

namespace ch.iterate.mountainduck.updater
{
    public class NotificationServiceUpdateHandler : UpdateChecker.Handler
    {
        private readonly NotificationService notification;

        public NotificationServiceUpdateHandler(NotificationService notification, PeriodicUpdateChecker checker)
        {
            this.notification = notification;
        }

        public bool handle(UpdateChecker.Update item)
        {
            notification.notify("Update", item.getRevision(), PreferencesFactory.get().getProperty("application.name"),
                $"Version {item.getVersion()} is available.");
            return false;
        }
    }

    /// <summary>Stops watching every mounted filesystem's folders so no sync starts during the update.</summary>
    public class PauseSyncUpdateHandler : UpdateChecker.Handler
    {
        public bool handle(UpdateChecker.Update item)
        {
            foreach (Filesystem fs in FilesystemMountRegistry.get().values())
            {
                if (fs is AbstractFilesystem plain)
                {
                    plain.pause();
                }
            }
            return false;
        }
    }

    public class SavePreferencesUpdateHandler : UpdateChecker.Handler
    {
        private readonly Preferences preferences;

        public SavePreferencesUpdateHandler(Preferences preferences)
        {
            this.preferences = preferences;
        }

        public bool handle(UpdateChecker.Update item)
        {
            preferences.save();
            return false;
        }
    }
}
