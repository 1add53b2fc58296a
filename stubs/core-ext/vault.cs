// Stand-in for the core library's encrypted vaults (ch.cyberduck.core.vault): a vault is a folder
// holding a master key file (a key derived from the passphrase and pepper, with its salt) and a
// configuration file naming that key file and the region.
using System;
using System.Security.Cryptography;
using System.Text;
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.vault
{
    /// <summary>The passphrase of a vault, kept as the password.</summary>
    public class VaultCredentials : Credentials
    {
        public VaultCredentials(string passphrase) : base(null, passphrase)
        {
        }
    }

    public class Vault
    {
        private readonly Path home;
        private readonly string masterkey;
        private readonly string config;
        private readonly byte[] pepper;

        public Vault(Path home, string masterkey, string config, byte[] pepper)
        {
            this.home = home;
            this.masterkey = masterkey;
            this.config = config;
            this.pepper = pepper;
        }

        public Path getHome() => home;

        /// <summary>Creates the vault folder and writes its key and configuration; fails when it exists.</summary>
        public void create(Local folder, string region, VaultCredentials credentials)
        {
            string directory = folder.getAbsolute();
            if (System.IO.Directory.Exists(directory) || System.IO.File.Exists(directory))
            {
                throw new AccessDeniedException($"{directory} already exists");
            }
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            byte[] secret = Encoding.UTF8.GetBytes(credentials.getPassword() ?? string.Empty);
            byte[] peppered = new byte[salt.Length + pepper.Length];
            salt.CopyTo(peppered, 0);
            pepper.CopyTo(peppered, salt.Length);
            byte[] key = Rfc2898DeriveBytes.Pbkdf2(secret, peppered, 100000, HashAlgorithmName.SHA256, 32);
            try
            {
                System.IO.Directory.CreateDirectory(directory);
                System.IO.File.WriteAllText(System.IO.Path.Combine(directory, masterkey),
                    $"{{\"salt\":\"{Convert.ToBase64String(salt)}\",\"key\":\"{Convert.ToBase64String(key)}\"}}");
                System.IO.File.WriteAllText(System.IO.Path.Combine(directory, config),
                    $"{{\"masterkey\":\"{masterkey}\",\"region\":\"{region}\"}}");
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                throw new LocalAccessDeniedException(e.Message, e);
            }
        }
    }

    public static class VaultFactory
    {
        public static Vault get(Path directory, string masterkey, string config, byte[] pepper)
        {
            return new Vault(directory, masterkey, config, pepper);
        }
    }
}
