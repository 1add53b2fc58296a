/*
 * Reads and writes the host's mount mode through ConnectMode's static get and set, and lists only
 * modes whose isSupported is true.
 */
using System.Collections.Generic;
using System.Linq;
using ch.iterate.mountainduck.fs;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;

/// <summary>
/// How the bookmark is mounted, out of the modes this system supports.
/// </summary>
public class ConnectModeViewModel : BookmarkPanelViewModel
{
    public ConnectModeViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public ConnectMode ConnectMode
    {
        get { return ConnectMode.get(Host); }
        set
        {
            // A cleared selection arrives as null and is ignored, leaving the host's mode
            // unchanged.
            if (value != null)
            {
                Write(() => ConnectMode.set(Host, value));
            }
        }
    }

    /// <summary>
    /// Filtered once when the panel is built, so support is not checked again later.
    /// </summary>
    public IReadOnlyList<ConnectMode> ConnectModes { get; } = ConnectMode.values().Where(m => m.isSupported()).ToList();
}
