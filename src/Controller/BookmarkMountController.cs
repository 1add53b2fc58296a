/*
 * Wires mount events and bookmark file events together. Mounting or unmounting a host refreshes
 * its bookmark through IBookmarkService.Updated, and a bookmark file that is created or deleted
 * may mount or disconnect its host, depending on per-host preferences. The constructor subscribes
 * and Dispose unsubscribes the same four handlers.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.windows.Services.Interfaces;

namespace ch.iterate.mountainduck.windows.Controller
{
    public sealed class BookmarkMountController : IDisposable
    {
        private readonly IBookmarkService bookmarks;
        private readonly IMountService mounts;

        public BookmarkMountController(
            IMountService mounts,
            IBookmarkService bookmarks)
        {
            this.mounts = mounts;
            this.bookmarks = bookmarks;

            mounts.Mounted += Mounts_Mounted;
            mounts.Unmounted += Mounts_Unmounted;

            bookmarks.FileCreated += Bookmarks_FileCreated;
            bookmarks.FileDeleted += Bookmarks_FileDeleted;
        }

        public void Dispose()
        {
            bookmarks.FileCreated -= Bookmarks_FileCreated;
            bookmarks.FileDeleted -= Bookmarks_FileDeleted;

            mounts.Mounted -= Mounts_Mounted;
            mounts.Unmounted -= Mounts_Unmounted;
        }

        private void Bookmarks_FileCreated(object sender, Host host)
        {
            // Read per host, so automatic connect can be switched on for some bookmarks and off
            // for others.
            if (HostPreferencesFactory.@get(host).getBoolean("bookmarks.folder.monitor.connect.auto"))
            {
                mounts.Mount(host);
            }
        }

        private void Bookmarks_FileDeleted(object sender, Host host)
        {
            // Automatic disconnect on file deletion is likewise a per-host preference.
            if (HostPreferencesFactory.@get(host).getBoolean("bookmarks.folder.monitor.disconnect.auto"))
            {
                mounts.Disconnect(host, true, true);
            }
        }

        private void Mounts_Mounted(object sender, Host e)
        {
            bookmarks.Updated(e);
        }

        private void Mounts_Unmounted(object sender, Host e)
        {
            bookmarks.Updated(e);
        }
    }
}
