using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Ch.Cyberduck.Core.Refresh.Services;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.service;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.Services;
using ch.iterate.mountainduck.windows.Views;

namespace ch.iterate.mountainduck.windows.Controller
{
    /// <summary>
    /// Data context of the info window: name, kind, remote folder and local path of the files
    /// selected in a mounted folder. A selection of several files is named by its count.
    /// </summary>
    public class InfoController
    {
        public InfoController(ch.cyberduck.core.Controller controller, InfoWindow window, Filesystem filesystem,
            java.util.List selected, InfoService.Reload callback, PathContainerService containerService,
            TaskDialogService dialogService, WpfIconProvider iconProvider, Preferences preferences)
        {
            Files = JavaList<Path>.Select(selected).ToList();
            bool single = Files.Count == 1;
            Filename = single ? Files[0].getName() : string.Format(LocalizableStrings.Localize("{0} Files"), Files.Count);
            Folder = Files.Count > 0 && Files.All(f => f.isDirectory());
            Where = Files.Count > 0 ? Files[0].getParent().getAbsolute() : null;
            if (single)
            {
                // The local path is the remote path below the working directory, placed under the
                // mount point.
                string workdir = filesystem.getOperations().getWorkdir().getAbsolute().TrimEnd('/');
                string relative = Files[0].getAbsolute().Substring(workdir.Length).TrimStart('/');
                Local = System.IO.Path.Combine(filesystem.getMountpoint().getAbsolute(), relative.Replace('/', System.IO.Path.DirectorySeparatorChar));
            }
            Icon = iconProvider.GetResource(Folder ? "folder" : "file", 32);
            window.Title = Filename;
        }

        public IReadOnlyList<Path> Files { get; }

        public string Filename { get; }

        /// <summary>
        /// True when every selected file is a folder.
        /// </summary>
        public bool Folder { get; }

        public ImageSource Icon { get; }

        /// <summary>
        /// Path of the single selected file in the mount point; null for several files.
        /// </summary>
        public string Local { get; }

        /// <summary>
        /// Remote folder of the (first) selected file.
        /// </summary>
        public string Where { get; }
    }
}
