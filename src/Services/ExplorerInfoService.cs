/*
 * Opens an info window for the selected items of a filesystem, owned by the last window handle
 * passed in through withWindow. Work is moved onto the WPF dispatcher thread, and the controller's
 * services come from the Splat locator. The controller becomes the window's data context after the
 * window is shown.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.service;
using ch.iterate.mountainduck.windows.Controller;
using ch.iterate.mountainduck.windows.Extensions;
using ch.iterate.mountainduck.windows.Views;
using System.Threading;
using org.apache.logging.log4j;
using Ch.Cyberduck.Core.Refresh.Services;
using System.Windows;
using Splat;

namespace ch.iterate.mountainduck.windows.Services
{
    public class ExplorerInfoService : InfoService, WindowAwareService
    {
        private static readonly Logger log = LogManager.getLogger(typeof(ExplorerInfoService).FullName);

        private readonly ch.cyberduck.core.Controller controller;

        private IntPtr? windowParent;

        public ExplorerInfoService(ch.cyberduck.core.Controller controller)
        {
            this.controller = controller;
        }

        public void open(Filesystem filesystem, java.util.List selected, InfoService.Reload callback)
        {
            // A call from another thread blocks until the dispatcher thread has run open again
            // with the same arguments.
            if (Thread.CurrentThread != Application.Current.Dispatcher.Thread)
            {
                Application.Current.Dispatcher.Invoke(() => open(filesystem, selected, callback));
                return;
            }

            InfoWindow infoWindow = new();
            IReadonlyDependencyResolver dep = Locator.Current;

            InfoController handler = new(this.controller, infoWindow, filesystem, selected, callback,
                    dep.GetService<PathContainerService>(),
                    dep.GetService<TaskDialogService>(),
                    dep.GetService<WpfIconProvider>(),
                    dep.GetService<Preferences>());

            // windowParent stays null until withWindow has received a handle of a supported type.
            infoWindow.ShowWithOwner(windowParent);

            infoWindow.DataContext = handler;
        }

        void WindowAwareService.withWindow(object window)
        {
            // Integer, Long and IntPtr handles are accepted. Any other object leaves the owner
            // that was set before, or null if none was.
            if (window is java.lang.Integer wint)
            {
                this.windowParent = new IntPtr(wint.intValue());
            }
            else if (window is java.lang.Long wlong)
            {
                this.windowParent = new IntPtr(wlong.longValue());
            }
            else if (window is IntPtr wptr)
            {
                this.windowParent = wptr;
            }
            else
            {
                // Leave default.
            }
        }
    }
}
