using System.Collections.Generic;
using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// The server's time zone, by identifier such as "Europe/Zurich"; only FTP lists need it.
/// </summary>
public class TimezoneViewModel : BookmarkPanelViewModel
{
    public TimezoneViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public override bool Available => Host.getProtocol().getType() == Protocol.Type.ftp;

    public string TimeZone
    {
        get { return Host.getTimezone()?.getID(); }
        set
        {
            if (value != null)
            {
                Write(() => Host.setTimezone(java.util.TimeZone.getTimeZone(value)));
            }
        }
    }

    public IReadOnlyList<string> Timezones { get; } = java.util.TimeZone.getAvailableIDs();
}
