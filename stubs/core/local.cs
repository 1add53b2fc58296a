// Stand-in for the core library's desktop integration (ch.cyberduck.core.local): opening web
// addresses and files with the shell, the application finder, temporary files.
using System;
using System.Diagnostics;

namespace ch.cyberduck.core.local
{
    public interface BrowserLauncher
    {
        /// <summary>Opens the address (or file or folder) with its default handler; false when that fails.</summary>
        bool open(string url);
    }

    public class ShellBrowserLauncher : BrowserLauncher
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(ShellBrowserLauncher));

        public bool open(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            try
            {
                using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }))
                {
                }
                return true;
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException || e is PlatformNotSupportedException)
            {
                Log.warn($"Failure opening {url}", e);
                return false;
            }
        }
    }

    public static class BrowserLauncherFactory
    {
        private static readonly BrowserLauncher launcher = new ShellBrowserLauncher();

        public static BrowserLauncher get() => launcher;
    }

    /// <summary>Finds the applications for files; the program only registers it.</summary>
    public interface ApplicationFinder
    {
    }

    public class ShellApplicationFinder : ApplicationFinder
    {
    }

    public static class ApplicationFinderFactory
    {
        private static readonly ApplicationFinder finder = new ShellApplicationFinder();

        public static ApplicationFinder get() => finder;
    }

    public interface TemporaryFileService
    {
        /// <summary>Deletes everything created.</summary>
        void shutdown();
    }

    /// <summary>Temporary files below one folder (of the system's temporary folder), deleted on shutdown.</summary>
    public class DefaultTemporaryFileService : TemporaryFileService
    {
        private readonly Local root;

        public DefaultTemporaryFileService() : this(LocalFactory.get(System.IO.Path.GetTempPath(), ch.cyberduck.core.preferences.Preferences.ApplicationName)) { }

        protected DefaultTemporaryFileService(Local root)
        {
            this.root = root;
        }

        public void shutdown()
        {
            try
            {
                root.delete();
            }
            catch (exception.AccessDeniedException)
            {
                // Files still in use stay behind.
            }
        }
    }

    public static class TemporaryFileServiceFactory
    {
        private static readonly TemporaryFileService service = new DefaultTemporaryFileService();

        public static TemporaryFileService get() => service;
    }
}
