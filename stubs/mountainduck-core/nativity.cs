// Stand-in for the core library's Explorer integration (ch.iterate.mountainduck.nativity): the
// context menu and file icon services keep the mounted folders they serve (told by the
// mount-registry listener) and the Windows control they talk through.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.iterate.mountainduck.core.Fs;
using ch.iterate.mountainduck.fs;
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
    }

    public class ContextMenuService : NativityService
    {
        public ContextMenuService(NativityControl control) : base(control)
        {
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
