// Stand-in for smaller services of the core library (ch.cyberduck.core): web links, the
// help address, SSH terminal for a bookmark, character sets, the cache folder for
// temporary files, the types the program only registers (password store, container service,
// password strength, failure diagnostics), and the folder the program runs from
// (ch.cyberduck.core.preferences).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    /// <summary>A web address (the description it is made with is not kept).</summary>
    public sealed class DescriptiveUrl
    {
        public static readonly DescriptiveUrl EMPTY = new DescriptiveUrl(null, null);

        private readonly string url;

        public DescriptiveUrl(string url, string help)
        {
            this.url = url;
        }

        public string getUrl() => url;
        public bool equals(object o) => Equals(o);
        public override bool Equals(object obj) => obj is DescriptiveUrl other && other.url == url;
        public override int GetHashCode() => url?.GetHashCode() ?? 0;
    }

    public interface ProviderHelpService
    {
        /// <summary>Address of the help pages.</summary>
        string help();
    }

    /// <summary>Help at the "website.help" address.</summary>
    public class DefaultProviderHelpService : ProviderHelpService
    {
        public string help() => PreferencesFactory.get().getProperty("website.help");
    }

    public static class ProviderHelpServiceFactory
    {
        public static ProviderHelpService get() => new DefaultProviderHelpService();
    }

    public interface TerminalService
    {
        void open(Host bookmark, Path workdir);
    }

    /// <summary>Opens a console window with an SSH session to the bookmark, changed to the folder.</summary>
    public class SshTerminalService : TerminalService
    {
        public void open(Host bookmark, Path workdir)
        {
            string user = bookmark.getCredentials()?.getUsername();
            string target = string.IsNullOrEmpty(user) ? bookmark.getHostname() : $"{user}@{bookmark.getHostname()}";
            string command = $"cd '{workdir.getAbsolute().Replace("'", "'\\''")}' && exec $SHELL -l";
            var start = new ProcessStartInfo
            {
                FileName = OperatingSystem.IsWindows() ? "cmd.exe" : "ssh",
                Arguments = OperatingSystem.IsWindows()
                    ? $"/k ssh -t -p {bookmark.getPort()} {target} \"{command}\""
                    : $"-t -p {bookmark.getPort()} {target} \"{command}\"",
                UseShellExecute = true,
            };
            try
            {
                using (Process.Start(start))
                {
                }
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException || e is PlatformNotSupportedException)
            {
                throw new BackgroundException($"Cannot open a terminal for {BookmarkNameProvider.toString(bookmark)}", e);
            }
        }
    }

    public static class TerminalServiceFactory
    {
        public static TerminalService get() => new SshTerminalService();
    }

    /// <summary>The character sets a bookmark's encoding can be set to.</summary>
    public class DefaultCharsetProvider
    {
        public string[] availableCharsets()
        {
            var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var info in System.Text.Encoding.GetEncodings())
            {
                names.Add(info.Name.ToUpperInvariant());
            }
            var result = new string[names.Count];
            names.CopyTo(result);
            return result;
        }
    }

    /// <summary>Temporary files in the "Cache" folder of the user's local application data folder.</summary>
    public class CacheDirectoryTemporaryFileService : ch.cyberduck.core.local.DefaultTemporaryFileService
    {
        public CacheDirectoryTemporaryFileService()
            : base(LocalFactory.get(LocalFactory.get(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Preferences.ApplicationName), "Cache"))
        {
        }
    }

    /// <summary>Where passwords of bookmarks are kept; the program only registers it.</summary>
    public interface HostPasswordStore
    {
    }

    public class DisabledPasswordStore : HostPasswordStore
    {
    }

    public static class PasswordStoreFactory
    {
        public static HostPasswordStore get() => new DisabledPasswordStore();
    }

    /// <summary>Finds the bucket or share a path lies in; the program only registers it.</summary>
    public interface PathContainerService
    {
    }

    public class DefaultPathContainerService : PathContainerService
    {
    }

    /// <summary>Rates passphrases; the program only registers it.</summary>
    public class PasswordStrengthValidator
    {
    }

    /// <summary>Sorts failures into kinds; the program only registers it.</summary>
    public interface FailureDiagnostics
    {
    }

    public class DefaultFailureDiagnostics : FailureDiagnostics
    {
    }
}

namespace ch.cyberduck.core.preferences
{
    public interface ApplicationResourcesFinder
    {
        Local find();
    }

    /// <summary>The folder the program was started from.</summary>
    public class BundleApplicationResourcesFinder : ApplicationResourcesFinder
    {
        public Local find() => LocalFactory.get(AppContext.BaseDirectory);
    }

    public static class ApplicationResourcesFinderFactory
    {
        public static ApplicationResourcesFinder get() => new BundleApplicationResourcesFinder();
    }
}
