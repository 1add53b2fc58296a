/*
 * Panel for hostname and port; it shows while the protocol lets either be set, and each field's
 * enabled flag follows its own protocol rule.
 */
namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

public class ServerViewModel : BookmarkPanelViewModel
{
    public ServerViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public override bool Available => IsHostEnabled || IsPortEnabled;

    public string Hostname
    {
        get { return Host.getHostname(); }
        set { Write(() => Host.setHostname(value)); }
    }

    public bool IsHostEnabled => Host.getProtocol().isHostnameConfigurable();

    public bool IsPortEnabled => Host.getProtocol().isPortConfigurable();

    /// <summary>
    /// An empty field (null) leaves the port as it is.
    /// </summary>
    public int? Port
    {
        get { return Host.getPort(); }
        set
        {
            // Entering the current port writes nothing, so no save or panel refresh follows.
            if (value.HasValue && value != Host.getPort())
            {
                Write(() => Host.setPort(value.Value));
            }
        }
    }
}
