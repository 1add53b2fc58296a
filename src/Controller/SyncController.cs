using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using ch.cyberduck.core;
using ch.iterate.mountainduck.core.Fs;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Interop;
using org.apache.logging.log4j;

namespace ch.iterate.mountainduck.windows.Controller
{
    /// <summary>
    /// Told by the mounted filesystems when work for a bookmark starts and stops. Once enabled, it
    /// animates the tray icon while any work runs and shows the state in the tray menu while a
    /// bookmark is mounted with Cloud Files synchronisation.
    /// </summary>
    public class SyncController : AppController, BackgroundStatusListener
    {
        private readonly MenuItem statusMenuItem = new MenuItem { IsEnabled = false };
        private readonly TrayController tray;
        private int active;
        private volatile bool enabled;

        public SyncController(TrayController tray)
        {
            this.tray = tray;
        }

        public bool IsAvailable => enabled && JavaSet<Filesystem>.Select(FilesystemMountRegistry.get().values())
            .Any(fs => ConnectMode.get(fs.getHost()) == ConnectMode.integrated);

        public override Logger Log { get; } = LogManager.getLogger("SyncController");

        public void Enable()
        {
            enabled = true;
            UpdateState();
        }

        /// <summary>
        /// The status line is read again on every menu build.
        /// </summary>
        public IEnumerable Menu()
        {
            statusMenuItem.Header = Volatile.Read(ref active) > 0
                ? MainStrings.Localize("Synchronizing…")
                : MainStrings.Localize("Up to date");
            yield return statusMenuItem;
        }

        public void started(Host bookmark)
        {
            if (Interlocked.Increment(ref active) == 1)
            {
                UpdateState();
            }
        }

        public void stopped(Host bookmark)
        {
            if (Interlocked.Decrement(ref active) == 0)
            {
                UpdateState();
            }
        }

        protected override void OnDispose(bool disposing)
        {
            enabled = false;
        }

        private void UpdateState()
        {
            if (enabled)
            {
                tray.SyncState(Volatile.Read(ref active) > 0);
            }
        }
    }
}
