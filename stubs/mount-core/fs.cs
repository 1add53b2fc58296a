// Stand-in for the core library's mount layer (ch.iterate.mountainduck.fs): the Filesystem contract
// that the drivers (CBFS, Cloud Files) implement with a plain base, the registry of mounted
// filesystems with its listeners, the connect modes, the session pool, and the background actions
// that mount, unmount and unpair. A plain stand-in mounts by creating the local mount folder and
// registering the filesystem; unmounting does the reverse.
using System;
using System.Collections.Generic;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.iterate.mountainduck.service;

namespace ch.iterate.mountainduck.fs
{
    public interface Filesystem
    {
        /// <summary>Mount state, compared by reference.</summary>
        public sealed class State : java.lang.Enum
        {
            public static readonly State opening = new State("opening", 0);
            public static readonly State open = new State("open", 1);
            public static readonly State busy = new State("busy", 2);
            public static readonly State closed = new State("closed", 3);

            private State(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        Host getHost();

        Local getMountpoint();

        RevealService getRevealService();

        State getMountStatus();

        object getFeature(Type type);

        FilesystemSessionPool getPool();

        FilesystemOperations getOperations();

        FilesystemPathComposer getComposer();

        /// <summary>Starts (true) or stops (false) watching a remote folder for changes.</summary>
        void monitor(ch.cyberduck.core.Path directory, bool enable);

        void mount();

        void unmount();
    }

    /// <summary>What the remote side of a mount offers: the folder the mount point shows.</summary>
    public interface FilesystemOperations
    {
        ch.cyberduck.core.Path getWorkdir();
    }

    /// <summary>Builds a remote path from a folder and a relative path with '/' or '\' separators.</summary>
    public class FilesystemPathComposer
    {
        public ch.cyberduck.core.Path compose(ch.cyberduck.core.Path workdir, string relative, java.util.EnumSet type)
        {
            ch.cyberduck.core.Path path = workdir;
            foreach (string segment in (relative ?? string.Empty).Split('/', '\\'))
            {
                if (segment.Length > 0)
                {
                    path = new ch.cyberduck.core.Path(path, segment, type);
                }
            }
            return path;
        }
    }

    /// <summary>
    /// Plain filesystem: the mount point is a local folder (by default below the support directory,
    /// named after the bookmark) that is created on mount and removed on unmount when empty.
    /// Drivers derive from it and override the mount point or the mount and unmount steps.
    /// </summary>
    public abstract class AbstractFilesystem : Filesystem, FilesystemOperations, Home
    {
        private readonly HashSet<string> monitored = new HashSet<string>();
        private readonly FilesystemPathComposer composer = new FilesystemPathComposer();
        private volatile Filesystem.State state = Filesystem.State.closed;
        private Local mountpoint;

        protected readonly Host host;
        protected readonly FilesystemSessionPool pool;

        protected AbstractFilesystem(Controller controller, Host host, FilesystemSessionPool pool, ConnectCallback callback)
        {
            this.host = host;
            this.pool = pool;
        }

        public Host getHost() => host;

        public Local getMountpoint() => mountpoint ??= findMountpoint();

        /// <summary>The folder the filesystem is mounted on; decided once, on first use.</summary>
        protected virtual Local findMountpoint()
        {
            string name = string.Join("_", BookmarkNameProvider.toString(host).Split(System.IO.Path.GetInvalidFileNameChars()));
            return LocalFactory.get(LocalFactory.get(SupportDirectoryFinderFactory.get().find(), "Volumes"), name);
        }

        public virtual RevealService getRevealService() => new ExplorerRevealService();

        public Filesystem.State getMountStatus() => state;

        protected void setMountStatus(Filesystem.State status) => state = status;

        /// <summary>The filesystem answers for the features it has itself (the home folder).</summary>
        public virtual object getFeature(Type type) => type.IsInstanceOfType(this) ? this : null;

        public FilesystemSessionPool getPool() => pool;

        public FilesystemOperations getOperations() => this;

        public FilesystemPathComposer getComposer() => composer;

        /// <summary>The bookmark's default path, or the root when it has none.</summary>
        public ch.cyberduck.core.Path getWorkdir()
        {
            string path = host.getDefaultPath();
            return new ch.cyberduck.core.Path(string.IsNullOrWhiteSpace(path) ? "/" : path,
                java.util.EnumSet.of(AbstractPath.Type.directory));
        }

        public ch.cyberduck.core.Path find() => getWorkdir();

        public void monitor(ch.cyberduck.core.Path directory, bool enable)
        {
            lock (monitored)
            {
                if (enable)
                {
                    monitored.Add(directory.getAbsolute());
                }
                else
                {
                    monitored.Remove(directory.getAbsolute());
                }
            }
        }

        public virtual void mount()
        {
            state = Filesystem.State.opening;
            try
            {
                Directory.CreateDirectory(getMountpoint().getAbsolute());
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                state = Filesystem.State.closed;
                throw new LocalAccessDeniedException(e.Message, e);
            }
            state = Filesystem.State.open;
        }

        /// <summary>Stops watching every remote folder.</summary>
        public void pause()
        {
            lock (monitored)
            {
                monitored.Clear();
            }
        }

        public virtual void unmount()
        {
            state = Filesystem.State.closed;
            pause();
            pool.shutdown();
            string folder = getMountpoint().getAbsolute();
            if (Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0)
            {
                Directory.Delete(folder);
            }
        }

        public override string ToString() => $"{GetType().Name} {BookmarkNameProvider.toString(host)} at {getMountpoint().getAbsolute()}";
    }

    /// <summary>The map of mounted filesystems by bookmark, telling listeners of every change.</summary>
    public class FilesystemMountRegistry
    {
        public interface Listener
        {
            void mounted(Filesystem fs);

            void unmounted(Filesystem fs);
        }

        private static readonly FilesystemMountRegistry instance = new FilesystemMountRegistry();

        private readonly Dictionary<Host, Filesystem> filesystems = new Dictionary<Host, Filesystem>();
        private readonly List<Listener> listeners = new List<Listener>();

        public static FilesystemMountRegistry get() => instance;

        public Filesystem get(Host host)
        {
            lock (filesystems)
            {
                return filesystems.TryGetValue(host, out Filesystem fs) ? fs : null;
            }
        }

        /// <summary>A snapshot of the mounted filesystems.</summary>
        public java.util.HashSet values()
        {
            java.util.HashSet set = new java.util.HashSet();
            lock (filesystems)
            {
                foreach (Filesystem fs in filesystems.Values)
                {
                    set.add(fs);
                }
            }
            return set;
        }

        /// <summary>The filesystem whose mount point is the file or one of its parents.</summary>
        public Filesystem lookup(Local file)
        {
            string path = Normalize(file.getAbsolute());
            lock (filesystems)
            {
                foreach (Filesystem fs in filesystems.Values)
                {
                    string mountpoint = Normalize(fs.getMountpoint().getAbsolute());
                    if (path.Equals(mountpoint, StringComparison.OrdinalIgnoreCase)
                        || path.StartsWith(mountpoint + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    {
                        return fs;
                    }
                }
            }
            return null;
        }

        private static string Normalize(string path) => path.Replace('/', System.IO.Path.DirectorySeparatorChar)
            .Replace('\\', System.IO.Path.DirectorySeparatorChar).TrimEnd(System.IO.Path.DirectorySeparatorChar);

        /// <summary>Registers a mounted filesystem (replacing one of the same bookmark) and tells the listeners.</summary>
        public void add(Filesystem fs)
        {
            lock (filesystems)
            {
                filesystems[fs.getHost()] = fs;
            }
            foreach (Listener listener in Listeners())
            {
                listener.mounted(fs);
            }
        }

        /// <summary>Removes the filesystem; listeners are told only when it was registered.</summary>
        public bool remove(Filesystem fs)
        {
            lock (filesystems)
            {
                if (!filesystems.TryGetValue(fs.getHost(), out Filesystem registered) || !ReferenceEquals(registered, fs))
                {
                    return false;
                }
                filesystems.Remove(fs.getHost());
            }
            foreach (Listener listener in Listeners())
            {
                listener.unmounted(fs);
            }
            return true;
        }

        public void addListener(Listener listener)
        {
            lock (listeners)
            {
                listeners.Add(listener);
            }
        }

        public void removeListener(Listener listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        private Listener[] Listeners()
        {
            lock (listeners)
            {
                return listeners.ToArray();
            }
        }
    }

    /// <summary>Asked to mount or to disconnect a bookmark.</summary>
    public interface ConnectCallback
    {
        void connect(Host bookmark);

        void connect(Host bookmark, RevealService reveal);

        void disconnect(Host bookmark);

        public static class __DefaultMethods
        {
            /// <summary>Mounting without a reveal of its own reveals as the preferences say.</summary>
            public static void connect(ConnectCallback callback, Host bookmark)
            {
                callback.connect(bookmark, new PreferenceRevealService());
            }
        }
    }

    /// <summary>
    /// How a bookmark is mounted, stored per bookmark in "fs.connectmode" (the name of the mode);
    /// the order is fixed: online, selective (synchronized on demand), integrated (Cloud Files).
    /// </summary>
    public sealed class ConnectMode : java.lang.Enum
    {
        public const string Property = "fs.connectmode";

        public static readonly ConnectMode online = new ConnectMode("online", 0);
        public static readonly ConnectMode selective = new ConnectMode("selective", 1);
        public static readonly ConnectMode integrated = new ConnectMode("integrated", 2);

        private ConnectMode(string name, int ordinal) : base(name, ordinal)
        {
        }

        public static ConnectMode[] values() => values<ConnectMode>();

        /// <summary>The mode of the given name, or null.</summary>
        public static ConnectMode forName(string name) => Array.Find(values(), m => m.name() == name);

        /// <summary>The bookmark's mode, or the default setting's when the bookmark names none.</summary>
        public static ConnectMode get(Host host)
        {
            return forName(host.getProperty(Property))
                ?? forName(PreferencesFactory.get().getProperty(Property))
                ?? online;
        }

        /// <summary>True when the bookmark names a mode of its own.</summary>
        public static bool isSet(Host host) => forName(host.getProperty(Property)) != null;

        public static void set(Host host, ConnectMode mode) => host.setProperty(Property, mode.name());

        /// <summary>Cloud Files (integrated) needs Windows 10 1709 or later.</summary>
        public bool isSupported() => this != integrated || OperatingSystem.IsWindowsVersionAtLeast(10, 0, 16299);
    }

    /// <summary>Sessions for one mounted bookmark.</summary>
    public interface FilesystemSessionPool : ch.cyberduck.core.pool.SessionPool
    {
    }

    /// <summary>The stand-in opens no remote sessions: the mount is the local folder, so there is nothing to close.</summary>
    public class DefaultFilesystemSessionPool : FilesystemSessionPool
    {
        public DefaultFilesystemSessionPool(Controller controller, Host host, ConnectCallback callback)
        {
        }

        public void shutdown()
        {
        }
    }

    /// <summary>
    /// Mounts the filesystem, registers it, records the bookmark in the history and reveals its
    /// mount point; a failed mount is told to the user through the controller's alert callback.
    /// </summary>
    public class FilesystemMountBackgroundAction : AbstractBackgroundAction
    {
        private readonly Controller controller;
        private readonly Filesystem fs;
        private readonly RevealService reveal;

        public FilesystemMountBackgroundAction(Controller controller, Filesystem fs, RevealService reveal)
        {
            this.controller = controller;
            this.fs = fs;
            this.reveal = reveal;
        }

        public override object run()
        {
            fs.mount();
            FilesystemMountRegistry.get().add(fs);
            HistoryCollection.defaultCollection().add(fs.getHost());
            reveal?.reveal(fs.getMountpoint(), false);
            return fs;
        }

        public override void cleanup(object result, BackgroundException failure)
        {
            if (failure != null)
            {
                AlertCallbackFactory.get(controller).alert(fs.getHost(), failure);
            }
        }
    }

    /// <summary>Unmounts the filesystem, removes it from the registry and tells the callback.</summary>
    public class FilesystemUnmountBackgroundAction : AbstractBackgroundAction
    {
        public interface Callback
        {
            void done(Filesystem fs);
        }

        private readonly Filesystem fs;
        private readonly Callback callback;

        public FilesystemUnmountBackgroundAction(Controller controller, Filesystem fs, Callback callback)
        {
            this.fs = fs;
            this.callback = callback;
        }

        public override object run()
        {
            fs.unmount();
            FilesystemMountRegistry.get().remove(fs);
            callback?.done(fs);
            return fs;
        }
    }

    /// <summary>
    /// Forgets what the program keeps for the bookmark once it is disconnected for good: its saved
    /// session entry and the local mount folder when empty.
    /// </summary>
    public class UnpairBackgroundAction : AbstractBackgroundAction
    {
        private readonly Host host;

        public UnpairBackgroundAction(Host host)
        {
            this.host = host;
        }

        public override object run()
        {
            SessionSerializationFilesystemMountRegistryListener.Forget(host);
            return host;
        }
    }
}

namespace ch.iterate.mountainduck.fs
{
    /// <summary>Keeps the mounted bookmarks in the saved sessions, so the next start mounts them again.</summary>
    public class SessionSerializationFilesystemMountRegistryListener : FilesystemMountRegistry.Listener
    {
        public void mounted(Filesystem fs)
        {
            SessionsCollection sessions = SessionsCollection.defaultCollection();
            if (!sessions.contains(fs.getHost()))
            {
                sessions.add(fs.getHost());
            }
        }

        public void unmounted(Filesystem fs)
        {
            Forget(fs.getHost());
        }

        /// <summary>Drops the bookmark's saved session entry.</summary>
        public static void Forget(Host host)
        {
            SessionsCollection.defaultCollection().remove(host);
        }
    }

    /// <summary>Shows a desktop notification for every mount and unmount; its identifier is the mount point.</summary>
    public class NotificationFilesystemMountRegistryListener : FilesystemMountRegistry.Listener
    {
        public void mounted(Filesystem fs)
        {
            ch.cyberduck.core.notification.NotificationServiceFactory.get().notify("Mounted", fs.getMountpoint().getAbsolute(),
                BookmarkNameProvider.toString(fs.getHost()), fs.getMountpoint().getAbsolute());
        }

        public void unmounted(Filesystem fs)
        {
            ch.cyberduck.core.notification.NotificationServiceFactory.get().notify("Unmounted", fs.getMountpoint().getAbsolute(),
                BookmarkNameProvider.toString(fs.getHost()), fs.getMountpoint().getAbsolute());
        }
    }

    /// <summary>
    /// Starts and stops the core's scheduled work for each mounted filesystem; the stand-in
    /// filesystems have none, so the program only registers it.
    /// </summary>
    public class SchedulerMountRegistryListener : FilesystemMountRegistry.Listener
    {
        public void mounted(Filesystem fs)
        {
        }

        public void unmounted(Filesystem fs)
        {
        }
    }
}

namespace ch.iterate.mountainduck.fs
{
    /// <summary>Reveals through the given service, but only while the filesystem is mounted.</summary>
    public class FilesystemDelegatingRevealService : RevealService
    {
        private readonly Filesystem fs;
        private readonly RevealService proxy;

        public FilesystemDelegatingRevealService(Filesystem fs, RevealService proxy)
        {
            this.fs = fs;
            this.proxy = proxy;
        }

        public bool reveal(Local file, bool select)
        {
            return !ReferenceEquals(fs.getMountStatus(), Filesystem.State.closed) && proxy.reveal(file, select);
        }
    }
}
