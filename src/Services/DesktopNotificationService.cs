/*
 * Supplies the fixed application user model ID that the base notification service uses for toasts.
 */
using Ch.Cyberduck.Core.Notifications;

namespace ch.iterate.mountainduck.windows.Services;

public class DesktopNotificationService : AbstractDesktopNotificationService
{
    protected override string AumID
    {
        get { return "swiss.evnerio.drive.EvneRio"; }
    }
}
