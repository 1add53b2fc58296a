// Stand-in for the core library's Explorer integration (ch.iterate.mountainduck.nativity): the
// context menu and file icon services keep the mounted folders they serve (told by the
// mount-registry listener) and the Windows control they talk through; the context menu offers
// "Info" and "New Vault" for files in those folders, and "Create Upload Share" for a folder in a
// data-room mount, and hands a chosen entry to the program's services.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.iterate.mountainduck.core.Fs;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.service;
using com.liferay.nativity.control;

namespace ch.iterate.mountainduck.nativity
{
    /// <summary>Keeps the mount folders an Explorer extension serves and the channel to it.</summary>
    public abstract class NativityService
    {
        private readonly HashSet<string> folders = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        protected NativityService(NativityControl control)
        {
            Control = control;
        }

        private NativityControl Control { get; }

        /// <summary>Opens the channel to the extension with the first folder served.</summary>
        public virtual void register(Filesystem fs)
        {
            lock (folders)
            {
                if (folders.Add(fs.getMountpoint().getAbsolute()) && folders.Count == 1)
                {
                    Control.connect();
                }
            }
        }

        public virtual void unregister(Filesystem fs)
        {
            lock (folders)
            {
                folders.Remove(fs.getMountpoint().getAbsolute());
            }
        }

        /// <summary>The mounted filesystem of the served folder that is or holds every one of the files, or null.</summary>
        protected Filesystem find(string[] files)
        {
            Filesystem fs = files.Length > 0 ? FilesystemMountRegistry.get().lookup(LocalFactory.get(files[0])) : null;
            lock (folders)
            {
                return fs != null && folders.Contains(fs.getMountpoint().getAbsolute())
                    && System.Array.TrueForAll(files, file => FilesystemMountRegistry.get().lookup(LocalFactory.get(file)) == fs) ? fs : null;
            }
        }
    }

    /// <summary>
    /// The Explorer context menu: "Info" and "New Vault" for files in a served folder, and "Create
    /// Upload Share" for a single folder in a data-room ("sds") mount, each handed, with the
    /// filesystem, the files' remote paths and the Explorer window, to the program's info, vault
    /// and upload-share services. The Explorer extension is a device: it would call getMenuItems and
    /// fireAction.
    /// </summary>
    public class ContextMenuService : NativityService
    {
        public const string Info = "Info";
        public const string NewVault = "New Vault";
        public const string UploadShare = "Create Upload Share";

        private readonly InfoService info;
        private readonly VaultService vault;
        private readonly UploadShareService uploadShare;

        public ContextMenuService(NativityControl control, Controller controller) : base(control)
        {
            info = InfoServiceFactory.get(controller);
            vault = VaultServiceFactory.get(controller);
            uploadShare = UploadShareServiceFactory.get(controller);
        }

        /// <summary>The entries for the files selected in Explorer; none unless a served folder holds them all.</summary>
        public List<string> getMenuItems(string[] files)
        {
            List<string> items = new List<string>();
            Filesystem fs = find(files);
            if (fs != null)
            {
                if (info != null)
                {
                    items.Add(Info);
                }
                if (vault != null)
                {
                    items.Add(NewVault);
                }
                if (uploadShare != null && files.Length == 1 && System.IO.Directory.Exists(files[0])
                    && fs.getHost().getProtocol().getIdentifier() == "sds")
                {
                    items.Add(UploadShare);
                }
            }
            return items;
        }

        /// <summary>
        /// Runs the entry chosen for the selected files in the Explorer window with the given handle.
        /// A new vault goes into the first file when it is a folder, else into the folder holding it.
        /// </summary>
        public void fireAction(string item, string[] files, long window)
        {
            Filesystem fs = find(files);
            if (fs == null)
            {
                return;
            }
            java.util.ArrayList selected = new java.util.ArrayList();
            foreach (string file in files)
            {
                selected.add(Remote(fs, file));
            }
            if (item == Info && info != null)
            {
                (info as WindowAwareService)?.withWindow(java.lang.Long.valueOf(window));
                info.open(fs, selected, new InvalidatingReloadService(fs));
            }
            else if (item == NewVault && vault != null)
            {
                string folder = System.IO.Directory.Exists(files[0]) ? files[0] : System.IO.Path.GetDirectoryName(files[0]);
                (vault as WindowAwareService)?.withWindow(java.lang.Long.valueOf(window));
                vault.create(fs, Remote(fs, folder), new VaultReload(fs, LocalFactory.get(folder)));
            }
            else if (item == UploadShare && uploadShare != null)
            {
                (uploadShare as WindowAwareService)?.withWindow(java.lang.Long.valueOf(window));
                uploadShare.create(fs, Remote(fs, files[0]));
            }
        }

        /// <summary>The remote path of a local file in the filesystem's folder.</summary>
        private static Path Remote(Filesystem fs, string file)
        {
            return fs.getComposer().compose(fs.getOperations().getWorkdir(), System.IO.Path.GetRelativePath(fs.getMountpoint().getAbsolute(), file),
                java.util.EnumSet.of(System.IO.Directory.Exists(file) ? AbstractPath.Type.directory : AbstractPath.Type.file));
        }

        /// <summary>Makes Explorer show the new vault in the folder it was created in.</summary>
        private class VaultReload : VaultService.Callback
        {
            private readonly Filesystem fs;
            private readonly Local folder;

            public VaultReload(Filesystem fs, Local folder)
            {
                this.fs = fs;
                this.folder = folder;
            }

            public void created(Path vault) => new InvalidatingReloadService(fs).reload(vault, folder);
        }
    }

    /// <summary>Overlay icons for mounted folders; setting them up for a mount is reported as work.</summary>
    public class FileIconService : NativityService
    {
        private BackgroundStatusListener listener;

        public FileIconService(NativityControl control) : base(control)
        {
        }

        public FileIconService withListener(BackgroundStatusListener listener)
        {
            this.listener = listener;
            return this;
        }

        public override void register(Filesystem fs)
        {
            listener?.started(fs.getHost());
            try
            {
                base.register(fs);
            }
            finally
            {
                listener?.stopped(fs.getHost());
            }
        }
    }

    /// <summary>Tells an Explorer service of every mount and unmount.</summary>
    public class NativityFilesystemMountListener : FilesystemMountRegistry.Listener
    {
        private readonly NativityService service;

        public NativityFilesystemMountListener(NativityService service)
        {
            this.service = service;
        }

        public void mounted(Filesystem fs) => service?.register(fs);

        public void unmounted(Filesystem fs) => service?.unregister(fs);
    }
}
