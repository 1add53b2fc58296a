// Stand-in for the CBFS driver filesystem (Ch.Iterate.Mountainduck.Fs.Cbfs) and the commercial
// driver library (callback.CBFSConnect). The device is a plain stand-in: the volume is the local
// mount folder of the base filesystem; the driver reports itself as not installed.
using System;
using ch.cyberduck.core;
using ch.iterate.mountainduck.fs;
using MountainDuck.Core.Services.Interfaces;

namespace Ch.Iterate.Mountainduck.Fs.Cbfs
{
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

        public CBFSFilesystem(Controller controller, Host host, FilesystemSessionPool pool, ConnectMode mode,
            IMountIconService iconService, IDriveService driveService, ConnectCallback callback,
            ICbfsAccessCheckFactory accessCheckFactory)
            : base(controller, host, pool, callback)
        {
        }

        /// <summary>Simulates the device being ejected from outside the program.</summary>
        public void Eject()
        {
            Ejected?.Invoke(this, getMountpoint());
        }
    }
}

namespace callback.CBFSConnect
{
    public class Cbfs : IDisposable
    {
        public string RuntimeLicense { get; set; }

        /// <summary>Packed version (16 bits a part) of the installed module; 0: not installed.</summary>
        public long GetModuleVersion(string productGuid, int module)
        {
            return 0;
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
