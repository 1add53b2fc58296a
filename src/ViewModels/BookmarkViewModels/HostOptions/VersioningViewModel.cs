using ch.cyberduck.core.preferences;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;

/// <summary>
/// Versioning for this bookmark; unset on the bookmark, the application's setting applies.
/// </summary>
public class VersioningViewModel : BookmarkPanelViewModel
{
    public VersioningViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public bool Versioning
    {
        get { return HostPreferencesFactory.get(Host).getBoolean("versioning.enable"); }
        set { Write(() => Host.setProperty("versioning.enable", value ? "true" : "false")); }
    }
}
