namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// Choosing a protocol also resets the port to the protocol's default.
/// </summary>
public class ProtocolSelectorViewModel : BookmarkPanelViewModel
{
    public ProtocolSelectorViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public ProtocolViewModel SelectedProtocol
    {
        get { return new ProtocolViewModel(Host.getProtocol()); }
        set
        {
            // A cleared selection (null) or the current protocol leaves the host alone.
            if (value != null && !value.Equals(SelectedProtocol))
            {
                Write(() =>
                {
                    Host.setProtocol(value.Protocol);
                    Host.setPort(value.Protocol.getDefaultPort());
                });
            }
        }
    }
}
