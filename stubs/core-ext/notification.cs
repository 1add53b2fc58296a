// Stand-in for the core library's desktop notification hub (ch.cyberduck.core.notification). The
// factory builds, once, the class named by the "factory.notification.class" setting (the program's own
// toast service) and otherwise one that only records notifications in the log.
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.notification
{
    public interface NotificationService
    {
        /// <summary>Told when the user clicks a notification.</summary>
        public interface Listener
        {
            void callback(string identifier);
        }

        void addListener(Listener listener);

        void notify(string group, string identifier, string title, string description);

        void unregister();
    }

    /// <summary>Shows nothing: notifications are written to the log, so none is clicked and no listener is kept.</summary>
    public class LoggingNotificationService : NotificationService
    {
        private static readonly org.apache.logging.log4j.Logger log = org.apache.logging.log4j.LogManager.getLogger(typeof(LoggingNotificationService));

        public void addListener(NotificationService.Listener listener)
        {
        }

        public void notify(string group, string identifier, string title, string description)
        {
            log.info($"Notification {group} {identifier}: {title} {description}");
        }

        public void unregister()
        {
        }
    }

    /// <summary>One service for the whole program, so the listeners added to it hear every click.</summary>
    public static class NotificationServiceFactory
    {
        private static readonly Lazy<NotificationService> instance = new Lazy<NotificationService>(() =>
        {
            string name = PreferencesFactory.get().getProperty("factory.notification.class");
            Type type = string.IsNullOrEmpty(name) ? null : Type.GetType(name);
            return type != null ? (NotificationService)Activator.CreateInstance(type) : new LoggingNotificationService();
        });

        public static NotificationService get()
        {
            return instance.Value;
        }
    }
}
