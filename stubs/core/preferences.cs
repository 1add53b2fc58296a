// Stand-in for the core library's settings (ch.cyberduck.core.preferences): a property map with a
// default for every key the program reads, loaded at start from and saved to a key=value file in
// the support directory; host settings that fall back to it; the support directory finder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace ch.cyberduck.core.preferences
{
    public interface PreferencesReader
    {
        string getProperty(string key);
        bool getBoolean(string key);
    }

    /// <summary>Typed reads over getProperty, shared by the application and the host settings.</summary>
    public abstract class AbstractPreferencesReader : PreferencesReader
    {
        public abstract string getProperty(string key);

        public bool getBoolean(string key)
        {
            string value = getProperty(key);
            return value != null && (value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || value.Trim() == "1" || value.Trim().Equals("yes", StringComparison.OrdinalIgnoreCase));
        }

        public int getInteger(string key) => (int)Number(key);

        private double Number(string key)
        {
            string value = getProperty(key);
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : -1;
        }
    }

    public class Preferences : AbstractPreferencesReader
    {
        private readonly object sync = new object();
        protected readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        protected readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public Preferences()
        {
            setDefaults();
            load();
        }

        /// <summary>Name of the running program (its entry assembly).</summary>
        internal static string ApplicationName =>
            (Assembly.GetEntryAssembly() ?? typeof(Preferences).Assembly).GetName().Name;

        /// <summary>The settings file in the support directory.</summary>
        protected virtual string File =>
            System.IO.Path.Combine(SupportDirectoryFinderFactory.get().find().getAbsolute(), "preferences.properties");

        public override string getProperty(string key)
        {
            lock (sync)
            {
                if (key != null && values.TryGetValue(key, out string value))
                {
                    return value;
                }
                return getDefault(key);
            }
        }

        private string getDefault(string key)
        {
            lock (sync)
            {
                return key != null && defaults.TryGetValue(key, out string value) ? value : null;
            }
        }

        /// <summary>Stores a value; null removes it so the default applies again.</summary>
        public virtual void setProperty(string key, string value)
        {
            lock (sync)
            {
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
            }
            if (key == "logging")
            {
                org.apache.logging.log4j.LogManager.setLevel(getProperty(key));
            }
        }

        /// <summary>Reads the key=value lines of the settings file, if any.</summary>
        public virtual void load()
        {
            string file = File;
            if (!System.IO.File.Exists(file))
            {
                return;
            }
            Dictionary<string, string> read;
            try
            {
                read = PropertiesFile.Read(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                org.apache.logging.log4j.LogManager.getLogger(typeof(Preferences)).warn($"Failure reading {file}", e);
                return;
            }
            lock (sync)
            {
                foreach (var entry in read)
                {
                    values[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>Writes the values that were set (not the defaults) to the settings file.</summary>
        public virtual void save()
        {
            Dictionary<string, string> copy;
            lock (sync)
            {
                copy = new Dictionary<string, string>(values);
            }
            PropertiesFile.Write(File, copy);
        }

        protected virtual void setDefaults()
        {
            string name = ApplicationName;
            System.Version version = (Assembly.GetEntryAssembly() ?? typeof(Preferences).Assembly).GetName().Version ?? new System.Version(0, 0);
            var d = defaults;
            d["application.name"] = name;
            d["application.revision"] = Math.Max(0, version.Revision).ToString(CultureInfo.InvariantCulture);
            d["logging"] = Environment.GetEnvironmentVariable("LOGGING") ?? "info";
            d["local.user.home"] = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            d["app.icon.idle.index"] = "idle";
            d["app.icon.pause.index"] = "pause";
            d["app.icon.animation.reverse"] = "false";

            d["bookmarks.folder.name"] = "Bookmarks";
            d["history.folder.name"] = "History";
            d["sessions.folder.name"] = "Sessions";
            d["profiles.folder.name"] = "Profiles";
            d["bookmark.sort"] = "nickname";
            d["bookmark.menu.icon.size"] = "16";
            d["bookmark.importer.enable"] = "false";
            d["bookmark.importer.folder"] = string.Empty;
            d["bookmark.migrate.enable"] = "true";
            d["bookmark.migrate.unsupported.enable"] = "true";
            d["bookmark.urlevent.defaultpath.reset"] = "false";
            d["bookmarks.folder.monitor.connect.auto"] = "false";
            d["bookmarks.folder.monitor.disconnect.auto"] = "false";
            d["history.size"] = "20";

            d["browser.disconnect.confirm"] = "false";
            d["browser.open.untitled"] = "true";
            d["browser.serialize"] = "true";

            d["connection.protocol.default"] = "sftp";
            d["connection.login.name"] = Environment.UserName;
            d["connection.login.keychain"] = "true";
            d["connection.proxy.enable"] = "true";
            d["connection.retry"] = "1";
            d["connection.retry.delay"] = "10";
            d["connection.retry.enable"] = "true";
            d["connection.timeout.seconds"] = "30";

            d["cryptomator.vault.autodetect"] = "true";
            d["cryptomator.vault.keychain"] = "true";
            d["cryptomator.vault.config.filename"] = "vault.cryptomator";
            d["cryptomator.vault.masterkey.filename"] = "masterkey.cryptomator";
            d["cryptomator.vault.pepper"] = string.Empty;

            d["factory.notification.class"] = "ch.iterate.mountainduck.windows.Services.DesktopNotificationService, " + name;
            d["factory.infoservice.class"] = "ch.iterate.mountainduck.windows.Services.ExplorerInfoService, " + name;
            d["factory.vaultservice.class"] = "ch.iterate.mountainduck.windows.Services.VaultController, " + name;
            d["factory.uploadshareservice.class"] = "ch.iterate.mountainduck.windows.Services.UploadShareController, " + name;

            d["fs.connectmode"] = "online";
            d["fs.mount.driveletter"] = string.Empty;
            d["fs.sync.conflict.action"] = "rename";
            d["fs.sync.metadata.cache.experimental.lockdump"] = "false";
            d["versioning.enable"] = "false";

            d["menu.bookmark.add.enable"] = "true";
            d["menu.bookmark.add.limit"] = "false";
            d["menu.bookmark.edit.enable"] = "true";
            d["menu.help.enable"] = "true";
            d["menu.history.enable"] = "true";
            d["menu.quota.enable"] = "false";
            d["menu.search.enable"] = "true";
            d["menu.sort.enable"] = "true";

            d["mount.reveal"] = "true";
            d["mount.reveal.url.select"] = "true";

            d["oauth.handler.scheme"] = "x-" + name.ToLowerInvariant() + "-action";

            d["queue.bandwidth.options"] = "102400,524288,1048576,5242880,10485760,52428800";
            d["queue.download.bandwidth.bytes"] = "-1";
            d["queue.upload.bandwidth.bytes"] = "-1";

            d["update.check"] = "true";
            // The stand-in update, crash-report and data-room server in stubs/server.
            d["update.feed"] = "http://localhost:8517/update";
            d["website.crash"] = "http://localhost:8517/crash";
            d["sds.share.url"] = "http://localhost:8517/share";

            // Web addresses of the vendor are not known to this stand-in.
            d["website.home"] = string.Empty;
            d["website.help"] = string.Empty;
            d["website.buy"] = string.Empty;
            d["website.quota"] = string.Empty;
            d["website.upgrade"] = string.Empty;

            d["wix.support.upgradecode"] = string.Empty;
        }

        /// <summary>Version of the core library (the assembly holding these stand-ins).</summary>
        public class Version
        {
            public override string ToString() =>
                (typeof(Preferences).Assembly.GetName().Version ?? new System.Version(0, 0)).ToString();
        }
    }

    /// <summary>Reads and writes key=value lines (backslash escapes for line breaks and backslashes).</summary>
    internal static class PropertiesFile
    {
        public static Dictionary<string, string> Read(string file) => Parse(System.IO.File.ReadAllLines(file));

        public static Dictionary<string, string> Parse(IEnumerable<string> lines)
        {
            var result = new Dictionary<string, string>();
            foreach (string raw in lines)
            {
                string line = raw.TrimStart();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int index = line.IndexOf('=');
                if (index <= 0)
                {
                    continue;
                }
                result[Unescape(line.Substring(0, index).Trim())] = Unescape(line.Substring(index + 1));
            }
            return result;
        }

        public static void Write(string file, IEnumerable<KeyValuePair<string, string>> entries)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            var lines = new List<string>();
            foreach (var entry in entries)
            {
                if (entry.Value != null)
                {
                    lines.Add(Escape(entry.Key).Replace("=", "\\e") + "=" + Escape(entry.Value));
                }
            }
            string temporary = file + ".tmp";
            System.IO.File.WriteAllLines(temporary, lines);
            System.IO.File.Move(temporary, file, true);
        }

        private static string Escape(string value) =>
            value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");

        private static string Unescape(string value)
        {
            var builder = new System.Text.StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char next = value[++i];
                    builder.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next == 'e' ? '=' : next);
                }
                else
                {
                    builder.Append(value[i]);
                }
            }
            return builder.ToString();
        }
    }

    public static class PreferencesFactory
    {
        private static Preferences preferences;
        private static readonly object sync = new object();

        /// <summary>The settings in use; a plain instance is created when none was set.</summary>
        public static Preferences get()
        {
            lock (sync)
            {
                if (preferences == null)
                {
                    set(new Preferences());
                }
                return preferences;
            }
        }

        public static void set(Preferences p)
        {
            lock (sync)
            {
                preferences = p;
            }
            org.apache.logging.log4j.LogManager.setLevel(p.getProperty("logging"));
        }
    }

    /// <summary>Settings of one bookmark: its custom properties, then the application settings.</summary>
    public class HostPreferences : AbstractPreferencesReader
    {
        private readonly Host host;

        public HostPreferences(Host host)
        {
            this.host = host;
        }

        public override string getProperty(string key) => host.getProperty(key) ?? PreferencesFactory.get().getProperty(key);
    }

    public static class HostPreferencesFactory
    {
        public static PreferencesReader get(Host host) => new HostPreferences(host);
    }

    public interface SupportDirectoryFinder
    {
        Local find();
    }

    /// <summary>The folder named after the program under the user's application data folder.</summary>
    public class ApplicationDataSupportDirectoryFinder : SupportDirectoryFinder
    {
        public Local find()
        {
            var folder = LocalFactory.get(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Preferences.ApplicationName);
            folder.mkdir();
            return folder;
        }
    }

    public static class SupportDirectoryFinderFactory
    {
        private static readonly SupportDirectoryFinder finder = new ApplicationDataSupportDirectoryFinder();

        public static SupportDirectoryFinder get() => finder;
    }
}
