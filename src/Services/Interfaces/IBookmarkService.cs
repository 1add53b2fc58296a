using System;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.Interop;

namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// The saved bookmarks, their editor windows and the files of the watched bookmark folder.
    /// </summary>
    public interface IBookmarkService : IMenu
    {
        event EventHandler<Host> FileCreated;

        event EventHandler<Host> FileDeleted;

        CyberduckCollection<BookmarkCollection, Host> Bookmarks { get; }

        /// <summary>
        /// Told by the editor window of the host when it closes.
        /// </summary>
        void Closed(Host bookmark);

        Host CreateBookmark();

        void DeleteBookmark(Host host);

        void EditBookmark(Host host);

        void Load();

        Host Lookup(string identifier);

        /// <summary>
        /// Refreshes the menu entries of the host, for example when its mount state changed.
        /// </summary>
        void Updated(Host host);
    }
}
