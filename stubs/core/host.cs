// Stand-in for the core library's connection model (ch.cyberduck.core): bookmarks (Host) with
// their credentials, protocols and schemes, the protocol registry, the URL parser, the name
// shown for a bookmark and the credentials configurator (login name from the settings).
using System;
using System.Collections.Generic;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    /// <summary>Something a bookmark or profile file can hold.</summary>
    public interface Serializable
    {
    }

    public sealed class Scheme : java.lang.Enum
    {
        public static readonly Scheme ftp = new Scheme("ftp", 0, 21, false);
        public static readonly Scheme ftps = new Scheme("ftps", 1, 21, true);
        public static readonly Scheme sftp = new Scheme("sftp", 2, 22, true);
        public static readonly Scheme http = new Scheme("http", 3, 80, false);
        public static readonly Scheme https = new Scheme("https", 4, 443, true);
        public static readonly Scheme dav = new Scheme("dav", 5, 80, false);
        public static readonly Scheme davs = new Scheme("davs", 6, 443, true);
        public static readonly Scheme s3 = new Scheme("s3", 7, 443, true);
        public static readonly Scheme smb = new Scheme("smb", 8, 445, true);
        public static readonly Scheme file = new Scheme("file", 9, 0, true);

        private readonly int port;
        private readonly bool secure;

        private Scheme(string name, int ordinal, int port, bool secure) : base(name, ordinal)
        {
            this.port = port;
            this.secure = secure;
        }

        public int getPort() => port;
        public bool isSecure() => secure;
        public static Scheme[] values() => values<Scheme>();
    }

    public interface Protocol
    {
        string getIdentifier();
        string getName();
        string getDescription();
        string getProvider();
        Scheme getScheme();
        Type getType();
        bool isEnabled();
        bool isBundled();
        bool isSecure();
        bool isHostnameConfigurable();
        bool isPortConfigurable();
        bool isUsernameConfigurable();
        bool isPasswordConfigurable();
        bool isPathConfigurable();
        bool isEncodingConfigurable();
        string getDefaultHostname();
        int getDefaultPort();
        string getDefaultPath();
        /// <summary>Name of the icon resource of the protocol.</summary>
        string disk();

        public sealed class Type : java.lang.Enum
        {
            public enum __Enum { ftp, sftp, s3, dav, smb, file }

            public static readonly Type ftp = new Type(__Enum.ftp);
            public static readonly Type sftp = new Type(__Enum.sftp);
            public static readonly Type s3 = new Type(__Enum.s3);
            public static readonly Type dav = new Type(__Enum.dav);
            public static readonly Type smb = new Type(__Enum.smb);
            public static readonly Type file = new Type(__Enum.file);

            private Type(__Enum value) : base(value.ToString(), (int)value) { }

            public static Type[] values() => values<Type>();
        }
    }

    /// <summary>Protocol whose settings follow from its scheme; subclasses name it.</summary>
    public abstract class AbstractProtocol : Protocol
    {
        public abstract string getIdentifier();
        public abstract string getDescription();
        public abstract Scheme getScheme();

        public virtual string getName() => getScheme().name().ToUpperInvariant();
        public virtual string getProvider() => getIdentifier();
        public virtual Protocol.Type getType()
        {
            string name = getScheme().name();
            switch (name)
            {
                case "ftps": return Protocol.Type.ftp;
                case "davs":
                case "http":
                case "https": return Protocol.Type.dav;
            }
            foreach (var type in Protocol.Type.values())
            {
                if (type.name() == name)
                {
                    return type;
                }
            }
            return Protocol.Type.file;
        }
        public virtual bool isEnabled() => true;
        public virtual bool isBundled() => true;
        public virtual bool isSecure() => getScheme().isSecure();
        public virtual bool isHostnameConfigurable() => true;
        public virtual bool isPortConfigurable() => true;
        public virtual bool isUsernameConfigurable() => true;
        public virtual bool isPasswordConfigurable() => true;
        public virtual bool isPathConfigurable() => true;
        public virtual bool isEncodingConfigurable() => false;
        public virtual string getDefaultHostname() => string.Empty;
        public virtual int getDefaultPort() => getScheme().getPort();
        public virtual string getDefaultPath() => null;
        public virtual string disk() => getIdentifier();

        public override bool Equals(object obj) => obj is Protocol other && other.getIdentifier() == getIdentifier() && other.getProvider() == getProvider();
        public override int GetHashCode() => (getIdentifier() ?? string.Empty).GetHashCode();
        public override string ToString() => getIdentifier();
    }

    /// <summary>The protocols the stand-in registers on its own, one for each plain scheme.</summary>
    internal sealed class SchemeProtocol : AbstractProtocol
    {
        private readonly string identifier;
        private readonly string description;
        private readonly Scheme scheme;

        public SchemeProtocol(string identifier, string description, Scheme scheme)
        {
            this.identifier = identifier;
            this.description = description;
            this.scheme = scheme;
        }

        public override string getIdentifier() => identifier;
        public override string getDescription() => description;
        public override Scheme getScheme() => scheme;
        public override bool isEncodingConfigurable() => getType() == Protocol.Type.ftp || getType() == Protocol.Type.sftp;
        public override string getDefaultHostname() => scheme == Scheme.s3 ? "s3.amazonaws.com" : string.Empty;
    }

    /// <summary>Registry of the protocols, found by identifier, provider or scheme.</summary>
    public class ProtocolFactory
    {
        private static readonly ProtocolFactory instance = new ProtocolFactory();
        private readonly List<Protocol> registered = new List<Protocol>();
        private readonly Protocol[] bundled;

        public ProtocolFactory()
        {
            register(bundled = new Protocol[]
            {
                new SchemeProtocol("ftp", "FTP (File Transfer Protocol)", Scheme.ftp),
                new SchemeProtocol("ftps", "FTP-SSL (Explicit AUTH TLS)", Scheme.ftps),
                new SchemeProtocol("sftp", "SFTP (SSH File Transfer Protocol)", Scheme.sftp),
                new SchemeProtocol("dav", "WebDAV (HTTP)", Scheme.dav),
                new SchemeProtocol("davs", "WebDAV (HTTPS)", Scheme.davs),
                new SchemeProtocol("s3", "S3 (Amazon Simple Storage Service)", Scheme.s3),
                new SchemeProtocol("smb", "SMB (Server Message Block)", Scheme.smb),
                new SchemeProtocol("sds", "Data Room (HTTPS)", Scheme.davs)
            });
        }

        public static ProtocolFactory get() => instance;

        /// <summary>The bundled protocol with that identifier, also when a profile replaced it.</summary>
        public Protocol forBundled(string identifier) => Array.Find(bundled, p => p.getIdentifier() == identifier);

        /// <summary>Adds protocols; one with the same identifier and provider is replaced.</summary>
        public void register(params Protocol[] protocols)
        {
            lock (registered)
            {
                foreach (var protocol in protocols)
                {
                    registered.RemoveAll(p => p.getIdentifier() == protocol.getIdentifier() && p.getProvider() == protocol.getProvider());
                    registered.Add(protocol);
                }
            }
        }

        /// <summary>The enabled protocols.</summary>
        public java.util.List find()
        {
            var list = new java.util.ArrayList();
            foreach (var protocol in Snapshot())
            {
                if (protocol.isEnabled())
                {
                    list.add(protocol);
                }
            }
            return list;
        }

        /// <summary>By identifier, then provider, then "identifier-provider", then scheme name.</summary>
        public Protocol forName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var all = Snapshot();
            return all.Find(p => p.isEnabled() && p.getIdentifier() == name && p.getProvider() == name)
                ?? all.Find(p => p.isEnabled() && p.getIdentifier() == name)
                ?? all.Find(p => p.isEnabled() && p.getProvider() == name)
                ?? all.Find(p => p.isEnabled() && $"{p.getIdentifier()}-{p.getProvider()}" == name)
                ?? all.Find(p => p.isEnabled() && p.getScheme().name() == name);
        }

        public Protocol forName(string identifier, string provider)
        {
            var all = Snapshot();
            return all.Find(p => p.getIdentifier() == identifier && p.getProvider() == provider) ?? forName(identifier);
        }

        private List<Protocol> Snapshot()
        {
            lock (registered)
            {
                return new List<Protocol>(registered);
            }
        }
    }

    public class Credentials
    {
        private string username;
        private string password;
        private bool saved = true;

        public Credentials() { }

        public Credentials(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

        public string getUsername() => username;
        public void setUsername(string value) => username = value;
        public string getPassword() => password;
        public void setPassword(string value) => password = value;
        public void setSaved(bool value) => saved = value;
    }

    /// <summary>A bookmark: where to connect, how, and the settings kept with it.</summary>
    public class Host : Serializable
    {
        private Protocol protocol;
        private string hostname;
        private int port;
        private Credentials credentials;
        private string uuid;
        private string nickname;
        private string defaultpath;
        private java.util.Set labels = new java.util.HashSet();
        private java.util.TimeZone timezone;
        private string encoding;
        private string comment;
        private java.util.Date timestamp;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public Host(Protocol protocol) : this(protocol, protocol?.getDefaultHostname(), protocol?.getDefaultPort() ?? -1) { }

        public Host(Protocol protocol, string hostname, int port)
            : this(protocol, hostname, port, protocol?.getDefaultPath(), new Credentials(PreferencesFactory.get().getProperty("connection.login.name"), null)) { }

        public Host(Protocol protocol, string hostname, int port, string defaultPath, Credentials credentials)
        {
            this.protocol = protocol;
            this.hostname = hostname;
            this.port = port;
            this.defaultpath = defaultPath;
            this.credentials = credentials ?? new Credentials();
            uuid = Guid.NewGuid().ToString();
        }

        public Protocol getProtocol() => protocol;
        public void setProtocol(Protocol value) => protocol = value;
        public string getHostname() => hostname;
        public void setHostname(string value) => hostname = value;
        public int getPort() => port;
        public void setPort(int value) => port = value;
        public Credentials getCredentials() => credentials;
        public void setCredentials(Credentials value) => credentials = value;
        public string getUuid() => uuid;
        public void setUuid(string value) => uuid = value;
        public string getNickname() => nickname;
        public void setNickname(string value) => nickname = value;
        public string getDefaultPath() => defaultpath;
        public void setDefaultPath(string value) => defaultpath = value;
        public java.util.Set getLabels() => labels;
        public void setLabels(java.util.Set value) => labels = value ?? new java.util.HashSet();
        public java.util.TimeZone getTimezone() => timezone;
        public void setTimezone(java.util.TimeZone value) => timezone = value;
        public string getEncoding() => encoding;
        public void setEncoding(string value) => encoding = value;
        public string getComment() => comment;
        public void setComment(string value) => comment = value;
        public java.util.Date getTimestamp() => timestamp;
        public void setTimestamp(java.util.Date value) => timestamp = value;

        /// <summary>A custom property of this bookmark, or null.</summary>
        public string getProperty(string key)
        {
            lock (properties)
            {
                return key != null && properties.TryGetValue(key, out string value) ? value : null;
            }
        }

        /// <summary>Sets a custom property; null removes it.</summary>
        public void setProperty(string key, string value)
        {
            lock (properties)
            {
                if (value == null)
                {
                    properties.Remove(key);
                }
                else
                {
                    properties[key] = value;
                }
            }
        }

        public java.util.Map getProperties()
        {
            var map = new java.util.HashMap();
            lock (properties)
            {
                foreach (var entry in properties)
                {
                    map.put(entry.Key, entry.Value);
                }
            }
            return map;
        }

        public int compareTo(object o) => string.Compare(BookmarkNameProvider.toString(this), BookmarkNameProvider.toString((Host)o), StringComparison.CurrentCultureIgnoreCase);

        /// <summary>Bookmarks are the same when their uuid is.</summary>
        public override bool Equals(object obj) => obj is Host other && string.Equals(other.uuid, uuid);
        public override int GetHashCode() => uuid?.GetHashCode() ?? 0;

        public override string ToString() => $"Host{{protocol={protocol}, hostname={hostname}, port={port}, uuid={uuid}}}";
    }

    /// <summary>The name a bookmark is shown with: its nickname, else user@hostname or the protocol.</summary>
    public static class BookmarkNameProvider
    {
        public static string toString(Host bookmark) => toString(bookmark, false);

        public static string toString(Host bookmark, bool username)
        {
            if (!string.IsNullOrEmpty(bookmark.getNickname()))
            {
                return bookmark.getNickname();
            }
            string name = string.IsNullOrEmpty(bookmark.getHostname()) ? bookmark.getProtocol()?.getName() ?? string.Empty : bookmark.getHostname();
            string user = bookmark.getCredentials()?.getUsername();
            return username && !string.IsNullOrEmpty(user) ? $"{user}@{name}" : name;
        }
    }

    /// <summary>
    /// Reads "scheme://user:password@hostname:port/path" (scheme and everything after the host
    /// optional) into a new bookmark.
    /// </summary>
    public class HostParser
    {
        private readonly ProtocolFactory factory;
        private readonly Protocol defaultProtocol;

        public HostParser() : this(ProtocolFactory.get()) { }

        public HostParser(ProtocolFactory factory) : this(factory, factory.forName(PreferencesFactory.get().getProperty("connection.protocol.default"))) { }

        public HostParser(ProtocolFactory factory, Protocol defaultProtocol)
        {
            this.factory = factory;
            this.defaultProtocol = defaultProtocol;
        }

        public static Host parse(string url) => new HostParser().get(url);

        public Host get(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new HostParserException($"Empty input");
            }
            string input = url.Trim();
            Protocol protocol = defaultProtocol;
            int schemeEnd = input.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd > 0)
            {
                string scheme = input.Substring(0, schemeEnd);
                // Web addresses name the WebDAV protocols.
                protocol = factory.forName(scheme)
                    ?? factory.forName(scheme.Equals("https", StringComparison.OrdinalIgnoreCase) ? "davs" : scheme.Equals("http", StringComparison.OrdinalIgnoreCase) ? "dav" : null)
                    ?? throw new HostParserException($"Unknown scheme {scheme} in {url}");
                input = input.Substring(schemeEnd + 3);
            }
            if (protocol == null)
            {
                throw new HostParserException($"No protocol for {url}");
            }
            string path = null;
            int slash = input.IndexOf('/');
            if (slash >= 0)
            {
                path = Uri.UnescapeDataString(input.Substring(slash));
                input = input.Substring(0, slash);
            }
            string username = null, password = null;
            int at = input.LastIndexOf('@');
            if (at >= 0)
            {
                string userinfo = input.Substring(0, at);
                input = input.Substring(at + 1);
                int colon = userinfo.IndexOf(':');
                username = Uri.UnescapeDataString(colon >= 0 ? userinfo.Substring(0, colon) : userinfo);
                password = colon >= 0 ? Uri.UnescapeDataString(userinfo.Substring(colon + 1)) : null;
            }
            string hostname = input;
            int port = protocol.getDefaultPort();
            int portSeparator = input.StartsWith("[") ? input.IndexOf("]:", StringComparison.Ordinal) + 1 : input.LastIndexOf(':');
            if (portSeparator > 0)
            {
                hostname = input.Substring(0, portSeparator);
                if (!int.TryParse(input.Substring(portSeparator + 1), out port) || port < 0 || port > 65535)
                {
                    throw new HostParserException($"Invalid port in {url}");
                }
            }
            if (string.IsNullOrEmpty(hostname))
            {
                hostname = protocol.getDefaultHostname();
            }
            var credentials = new Credentials(username ?? PreferencesFactory.get().getProperty("connection.login.name"), password);
            return new Host(protocol, hostname, port, path ?? protocol.getDefaultPath(), credentials);
        }
    }

    public interface CredentialsConfigurator
    {
        Credentials configure(Host host);
    }

    /// <summary>Completes a bookmark's credentials: the login name from the settings when none is given.</summary>
    public class DefaultCredentialsConfigurator : CredentialsConfigurator
    {
        public Credentials configure(Host host)
        {
            Credentials credentials = host.getCredentials() ?? new Credentials();
            if (string.IsNullOrEmpty(credentials.getUsername()) && host.getProtocol().isUsernameConfigurable())
            {
                credentials.setUsername(PreferencesFactory.get().getProperty("connection.login.name"));
            }
            return credentials;
        }
    }

    public static class CredentialsConfiguratorFactory
    {
        public static CredentialsConfigurator get(Protocol protocol) => new DefaultCredentialsConfigurator();
    }
}
