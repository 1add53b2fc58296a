// Stand-in for the core library's OpenSSH key configurator (ch.cyberduck.core.sftp.openssh): the
// program only registers it; it keeps the OpenSSH folder it is given and looks up no keys.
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
