using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.ViewModels
{
    /// <summary>
    /// The host a bookmark editor works on. The editor's panels read and write the host itself, so
    /// every edit lands in the bookmark at once.
    /// </summary>
    public class BackedHostBridge
    {
        public BackedHostBridge(Host host)
        {
            Host = host;
        }

        public Credentials Credentials => Host.getCredentials();

        public Host Host { get; }
    }
}
