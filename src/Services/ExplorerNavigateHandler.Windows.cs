using System.Collections.Generic;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32.UI.Shell;

namespace ch.iterate.mountainduck.windows.Services
{
    public partial class ExplorerNavigateHandler
    {
        /// <summary>
        /// The location of a shell window's browser as a URL, for example "file:///C:/Users". Null
        /// when the object is not a browser.
        /// </summary>
        private static string GetLocationPath(object browser)
        {
            return (browser as IWebBrowser2)?.LocationURL;
        }

        /// <summary>
        /// Runs on the shell thread. Every Explorer window not yet known gets a ShellHandler for its
        /// navigation events and a monitor for the folder it shows. Handlers of windows that are gone
        /// are disposed, which gives their monitors back.
        /// </summary>
        private void SyncExplorerWindows()
        {
            IShellWindows windows = this.shell;
            if (windows == null)
            {
                return;
            }

            HashSet<HWND> open = new();
            int count = windows.Count;
            for (int i = 0; i < count; i++)
            {
                if (windows.Item(i) is not IWebBrowser2 browser)
                {
                    continue;
                }

                HWND hwnd = (HWND)browser.HWND;
                open.Add(hwnd);
                lock (syncLock)
                {
                    if (explorerWindows.ContainsKey(hwnd))
                    {
                        continue;
                    }
                }

                ((IConnectionPointContainer)browser).FindConnectionPoint(PInvoke.DIID_DWebBrowserEvents2, out IConnectionPoint cp);
                ShellHandler handler = new(cp, this, cancelToken.Token);
                lock (syncLock)
                {
                    explorerWindows[hwnd] = handler;
                }
                string path = GetLocationPath(browser);
                handler.Monitor(path, Monitor(path));
            }

            List<ShellHandler> closed = new();
            lock (syncLock)
            {
                foreach (HWND hwnd in new List<HWND>(explorerWindows.Keys))
                {
                    if (!open.Contains(hwnd))
                    {
                        closed.Add(explorerWindows[hwnd]);
                        explorerWindows.Remove(hwnd);
                    }
                }
            }
            foreach (ShellHandler handler in closed)
            {
                handler.Dispose();
            }
        }
    }
}
