// Stand-in for the Windows Cloud Files filesystem (cloudfiles): the sync root is a plain folder in
// the user's home named after the bookmark; the path resolver maps a local path below the sync
// root to the remote path relative to the mounted folder.
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.core.Fs;
using ch.iterate.mountainduck.fs;
using MountainDuck.Core.Services.Interfaces;

namespace cloudfiles
{
    public class CloudFilesFilesystem : AbstractFilesystem
    {
        private readonly BackgroundStatusListener status;
        private readonly CloudFilesDirectoryFinder finder;

        public CloudFilesFilesystem(Controller controller, Host host, FilesystemSessionPool pool,
            BackgroundStatusListener status, IMountIconService iconService, ConnectCallback callback,
            CloudFilesDirectoryFinder finder)
            : base(controller, host, pool, callback)
        {
            this.status = status;
            this.finder = finder;
        }

        protected override Local findMountpoint() => finder.find(host);

        /// <summary>Creating the sync root is reported as work for the bookmark.</summary>
        public override void mount()
        {
            status?.started(host);
            try
            {
                base.mount();
            }
            finally
            {
                status?.stopped(host);
            }
        }
    }

    public class CloudFilesDirectoryFinder
    {
        public static CloudFilesDirectoryFinder Instance { get; } = new CloudFilesDirectoryFinder();

        /// <summary>The folder in the user's home named after the bookmark.</summary>
        public Local find(Host host)
        {
            string name = string.Join("_", BookmarkNameProvider.toString(host).Split(System.IO.Path.GetInvalidFileNameChars()));
            return LocalFactory.get(PreferencesFactory.get().getProperty("local.user.home"), name);
        }
    }

    public static class CloudFilesPathResolver
    {
        /// <summary>
        /// The path of localPath below the mount point with '/' separators and no leading one,
        /// e.g. "C:\Users\me\Duck" and "C:\Users\me\Duck\a\b" give "a/b"; the mount point itself
        /// gives "". Compared case-insensitively, as Windows paths are.
        /// </summary>
        public static string GetRemoteRelativePath(string mountpointAbsolute, string localPath)
        {
            string root = mountpointAbsolute.Replace('\\', '/').TrimEnd('/');
            string path = localPath.Replace('\\', '/').TrimEnd('/');
            if (path.Equals(root, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            if (!path.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"{localPath} is not below {mountpointAbsolute}");
            }
            return path.Substring(root.Length + 1);
        }
    }
}
