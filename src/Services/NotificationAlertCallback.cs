using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.notification;

namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Tells the user of a failure for a bookmark with a desktop notification, named after the
/// bookmark. Never asks to try again.
/// </summary>
public class NotificationAlertCallback : AlertCallback
{
    private readonly NotificationService notificationService;

    public NotificationAlertCallback(NotificationService notificationService)
    {
        this.notificationService = notificationService;
    }

    public bool alert(Host host, BackgroundException failure)
    {
        notificationService.notify("Alert", host.getUuid(), BookmarkNameProvider.toString(host),
            string.IsNullOrEmpty(failure.getDetail()) ? failure.Message : $"{failure.Message} {failure.getDetail()}");
        return false;
    }
}
