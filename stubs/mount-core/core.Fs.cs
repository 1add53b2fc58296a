// Stand-in for the core library's activity reporting (ch.iterate.mountainduck.core.Fs): a
// filesystem reports when work for a bookmark starts and stops; the mount-registry filter passes on
// only reports for bookmarks that are mounted, and a stop only for work it saw start.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.iterate.mountainduck.fs;

namespace ch.iterate.mountainduck.core.Fs
{
    public interface BackgroundStatusListener
    {
        void started(Host bookmark);

        void stopped(Host bookmark);
    }

    public class MountRegistryBackgroundStatusListener : BackgroundStatusListener
    {
        private readonly BackgroundStatusListener proxy;
        private readonly Dictionary<Host, int> active = new Dictionary<Host, int>();

        public MountRegistryBackgroundStatusListener(BackgroundStatusListener proxy)
        {
            this.proxy = proxy;
        }

        public void started(Host bookmark)
        {
            if (FilesystemMountRegistry.get().get(bookmark) == null)
            {
                return;
            }
            lock (active)
            {
                active[bookmark] = active.TryGetValue(bookmark, out int n) ? n + 1 : 1;
            }
            proxy.started(bookmark);
        }

        public void stopped(Host bookmark)
        {
            lock (active)
            {
                if (!active.TryGetValue(bookmark, out int n))
                {
                    return;
                }
                if (n > 1)
                {
                    active[bookmark] = n - 1;
                }
                else
                {
                    active.Remove(bookmark);
                }
            }
            proxy.stopped(bookmark);
        }
    }
}
