// Stand-in for the maker's desktop notification library (Ch.Cyberduck.Core.Notifications): shows
// each notification as a Windows toast under the subclass's application user model ID and tells
// the listeners when the user clicks it.
using System.Collections.Generic;
using ch.cyberduck.core.notification;
using Windows.UI.Notifications;

namespace Ch.Cyberduck.Core.Notifications
{
    public abstract class AbstractDesktopNotificationService : NotificationService
    {
        private readonly List<NotificationService.Listener> listeners = new List<NotificationService.Listener>();

        protected abstract string AumID { get; }

        public void addListener(NotificationService.Listener listener)
        {
            lock (listeners)
            {
                listeners.Add(listener);
            }
        }

        public void notify(string group, string identifier, string title, string description)
        {
            var xml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText02);
            var texts = xml.GetElementsByTagName("text");
            texts[0].AppendChild(xml.CreateTextNode(title ?? string.Empty));
            texts[1].AppendChild(xml.CreateTextNode(description ?? string.Empty));
            var toast = new ToastNotification(xml);
            toast.Activated += (_, _) =>
            {
                NotificationService.Listener[] current;
                lock (listeners)
                {
                    current = listeners.ToArray();
                }
                foreach (var listener in current)
                {
                    listener.callback(identifier);
                }
            };
            ToastNotificationManager.CreateToastNotifier(AumID).Show(toast);
        }

        public void unregister()
        {
            lock (listeners)
            {
                listeners.Clear();
            }
        }
    }
}
