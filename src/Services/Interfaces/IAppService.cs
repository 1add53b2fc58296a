/*
 * Declares what the running application exposes to the rest of the program: its services and
 * controllers as read-only properties, plus three requests that the tray menu makes of it.
 */
using Ch.Cyberduck.Core.Refresh.Services;
using ch.cyberduck.core.updater;
using ch.iterate.mountainduck.windows.Controller;
using ch.iterate.mountainduck.windows.Shell;

namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// The running application: its controllers and the requests the tray menu makes of it.
    /// </summary>
    public interface IAppService
    {
        /// <summary>
        /// Bookmarks, History and Sorting are also IMenu parts, so each of them supplies its own
        /// entries to the tray menu.
        /// </summary>
        IBookmarkService Bookmarks { get; }

        IHistoryService History { get; }

        IMountService Mounts { get; }

        PeriodicUpdateChecker Updater { get; }

        PlatformColorProvider PlatformColorProvider { get; }

        IProtocolsService Protocols { get; }

        ShellHost Shell { get; }

        ISortService Sorting { get; }

        SyncController Sync { get; }

        TrayController Tray { get; }

        void NewBookmark();

        void RebuildMenu();

        void ShutdownApp();
    }
}
