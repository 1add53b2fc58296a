// Stand-in for the core library's OpenSSH key lookup (ch.cyberduck.core.sftp.openssh): the
// private keys found in an OpenSSH folder.
namespace ch.cyberduck.core.sftp.openssh
{
    public class OpenSSHPrivateKeyConfigurator
    {
        private readonly Local directory;

        public OpenSSHPrivateKeyConfigurator(Local directory)
        {
            this.directory = directory;
        }
    }
}
