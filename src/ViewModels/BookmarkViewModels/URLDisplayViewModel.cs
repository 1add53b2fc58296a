using System;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// The bookmark's address, for example "sftp://example.net:22/home"; Alert marks a protocol that
/// sends credentials in the clear.
/// </summary>
public class URLDisplayViewModel : BookmarkPanelViewModel
{
    public URLDisplayViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public bool Alert => !Host.getProtocol().isSecure();

    public Uri Url
    {
        get
        {
            string path = Host.getDefaultPath() ?? string.Empty;
            Uri.TryCreate($"{Host.getProtocol().getScheme().name()}://{Host.getHostname()}:{Host.getPort()}{(path.StartsWith("/") ? path : "/" + path)}",
                UriKind.Absolute, out Uri url);
            return url;
        }
    }
}
