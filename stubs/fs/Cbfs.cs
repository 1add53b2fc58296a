// Stand-in for the CBFS driver filesystem (Ch.Iterate.Mountainduck.Fs.Cbfs) with its driver set-up
// contract, and the commercial driver library (callback.CBFSConnect). The device is a plain
// stand-in: the volume is the local mount folder of the base filesystem, and removing that folder
// from outside while mounted is the device's eject. Before it mounts, the filesystem has the driver
// set up by the ICbfsSupport the program registers (Splat's Locator); the driver reports itself
// installed at the version of this assembly, the version the program bundles.
using System;
using System.IO;
using ch.cyberduck.core;
using ch.iterate.mountainduck.fs;
using MountainDuck.Core.Services.Interfaces;
using Splat;

namespace Ch.Iterate.Mountainduck.Fs.Cbfs
{
    /// <summary>
    /// Makes sure the file system driver is installed in the version the program needs and
    /// initialized before a drive is mounted.
    /// </summary>
    public interface ICbfsSupport
    {
        void Setup(callback.CBFSConnect.Cbfs cbfs);
    }

    public interface ICbfsAccessCheckFactory
    {
    }

    public class CbfsAccessCheckFactory : ICbfsAccessCheckFactory
    {
    }

    public class CBFSFilesystem : AbstractFilesystem
    {
        /// <summary>Raised with the mount point when the device is ejected.</summary>
        public static event EventHandler<Local> Ejected;

        private FileSystemWatcher watcher;

        public CBFSFilesystem(Controller controller, Host host, FilesystemSessionPool pool, ConnectMode mode,
            IMountIconService iconService, IDriveService driveService, ConnectCallback callback,
            ICbfsAccessCheckFactory accessCheckFactory)
            : base(controller, host, pool, callback)
        {
        }

        /// <summary>Sets the driver up, creates the mount folder and watches it being removed from outside.</summary>
        public override void mount()
        {
            using (var cbfs = new callback.CBFSConnect.Cbfs())
            {
                Locator.Current.GetService<ICbfsSupport>()?.Setup(cbfs);
            }
            base.mount();
            string folder = getMountpoint().getAbsolute();
            watcher = new FileSystemWatcher(System.IO.Path.GetDirectoryName(folder), System.IO.Path.GetFileName(folder))
            {
                NotifyFilter = NotifyFilters.DirectoryName
            };
            watcher.Deleted += (_, _) =>
            {
                if (!ReferenceEquals(getMountStatus(), Filesystem.State.closed))
                {
                    Ejected?.Invoke(this, getMountpoint());
                }
            };
            watcher.EnableRaisingEvents = true;
        }

        public override void unmount()
        {
            watcher?.Dispose();
            base.unmount();
        }
    }
}

namespace callback.CBFSConnect
{
    public class Cbfs : IDisposable
    {
        public string RuntimeLicense { get; set; }

        /// <summary>
        /// Packed version (16 bits a part) of the installed module; 0: not installed. The stand-in
        /// driver is installed at the version of its own assembly.
        /// </summary>
        public long GetModuleVersion(string productGuid, int module)
        {
            Version version = typeof(Cbfs).Assembly.GetName().Version;
            return (long)version.Major << 48 | (long)version.Minor << 32 | (long)version.Build << 16 | (long)version.Revision;
        }

        /// <summary>Nothing to prepare: there is no driver behind the stand-in.</summary>
        public void Initialize(string productGuid)
        {
        }

        public void Dispose()
        {
        }
    }
}
