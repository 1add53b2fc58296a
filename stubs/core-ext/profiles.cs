// Stand-in for the core library's connection profiles (ch.cyberduck.core.profiles): a profile file
// (key=value lines, the stand-in's plain format) describes a protocol built on a bundled one;
// also the profile finder and updater the program registers.
using System.Collections.Generic;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.profiles
{
    public interface ProfilesUpdater
    {
    }

    public class PeriodicProfilesUpdater : ProfilesUpdater
    {
    }

    public class LocalProfilesFinder
    {
    }

    /// <summary>
    /// A protocol described by a profile: "Protocol" names the bundled protocol it builds on (also
    /// when the profile replaces it), "Vendor" tells it apart; "Name", "Description", "Default
    /// Hostname", "Default Port" and "Default Path" override the base. It is enabled only when that
    /// base protocol exists.
    /// </summary>
    public class Profile : AbstractProtocol, Serializable
    {
        private readonly Dictionary<string, string> values;

        public Profile(Dictionary<string, string> values)
        {
            this.values = values;
        }

        private string Value(string key) => values.TryGetValue(key, out string value) && value.Length > 0 ? value : null;

        private Protocol Parent() => ProtocolFactory.get().forBundled(Value("Protocol"));

        public override string getIdentifier() => Value("Protocol");
        public override string getProvider() => Value("Vendor") ?? getIdentifier();
        public override string getDescription() => Value("Description") ?? Parent()?.getDescription() ?? getIdentifier();
        public override string getName() => Value("Name") ?? Parent()?.getName() ?? getIdentifier();
        public override Scheme getScheme() => Parent()?.getScheme() ?? System.Array.Find(Scheme.values(), s => s.name() == getIdentifier()) ?? Scheme.file;
        public override bool isEnabled() => Parent() != null;
        public override bool isBundled() => false;
        public override string getDefaultHostname() => Value("Default Hostname") ?? Parent()?.getDefaultHostname() ?? string.Empty;
        public override int getDefaultPort() => int.TryParse(Value("Default Port"), out int port) ? port : getScheme().getPort();
        public override string getDefaultPath() => Value("Default Path") ?? Parent()?.getDefaultPath();
    }

    public class ProfileReader
    {
        /// <summary>The profile in the file, or null when it cannot be read or names no protocol.</summary>
        public Profile read(Local file)
        {
            Dictionary<string, string> values;
            try
            {
                values = PropertiesFile.Read(file.getAbsolute());
            }
            catch (System.Exception e) when (e is System.IO.IOException || e is System.UnauthorizedAccessException)
            {
                return null;
            }
            return values.TryGetValue("Protocol", out string protocol) && protocol.Length > 0 ? new Profile(values) : null;
        }
    }

    public static class ProfileReaderFactory
    {
        public static ProfileReader get()
        {
            return new ProfileReader();
        }
    }
}
