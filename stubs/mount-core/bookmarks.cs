// Stand-in for the core library's bookmark maintenance (ch.iterate.mountainduck.bookmarks): connect
// mode migrations run on the loaded bookmarks at start, and the import of bookmark files left by
// another program (".duck" files) in the folder named by "bookmark.importer.folder".
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.fs;

namespace ch.iterate.mountainduck.bookmarks
{
    /// <summary>
    /// Gives every bookmark that names no connect mode of its own an explicit one: the default
    /// setting's mode when it is one of the allowed modes, otherwise the first allowed mode.
    /// </summary>
    public class DefaultConnectModeMigrator
    {
        private readonly java.util.List modes;

        public DefaultConnectModeMigrator(java.util.List modes)
        {
            this.modes = modes;
        }

        public void migrate(AbstractHostCollection bookmarks)
        {
            ConnectMode fallback = ConnectMode.forName(PreferencesFactory.get().getProperty(ConnectMode.Property));
            ConnectMode target = fallback != null && modes.contains(fallback) ? fallback : (ConnectMode)modes.get(0);
            for (java.util.Iterator iter = bookmarks.iterator(); iter.hasNext();)
            {
                Host bookmark = (Host)iter.next();
                if (!ConnectMode.isSet(bookmark))
                {
                    ConnectMode.set(bookmark, target);
                    bookmarks.collectionItemChanged(bookmark);
                }
            }
        }
    }

    /// <summary>Moves bookmarks whose connect mode this system cannot mount to online.</summary>
    public class UnsupportedConnectModeMigrator
    {
        public void migrate(AbstractHostCollection bookmarks)
        {
            for (java.util.Iterator iter = bookmarks.iterator(); iter.hasNext();)
            {
                Host bookmark = (Host)iter.next();
                if (ConnectMode.isSet(bookmark) && !ConnectMode.get(bookmark).isSupported())
                {
                    ConnectMode.set(bookmark, ConnectMode.online);
                    bookmarks.collectionItemChanged(bookmark);
                }
            }
        }
    }

    /// <summary>Adds the bookmark files found in the import folder that are not bookmarks yet.</summary>
    public static class ThirdpartyBookmarkImporter
    {
        public static void Import()
        {
            string folder = PreferencesFactory.get().getProperty("bookmark.importer.folder");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return;
            }
            BookmarkCollection bookmarks = BookmarkCollection.defaultCollection();
            foreach (string file in Directory.GetFiles(folder, "*" + AbstractFolderHostCollection.Extension))
            {
                if (HostReaderFactory.get().read(LocalFactory.get(file)) is Host host && !bookmarks.find(host).isPresent())
                {
                    bookmarks.add(host);
                }
            }
        }
    }
}
