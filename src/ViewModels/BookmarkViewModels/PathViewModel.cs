/*
 * Panel for the host's default path, shown only when the protocol allows a path to be configured.
 */
namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

public class PathViewModel : BookmarkPanelViewModel
{
    public PathViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public override bool Available => Host.getProtocol().isPathConfigurable();

    public string Path
    {
        get { return Host.getDefaultPath(); }
        set { Write(() => Host.setDefaultPath(value)); }
    }
}
