// Stand-in for the core library's OpenSSH key configurator (ch.cyberduck.core.sftp.openssh): the
// program only registers it; it looks up no keys.
namespace ch.cyberduck.core.sftp.openssh
{
    public class OpenSSHPrivateKeyConfigurator
    {
        public OpenSSHPrivateKeyConfigurator(Local directory)
        {
        }
    }
}
