/*
 * Shows notifications as tray balloon tips; notify stores the identifier that the click handler
 * later hands to every listener, and unregister detaches the handler and drops the listeners.
 */
using System.Collections.Generic;
using ch.cyberduck.core.notification;
using Hardcodet.Wpf.TaskbarNotification;

namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Shows notifications as balloon tips of the tray icon. Clicking a tip tells the listeners the
/// identifier of the notification shown last.
/// </summary>
public class TrayNotificationService : NotificationService
{
    private readonly List<NotificationService.Listener> listeners = new();
    private readonly TaskbarIcon taskbarIcon;
    /// <summary>
    /// Written on the icon's dispatcher before each tip is shown; a click reports the latest value,
    /// which need not belong to the tip clicked.
    /// </summary>
    private string identifier;

    public TrayNotificationService(TaskbarIcon taskbarIcon)
    {
        this.taskbarIcon = taskbarIcon;
        taskbarIcon.TrayBalloonTipClicked += TaskbarIcon_TrayBalloonTipClicked;
    }

    public void addListener(NotificationService.Listener listener)
    {
        listeners.Add(listener);
    }

    public void notify(string group, string identifier, string title, string description)
    {
        taskbarIcon.Dispatcher.InvokeAsync(() =>
        {
            this.identifier = identifier;
            taskbarIcon.ShowNotification(title, description);
        });
    }

    public void unregister()
    {
        taskbarIcon.TrayBalloonTipClicked -= TaskbarIcon_TrayBalloonTipClicked;
        listeners.Clear();
    }

    private void TaskbarIcon_TrayBalloonTipClicked(object sender, System.Windows.RoutedEventArgs e)
    {
        // Iterates a copy, so a callback that adds a listener does not break the loop.
        foreach (NotificationService.Listener listener in listeners.ToArray())
        {
            listener.callback(identifier);
        }
    }
}
