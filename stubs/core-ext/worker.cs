// Stand-in for the core library's background workers (ch.cyberduck.core.worker) and session pool
// contract (ch.cyberduck.core.pool). A worker does its job when a background action runs it.
using ch.cyberduck.core.exception;
using ch.cyberduck.core.vault;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.service;

namespace ch.cyberduck.core.pool
{
    public interface SessionPool
    {
        /// <summary>Closes every session; the pool is not used afterwards.</summary>
        void shutdown();
    }
}

namespace ch.cyberduck.core.worker
{
    public abstract class Worker
    {
        /// <summary>Does the work on the background thread and returns its result.</summary>
        public abstract object run();
    }

    /// <summary>
    /// Creates a vault in a mounted filesystem: the folder below the mount point that stands for
    /// the vault's remote path, with its key and configuration files; then tells the callback.
    /// </summary>
    public class FilesystemCreateVaultWorker : Worker
    {
        private readonly FilesystemOperations operations;
        private readonly string region;
        private readonly VaultCredentials credentials;
        private readonly Vault vault;
        private readonly VaultService.Callback callback;

        public FilesystemCreateVaultWorker(FilesystemOperations operations, string region, VaultCredentials credentials, Vault vault, VaultService.Callback callback)
        {
            this.operations = operations;
            this.region = region;
            this.credentials = credentials;
            this.vault = vault;
            this.callback = callback;
        }

        public override object run()
        {
            string workdir = operations.getWorkdir().getAbsolute().TrimEnd('/');
            string path = vault.getHome().getAbsolute();
            if (operations is not Filesystem fs || !path.StartsWith(workdir + "/"))
            {
                throw new NotfoundException($"{path} is not in a mounted folder");
            }
            Local folder = fs.getMountpoint();
            foreach (string segment in path.Substring(workdir.Length).Split('/', System.StringSplitOptions.RemoveEmptyEntries))
            {
                folder = LocalFactory.get(folder, segment);
            }
            vault.create(folder, region, credentials);
            callback.created(vault.getHome());
            return vault.getHome();
        }

        public override string ToString() => $"Creating vault {vault.getHome().getName()}";
    }
}
