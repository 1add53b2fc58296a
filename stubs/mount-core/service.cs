// Stand-in for the core library's service contracts (ch.iterate.mountainduck.service) that the
// program implements or calls: revealing a location in Explorer (always, by preference, never, or
// for a clicked notification), the mount and reveal callback, disk usage, thread dumps, vaults,
// the info window and upload shares (each built from the class a setting names) and reloading a
// folder after a change.
using System;
using System.Diagnostics;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.notification;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.fs;

namespace ch.iterate.mountainduck.service
{
    public interface RevealService
    {
        bool reveal(Local file, bool select);
    }

    public interface MountService
    {
        /// <summary>Asked to reveal the mounted location; returns whether it was revealed.</summary>
        public delegate bool RevealCallback(Local file, bool select);
    }

    /// <summary>Opens a folder in Explorer, or its parent with the item selected.</summary>
    public class ExplorerRevealService : RevealService
    {
        public virtual bool reveal(Local file, bool select)
        {
            string path = file.getAbsolute();
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                return false;
            }
            try
            {
                using Process process = Process.Start(new ProcessStartInfo("explorer.exe", select ? $"/select,\"{path}\"" : $"\"{path}\"")
                {
                    UseShellExecute = false
                });
                return process != null;
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException)
            {
                return false;
            }
        }
    }

    /// <summary>Reveals only when the "mount.reveal" setting is on.</summary>
    public class PreferenceRevealService : ExplorerRevealService
    {
        public override bool reveal(Local file, bool select)
        {
            return PreferencesFactory.get().getBoolean("mount.reveal") && base.reveal(file, select);
        }
    }

    /// <summary>Never reveals.</summary>
    public class DisabledRevealService : RevealService
    {
        public bool reveal(Local file, bool select) => false;
    }

    /// <summary>
    /// A notification's identifier is the path it is about; clicking it reveals that path through
    /// the filesystem mounted there. One below no mounted filesystem opens nothing.
    /// </summary>
    public class NotificationRevealService : NotificationService.Listener
    {
        public void callback(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return;
            }
            Local file = LocalFactory.get(identifier);
            FilesystemMountRegistry.get().lookup(file)?.getRevealService().reveal(file, false);
        }
    }

    public interface DiskUsageService
    {
    }

    public interface ThreadDumpService
    {
    }

    /// <summary>Told the handle of the window a dialog should belong to.</summary>
    public interface WindowAwareService
    {
        void withWindow(object window);
    }

    public interface VaultService
    {
        /// <summary>Told the vault folder once it is created.</summary>
        public interface Callback
        {
            void created(ch.cyberduck.core.Path vault);
        }

        void create(Filesystem fs, ch.cyberduck.core.Path selected, Callback callback);
    }

    public interface InfoService
    {
        /// <summary>Asked to show a change made in the info window in the mounted folder.</summary>
        public interface Reload
        {
        }

        void open(Filesystem filesystem, java.util.List selected, Reload callback);
    }

    /// <summary>
    /// Builds, for a controller, the class named by the "factory.infoservice.class" setting (the
    /// program's info window); null when the setting names no class that loads.
    /// </summary>
    public static class InfoServiceFactory
    {
        public static InfoService get(Controller controller) => (InfoService)Create("factory.infoservice.class", controller);

        /// <summary>The class named by the setting, built for the controller; null when none loads.</summary>
        internal static object Create(string setting, Controller controller)
        {
            string name = PreferencesFactory.get().getProperty(setting);
            Type type = string.IsNullOrEmpty(name) ? null : Type.GetType(name);
            return type != null ? Activator.CreateInstance(type, controller) : null;
        }
    }

    /// <summary>
    /// Builds, for a controller, the class named by the "factory.vaultservice.class" setting (the
    /// program's new vault dialog); null when the setting names no class that loads.
    /// </summary>
    public static class VaultServiceFactory
    {
        public static VaultService get(Controller controller) => (VaultService)InfoServiceFactory.Create("factory.vaultservice.class", controller);
    }

    /// <summary>Opens the dialog that creates an upload share for a folder on a data-room mount.</summary>
    public interface UploadShareService
    {
        void create(Filesystem fs, ch.cyberduck.core.Path folder);
    }

    /// <summary>
    /// Builds, for a controller, the class named by the "factory.uploadshareservice.class" setting
    /// (the program's upload-share dialog); null when the setting names no class that loads.
    /// </summary>
    public static class UploadShareServiceFactory
    {
        public static UploadShareService get(Controller controller) => (UploadShareService)InfoServiceFactory.Create("factory.uploadshareservice.class", controller);
    }

    /// <summary>
    /// Makes Explorer read a mounted folder again: the folder's timestamp is renewed, which
    /// invalidates what the shell has cached for it.
    /// </summary>
    public class InvalidatingReloadService : InfoService.Reload
    {
        private readonly Filesystem fs;

        public InvalidatingReloadService(Filesystem fs)
        {
            this.fs = fs;
        }

        public void reload(ch.cyberduck.core.Path file, Local local)
        {
            if (ReferenceEquals(fs.getMountStatus(), Filesystem.State.closed))
            {
                return;
            }
            string folder = local.getAbsolute();
            if (Directory.Exists(folder))
            {
                Directory.SetLastWriteTimeUtc(folder, DateTime.UtcNow);
            }
        }
    }
}
