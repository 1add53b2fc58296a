using ch.cyberduck.core.preferences;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;

/// <summary>
/// Whether the bookmark mounts when its file appears in the watched bookmark folder and unmounts
/// when the file is deleted. Unset on the bookmark, the application's setting applies.
/// </summary>
public class MountOptionsViewModel : BookmarkPanelViewModel
{
    public MountOptionsViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public bool AutoConnect
    {
        get { return HostPreferencesFactory.get(Host).getBoolean("bookmarks.folder.monitor.connect.auto"); }
        set { Write(() => Host.setProperty("bookmarks.folder.monitor.connect.auto", value ? "true" : "false")); }
    }

    public bool AutoDisconnect
    {
        get { return HostPreferencesFactory.get(Host).getBoolean("bookmarks.folder.monitor.disconnect.auto"); }
        set { Write(() => Host.setProperty("bookmarks.folder.monitor.disconnect.auto", value ? "true" : "false")); }
    }
}
