// Stand-in for the core library's bookmark collections (ch.cyberduck.core): a list telling its
// listeners of every change, host collections kept as one file per bookmark in a folder of the
// support directory (bookmarks, history, saved sessions), the watched bookmark folder, the
// filters and grouping used by the menu, and the reader and writer of the plain bookmark format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public interface CollectionListener
    {
        void collectionLoaded();

        void collectionItemAdded(object item);

        void collectionItemRemoved(object item);

        void collectionItemChanged(object item);
    }

    /// <summary>A thread-safe list that tells its listeners about loading, additions, removals and changes.</summary>
    public class Collection : java.util.ArrayList
    {
        protected readonly object sync = new object();
        private readonly List<CollectionListener> listeners = new List<CollectionListener>();

        public void addListener(CollectionListener listener)
        {
            lock (listeners)
            {
                listeners.Add(listener);
            }
        }

        private CollectionListener[] Listeners()
        {
            lock (listeners)
            {
                return listeners.ToArray();
            }
        }

        /// <summary>Changes the items without telling the listeners.</summary>
        protected void addItem(object o) => base.add(o);

        protected bool removeItem(object o) => base.remove(o);

        protected void clearItems() => base.clear();

        public override int size() { lock (sync) { return base.size(); } }
        public override bool contains(object o) { lock (sync) { return base.contains(o); } }
        public override object[] toArray() { lock (sync) { return base.toArray(); } }
        public override object get(int index) { lock (sync) { return base.get(index); } }

        public override bool add(object o)
        {
            lock (sync)
            {
                base.add(o);
            }
            collectionItemAdded(o);
            return true;
        }

        public override void add(int index, object o)
        {
            lock (sync)
            {
                base.add(index, o);
            }
            collectionItemAdded(o);
        }

        public override bool remove(object o)
        {
            bool removed;
            lock (sync)
            {
                removed = base.remove(o);
            }
            if (removed)
            {
                collectionItemRemoved(o);
            }
            return removed;
        }

        public override void clear()
        {
            foreach (object o in toArray())
            {
                remove(o);
            }
        }

        public virtual void collectionLoaded()
        {
            foreach (var listener in Listeners())
            {
                listener.collectionLoaded();
            }
        }

        public virtual void collectionItemAdded(object item)
        {
            foreach (var listener in Listeners())
            {
                listener.collectionItemAdded(item);
            }
        }

        public virtual void collectionItemRemoved(object item)
        {
            foreach (var listener in Listeners())
            {
                listener.collectionItemRemoved(item);
            }
        }

        public virtual void collectionItemChanged(object item)
        {
            foreach (var listener in Listeners())
            {
                listener.collectionItemChanged(item);
            }
        }
    }

    public interface HostFilter
    {
        bool accept(Host host);

        /// <summary>Accepts every bookmark.</summary>
        public static readonly HostFilter NONE = new AcceptAllHostFilter();

        private sealed class AcceptAllHostFilter : HostFilter
        {
            public bool accept(Host host) => true;
        }
    }

    /// <summary>Accepts bookmarks where every word of the search text is found (ignoring case).</summary>
    public class BookmarkSearchFilter : HostFilter
    {
        private readonly string[] terms;

        public BookmarkSearchFilter(string searchText)
        {
            terms = (searchText ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        public bool accept(Host host)
        {
            var fields = new List<string>
            {
                host.getNickname(), host.getHostname(), host.getCredentials()?.getUsername(), host.getDefaultPath(),
                host.getComment(), host.getProtocol()?.getName(), host.getProtocol()?.getDescription()
            };
            foreach (object label in host.getLabels().toArray())
            {
                fields.Add(label as string);
            }
            foreach (string term in terms)
            {
                if (!fields.Exists(f => f != null && f.IndexOf(term, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>How bookmarks are grouped: the group names a bookmark belongs to ("" for none).</summary>
    public abstract class HostGroups
    {
        /// <summary>One group for each label of a bookmark.</summary>
        public static readonly HostGroups LABELS = new LabelHostGroups();

        public abstract IEnumerable<string> groups(Host host);

        private sealed class LabelHostGroups : HostGroups
        {
            public override IEnumerable<string> groups(Host host)
            {
                object[] labels = host.getLabels().toArray();
                if (labels.Length == 0)
                {
                    return new[] { string.Empty };
                }
                return Array.ConvertAll(labels, l => (string)l ?? string.Empty);
            }
        }
    }

    /// <summary>A collection of bookmarks with lookups, matching and grouping.</summary>
    public abstract class AbstractHostCollection : Collection
    {
        /// <summary>The bookmark with that uuid, or null.</summary>
        public Host lookup(string uuid)
        {
            foreach (object o in toArray())
            {
                if (o is Host host && host.getUuid() == uuid)
                {
                    return host;
                }
            }
            return null;
        }

        /// <summary>The first bookmark for the same protocol, server, port and user.</summary>
        public java.util.Optional find(Host other)
        {
            foreach (object o in toArray())
            {
                if (o is Host host && Same(host, other))
                {
                    return java.util.Optional.of(host);
                }
            }
            return java.util.Optional.empty();
        }

        protected static bool Same(Host a, Host b) =>
            Equals(a.getProtocol()?.getIdentifier(), b.getProtocol()?.getIdentifier())
            && string.Equals(a.getHostname() ?? string.Empty, b.getHostname() ?? string.Empty, StringComparison.OrdinalIgnoreCase)
            && a.getPort() == b.getPort()
            && string.Equals(a.getCredentials()?.getUsername() ?? string.Empty, b.getCredentials()?.getUsername() ?? string.Empty, StringComparison.Ordinal);

        /// <summary>
        /// The accepted bookmarks by group name (a java.util.Map of String to java.util.List), each
        /// list ordered by the comparator; groups in order of first appearance.
        /// </summary>
        public java.util.Map groups(HostGroups groups, HostFilter filter, java.util.Comparator comparator)
        {
            var lists = new Dictionary<string, List<object>>();
            var order = new List<string>();
            foreach (object o in toArray())
            {
                if (!(o is Host host) || !filter.accept(host))
                {
                    continue;
                }
                foreach (string group in groups.groups(host))
                {
                    if (!lists.TryGetValue(group, out var list))
                    {
                        lists[group] = list = new List<object>();
                        order.Add(group);
                    }
                    list.Add(host);
                }
            }
            var map = new java.util.HashMap();
            foreach (string group in order)
            {
                var list = lists[group];
                if (comparator != null)
                {
                    // Stable sort, so equal bookmarks keep the collection's order.
                    var sorted = new List<object>(list);
                    list.Sort((a, b) =>
                    {
                        int result = comparator.compare(a, b);
                        return result != 0 ? result : sorted.IndexOf(a).CompareTo(sorted.IndexOf(b));
                    });
                }
                map.put(group, new java.util.ArrayList(list));
            }
            return map;
        }

        public virtual void load() => collectionLoaded();
    }

    /// <summary>
    /// Bookmarks kept as one file each ("uuid.duck") in a folder: loading reads them, adding or
    /// changing a bookmark writes its file, removing deletes it.
    /// </summary>
    public abstract class AbstractFolderHostCollection : AbstractHostCollection
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(AbstractFolderHostCollection));
        public const string Extension = ".duck";

        protected readonly Local folder;
        private readonly Dictionary<string, Local> files = new Dictionary<string, Local>();

        protected AbstractFolderHostCollection(Local folder)
        {
            this.folder = folder;
        }

        /// <summary>The file a bookmark is kept in.</summary>
        public Local getFile(Host host)
        {
            lock (files)
            {
                return files.TryGetValue(host.getUuid() ?? string.Empty, out Local file) ? file : LocalFactory.get(folder, host.getUuid() + Extension);
            }
        }

        protected void Remember(Host host, Local file)
        {
            lock (files)
            {
                files[host.getUuid() ?? string.Empty] = file;
            }
        }

        protected void Forget(Host host)
        {
            lock (files)
            {
                files.Remove(host.getUuid() ?? string.Empty);
            }
        }

        protected Host ForFile(Local file)
        {
            lock (files)
            {
                foreach (var entry in files)
                {
                    if (entry.Value.Equals(file))
                    {
                        return lookup(entry.Key);
                    }
                }
            }
            return null;
        }

        /// <summary>Reads every bookmark file of the folder; a file that cannot be read is skipped.</summary>
        public override void load()
        {
            if (!Directory.Exists(folder.getAbsolute()))
            {
                folder.mkdir();
            }
            var hosts = new List<Host>();
            try
            {
                foreach (string path in Directory.GetFiles(folder.getAbsolute(), "*" + Extension))
                {
                    Local file = LocalFactory.get(path);
                    if (HostReaderFactory.get().read(file) is Host host)
                    {
                        Remember(host, file);
                        hosts.Add(host);
                    }
                    else
                    {
                        Log.warn($"Skipping unreadable bookmark file {path}");
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throw new AccessDeniedException($"Cannot read folder {folder.getAbsolute()}", e);
            }
            Sort(hosts);
            lock (sync)
            {
                base.clearItems();
                foreach (var host in hosts)
                {
                    base.addItem(host);
                }
            }
            base.load();
        }

        /// <summary>Order of the bookmarks after loading; by name unless a collection says otherwise.</summary>
        protected virtual void Sort(List<Host> hosts) => hosts.Sort((a, b) => a.compareTo(b));

        /// <summary>Adds the bookmark, then writes its file (so the folder watch finds it known).</summary>
        public override bool add(object o)
        {
            Remember((Host)o, getFile((Host)o));
            bool added = base.add(o);
            Write((Host)o);
            return added;
        }

        public override void add(int index, object o)
        {
            Remember((Host)o, getFile((Host)o));
            base.add(index, o);
            Write((Host)o);
        }

        public override bool remove(object o)
        {
            if (o is Host host && contains(host))
            {
                Local file = getFile(host);
                Forget(host);
                file.delete();
            }
            return base.remove(o);
        }

        public override void collectionItemChanged(object item)
        {
            if (item is Host host && contains(host))
            {
                Write(host);
            }
            base.collectionItemChanged(item);
        }

        protected void Write(Host host)
        {
            folder.mkdir();
            Local file = getFile(host);
            HostWriterFactory.get().write(host, file);
            Remember(host, file);
        }
    }

    /// <summary>
    /// A bookmark folder that is watched: bookmark files created or deleted by others are added to
    /// or removed from the collection and reported to the file listeners.
    /// </summary>
    public class MonitorFolderHostCollection : AbstractFolderHostCollection
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(MonitorFolderHostCollection));

        public interface HostFileListener
        {
            void fileCreated(Host host);

            void fileDeleted(Host host);
        }

        private readonly List<HostFileListener> fileListeners = new List<HostFileListener>();
        private FileSystemWatcher watcher;

        public MonitorFolderHostCollection(Local folder) : base(folder) { }

        public void addListener(HostFileListener listener)
        {
            lock (fileListeners)
            {
                fileListeners.Add(listener);
            }
        }

        private HostFileListener[] FileListeners()
        {
            lock (fileListeners)
            {
                return fileListeners.ToArray();
            }
        }

        /// <summary>Loads the folder, then starts watching it.</summary>
        public override void load()
        {
            base.load();
            lock (fileListeners)
            {
                if (watcher != null)
                {
                    return;
                }
                watcher = new FileSystemWatcher(folder.getAbsolute(), "*" + Extension);
                watcher.Created += (_, e) => Created(LocalFactory.get(e.FullPath));
                watcher.Deleted += (_, e) => Deleted(LocalFactory.get(e.FullPath));
                watcher.Renamed += (_, e) =>
                {
                    Deleted(LocalFactory.get(e.OldFullPath));
                    if (e.FullPath.EndsWith(Extension, StringComparison.OrdinalIgnoreCase))
                    {
                        Created(LocalFactory.get(e.FullPath));
                    }
                };
                watcher.EnableRaisingEvents = true;
            }
        }

        private void Created(Local file)
        {
            Host host = null;
            // A file still being written may not be readable yet.
            for (int attempt = 0; attempt < 5 && host == null; attempt++)
            {
                try
                {
                    host = HostReaderFactory.get().read(file) as Host;
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            if (host == null || lookup(host.getUuid()) != null)
            {
                // Unreadable, or written by this collection itself.
                return;
            }
            if (Log.isDebugEnabled())
            {
                Log.debug($"Bookmark file {file} created");
            }
            Remember(host, file);
            lock (sync)
            {
                addItem(host);
            }
            collectionItemAdded(host);
            foreach (var listener in FileListeners())
            {
                listener.fileCreated(host);
            }
        }

        private void Deleted(Local file)
        {
            Host host = ForFile(file);
            if (host == null)
            {
                // Removed through this collection, or never a bookmark of it.
                return;
            }
            if (Log.isDebugEnabled())
            {
                Log.debug($"Bookmark file {file} deleted");
            }
            Forget(host);
            bool removed;
            lock (sync)
            {
                removed = removeItem(host);
            }
            if (removed)
            {
                collectionItemRemoved(host);
                foreach (var listener in FileListeners())
                {
                    listener.fileDeleted(host);
                }
            }
        }
    }

    /// <summary>The bookmarks: the watched "Bookmarks" folder of the support directory.</summary>
    public class BookmarkCollection : MonitorFolderHostCollection
    {
        private static BookmarkCollection instance;

        public BookmarkCollection(Local folder) : base(folder) { }

        public static BookmarkCollection defaultCollection()
        {
            lock (typeof(BookmarkCollection))
            {
                return instance ??= new BookmarkCollection(LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
                    PreferencesFactory.get().getProperty("bookmarks.folder.name")));
            }
        }
    }

    /// <summary>
    /// Recently used bookmarks, newest first, in the "History" folder: adding one that is already
    /// there (same server and user) moves it to the top; the oldest beyond "history.size" are dropped.
    /// </summary>
    public class HistoryCollection : AbstractFolderHostCollection
    {
        private static HistoryCollection instance;

        public HistoryCollection(Local folder) : base(folder) { }

        public static HistoryCollection defaultCollection()
        {
            lock (typeof(HistoryCollection))
            {
                return instance ??= new HistoryCollection(LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
                    PreferencesFactory.get().getProperty("history.folder.name")));
            }
        }

        protected override void Sort(List<Host> hosts) =>
            hosts.Sort((a, b) => (b.getTimestamp()?.getTime() ?? 0).CompareTo(a.getTimestamp()?.getTime() ?? 0));

        public override bool add(object o)
        {
            Host host = (Host)o;
            foreach (object existing in toArray())
            {
                if (existing is Host other && (other.Equals(host) || Same(other, host)))
                {
                    remove(other);
                }
            }
            host.setTimestamp(new java.util.Date());
            base.add(0, host);
            int limit = PreferencesFactory.get().getInteger("history.size");
            while (limit >= 0 && size() > limit)
            {
                remove(get(size() - 1));
            }
            return true;
        }
    }

    /// <summary>The bookmarks mounted when the program last quit, in the "Sessions" folder.</summary>
    public class SessionsCollection : AbstractFolderHostCollection
    {
        private static SessionsCollection instance;

        public SessionsCollection(Local folder) : base(folder) { }

        public static SessionsCollection defaultCollection()
        {
            lock (typeof(SessionsCollection))
            {
                return instance ??= new SessionsCollection(LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
                    PreferencesFactory.get().getProperty("sessions.folder.name")));
            }
        }
    }

    public interface HostReader
    {
        /// <summary>The bookmark in the file, or null when the file is not one.</summary>
        Serializable read(Local file);
    }

    public interface HostWriter
    {
        void write(Host host, Local file);
    }

    public static class HostReaderFactory
    {
        public static HostReader get() => new PlainHostFormat();
    }

    public static class HostWriterFactory
    {
        public static HostWriter get() => new PlainHostFormat();
    }

    /// <summary>
    /// The bookmark file format: UTF-8 "key=value" lines (protocol, provider, hostname, port,
    /// username, nickname, uuid, path, label (repeated), timezone, encoding, comment, timestamp,
    /// and "property.NAME" for custom properties). Line breaks and backslashes are escaped.
    /// </summary>
    public class PlainHostFormat : HostReader, HostWriter
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(PlainHostFormat));

        /// <summary>
        /// Bookmark files here are UTF-8 key=value lines, unlike the core library, which keeps each
        /// .duck bookmark as an XML property list.
        /// </summary>
        public Serializable read(Local file)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(file.getAbsolute());
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            catch (UnauthorizedAccessException e)
            {
                throw new LocalAccessDeniedException($"Cannot read {file.getAbsolute()}", e);
            }
            var values = new Dictionary<string, string>();
            var labels = new java.util.HashSet();
            var properties = new Dictionary<string, string>();
            foreach (string raw in lines)
            {
                int index = raw.IndexOf('=');
                if (raw.StartsWith("#") || index <= 0)
                {
                    continue;
                }
                string key = raw.Substring(0, index).Trim();
                string value = Unescape(raw.Substring(index + 1));
                if (key == "label")
                {
                    labels.add(value);
                }
                else if (key.StartsWith("property.", StringComparison.Ordinal))
                {
                    properties[key.Substring("property.".Length)] = value;
                }
                else
                {
                    values[key] = value;
                }
            }
            values.TryGetValue("protocol", out string identifier);
            values.TryGetValue("provider", out string provider);
            Protocol protocol = identifier == null ? null : ProtocolFactory.get().forName(identifier, provider ?? identifier);
            if (protocol == null)
            {
                Log.warn($"No protocol {identifier} for bookmark file {file}");
                return null;
            }
            var host = new Host(protocol, Value(values, "hostname"),
                int.TryParse(Value(values, "port"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int port) ? port : protocol.getDefaultPort(),
                Value(values, "path"), new Credentials(Value(values, "username"), null));
            if (values.TryGetValue("uuid", out string uuid))
            {
                host.setUuid(uuid);
            }
            host.setNickname(Value(values, "nickname"));
            host.setLabels(labels);
            if (values.TryGetValue("timezone", out string timezone))
            {
                host.setTimezone(java.util.TimeZone.getTimeZone(timezone));
            }
            host.setEncoding(Value(values, "encoding"));
            host.setComment(Value(values, "comment"));
            if (long.TryParse(Value(values, "timestamp"), NumberStyles.Integer, CultureInfo.InvariantCulture, out long timestamp))
            {
                host.setTimestamp(new java.util.Date(timestamp));
            }
            foreach (var property in properties)
            {
                host.setProperty(property.Key, property.Value);
            }
            return host;
        }

        private static string Value(Dictionary<string, string> values, string key) => values.TryGetValue(key, out string value) ? value : null;

        public void write(Host host, Local file)
        {
            var lines = new List<string>();
            void Add(string key, string value)
            {
                if (value != null)
                {
                    lines.Add(key + "=" + Escape(value));
                }
            }
            Add("protocol", host.getProtocol()?.getIdentifier());
            Add("provider", host.getProtocol()?.getProvider());
            Add("hostname", host.getHostname());
            Add("port", host.getPort().ToString(CultureInfo.InvariantCulture));
            Add("username", host.getCredentials()?.getUsername());
            Add("nickname", host.getNickname());
            Add("uuid", host.getUuid());
            Add("path", host.getDefaultPath());
            foreach (object label in host.getLabels().toArray())
            {
                Add("label", (string)label);
            }
            Add("timezone", host.getTimezone()?.getID());
            Add("encoding", host.getEncoding());
            Add("comment", host.getComment());
            Add("timestamp", host.getTimestamp()?.getTime().ToString(CultureInfo.InvariantCulture));
            var properties = host.getProperties();
            foreach (object key in properties.keySet().toArray())
            {
                Add("property." + key, (string)properties.get(key));
            }
            try
            {
                File.WriteAllLines(file.getAbsolute(), lines);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new LocalAccessDeniedException($"Cannot write {file.getAbsolute()}. {e.Message}", e);
            }
        }

        private static string Escape(string value) => value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");

        private static string Unescape(string value)
        {
            var builder = new System.Text.StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char next = value[++i];
                    builder.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                {
                    builder.Append(value[i]);
                }
            }
            return builder.ToString();
        }
    }
}
