/*
 * Tracks which folders open Explorer windows show and keeps remote change monitoring on for
 * folders inside mounted filesystems. A dedicated STA thread runs a WPF dispatcher that owns the
 * ShellWindows COM subscription and the ShellHandler instances, which are kept per window handle
 * and listen to their window's DWebBrowserEvents2. A handler that navigates into a mount obtains a
 * reference-counted monitor, shared per filesystem and local path. A DocumentComplete with no
 * NavigateComplete2 before it counts as a refresh and reloads the folder. Registry mount events
 * attach monitors to open windows; unmount events cancel the filesystem's session token, which
 * destroys its monitors.
 */
using cloudfiles;
using ch.cyberduck.core;
using ch.iterate.mountainduck.service;
using ch.iterate.mountainduck.fs;
using ch.cyberduck.core.transfer;
using ch.cyberduck.core.preferences;
using org.apache.logging.log4j;
using Windows.Win32;
using Windows.Win32.System.Com;
using Windows.Win32.UI.Shell;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ch.iterate.mountainduck.windows.Services
{
    public partial class ExplorerNavigateHandler : IDisposable, DShellWindowsEvents, FilesystemMountRegistry.Listener
    {
        private static org.apache.logging.log4j.Logger Log = LogManager.getLogger(typeof(ExplorerNavigateHandler));

        private readonly FilesystemMountRegistry registry;
        private readonly CancellationTokenSource cancelToken = new();
        private readonly DispatcherScheduler scheduler;
        private readonly Dispatcher shellDispatcher;
        private readonly SynchronizationContext shellSync;
        private readonly Thread shellThread;
        private readonly object syncLock = new();
        /// <summary>
        /// Sync holds the read side while it runs. Dispose takes the write side, so Cleanup never
        /// overlaps a Sync, and any Sync arriving in the meantime gives up at once.
        /// </summary>
        private readonly ReaderWriterLockSlim shutdownSync = new();

        private readonly Dictionary<Windows.Win32.Foundation.HWND, ShellHandler> explorerWindows = new();

        /// <summary>
        /// Holds one monitor per filesystem and local path, guarded by syncLock. revMonitors is the
        /// exact inverse, so a released monitor can find its key. sessionCache holds one
        /// cancellation source per filesystem, shared by all of that filesystem's monitors.
        /// </summary>
        private readonly Dictionary<(Filesystem fs, string path), RefCountMonitor> monitors = new();
        private readonly Dictionary<RefCountMonitor, (Filesystem fs, string path)> revMonitors = new();
        private readonly Dictionary<Filesystem, CancellationTokenSource> sessionCache = new();

        private uint advisor;
        private IConnectionPoint connection;
        private volatile int setupTries = 5;
        private IShellWindows shell;

        private bool disposedValue;

        public ExplorerNavigateHandler()
        {
            this.registry = FilesystemMountRegistry.get();
            this.registry.addListener(this);
            this.shellThread = new Thread(this.ThreadRun)
            {
                Name = "Shell COM Hook",
                IsBackground = true,
                Priority = ThreadPriority.Lowest
            };
            this.shellThread.SetApartmentState(ApartmentState.STA);
            // The constructor blocks on this task until the new thread has published its own
            // Dispatcher, so shellSync and scheduler are bound to that thread.
            TaskCompletionSource<Dispatcher> tcs = new();
            this.shellThread.Start(tcs);
            this.shellDispatcher = tcs.Task.Result;
            this.shellSync = new DispatcherSynchronizationContext(this.shellDispatcher);
            this.scheduler = new DispatcherScheduler(this.shellDispatcher);
            // Setup runs synchronously on the shell thread, so the COM objects it creates live in
            // that STA apartment. The constructor returns only after the first setup attempt.
            this.shellDispatcher.Invoke(this.Setup);
        }

        ~ExplorerNavigateHandler()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            if (!this.disposedValue)
            {
                // The flag is set first, so a second call does nothing, including a call from the
                // finalizer.
                this.disposedValue = true;

                this.registry.removeListener(this);
                // Unsubscribes from the ShellWindows events on the shell thread before anything is
                // torn down, so Explorer stops posting new Sync calls.
                this.shellSync.Send(Unadvise, null);
                this.cancelToken.Cancel();
                // Waits for a running Sync to finish. Sync does not wait for the read lock, so any
                // later Sync returns at once.
                this.shutdownSync.EnterWriteLock();
                this.shellSync.Send(Cleanup, null);
                this.shutdownSync.ExitWriteLock();
                this.shellDispatcher.InvokeShutdown();
                this.shutdownSync.Dispose();
                this.cancelToken.Dispose();
                this.monitors.Clear();
                this.revMonitors.Clear();
            }
        }

        void IDisposable.Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose();
        }

        void FilesystemMountRegistry.Listener.mounted(Filesystem f)
        {
            shellSync.Send(state =>
            {
                Filesystem fs = (Filesystem)state;
                Local mountpoint = fs.getMountpoint();
                lock (syncLock)
                {
                    foreach (ShellHandler handler in explorerWindows.Values)
                    {
                        if (TryPath(handler.Document, out string localPath))
                        {
                            Local path = LocalFactory.get(localPath);
                            if (path.Equals(mountpoint) || path.isChild(mountpoint))
                            {
                                handler.Monitor(Monitor(fs, localPath, path));
                            }
                        }
                    }
                }
            }, f);
        }

        void FilesystemMountRegistry.Listener.unmounted(Filesystem f)
        {
            CancellationTokenSource? cancel = null;
            try
            {
                lock (syncLock)
                {
                    // If there is no session source, no monitor exists for this filesystem, or its
                    // session was already cancelled.
                    if (!sessionCache.Remove(f, out cancel))
                    {
                        return;
                    }

                    // Matching entries are collected first because a Dictionary cannot be changed
                    // while it is being enumerated.
                    List<((Filesystem fs, string path) tuple, RefCountMonitor monitor)> stale = [];
                    foreach (KeyValuePair<(Filesystem fs, string path), RefCountMonitor> kvp in monitors)
                    {
                        if (kvp.Key.fs == f)
                        {
                            stale.Add((kvp.Key, kvp.Value));
                        }
                    }

                    foreach ((var tuple, var monitor) in stale)
                    {
                        monitors.Remove(tuple);
                        revMonitors.Remove(monitor);
                    }
                }
            }
            finally
            {
                // Cancellation happens after syncLock is released, so the monitor Dispose
                // callbacks it triggers never run while the lock is held.
                if (cancel != null)
                {
                    cancel.Cancel();
                    cancel.Dispose();
                }
            }
        }

        /// <summary>
        /// Opening or closing an Explorer window only posts a resync to the shell thread, so the
        /// COM callback returns without waiting.
        /// </summary>
        void DShellWindowsEvents.WindowRegistered(int lCookie)
        {
            this.shellSync.Post(this.Sync, null);
        }

        void DShellWindowsEvents.WindowRevoked(int lCookie)
        {
            this.shellSync.Post(this.Sync, null);
        }

        private static bool TryPath(string document, out string localPath)
        {
            if (Uri.TryCreate(document, UriKind.Absolute, out Uri uri) && uri.Scheme == "file" && string.IsNullOrWhiteSpace(uri.Authority))
            {
                localPath = uri.LocalPath;
                return true;
            }

            localPath = null;
            return false;
        }

        /// <summary>
        /// Runs on the shell thread while Dispose holds the write lock. Disposing each handler
        /// unsubscribes its browser events and returns its monitor. Cancelling every session source
        /// then destroys all monitors that are still alive.
        /// </summary>
        private void Cleanup(object state)
        {
            foreach (ShellHandler handler in this.explorerWindows.Values)
            {
                handler.Dispose();
            }

            this.explorerWindows.Clear();
            // unmounted removes from sessionCache on the registry thread.
            lock (syncLock)
            {
                foreach (CancellationTokenSource cancel in this.sessionCache.Values)
                {
                    cancel.Cancel();
                }
                this.sessionCache.Clear();
            }
        }

        /// <summary>
        /// Returns null when the document is not a local file path or lies in no mounted
        /// filesystem. The window is then left without a monitor.
        /// </summary>
        private RefCountMonitor Monitor(string path)
        {
            if (!TryPath(path, out string localPath))
            {
                return null;
            }

            Local local = LocalFactory.get(localPath);
            Filesystem fs = registry.lookup(local);
            if (fs == null)
            {
                return null;
            }

            return Monitor(fs, localPath, local);
        }

        private RefCountMonitor Monitor(Filesystem fs, string localPath, Local local)
        {
            RefCountMonitor monitor;
            lock (syncLock)
            {
                // A new monitor targets a remote directory: localPath is taken relative to the
                // mountpoint and composed under the filesystem's working directory. The
                // filesystem's session source is created on first use and shared by all its
                // monitors.
                if (!monitors.TryGetValue((fs, localPath), out monitor))
                {
                    string relativePath = CloudFilesPathResolver.GetRemoteRelativePath(fs.getMountpoint().getAbsolute(), localPath);
                    ch.cyberduck.core.Path target = fs.getComposer().compose(fs.getOperations().getWorkdir(),
                        relativePath,
                        java.util.EnumSet.of(ch.cyberduck.core.AbstractPath.Type.directory)
                    );

                    var key = (fs, localPath);

                    if (!sessionCache.TryGetValue(fs, out var cancelSession))
                    {
                        sessionCache[fs] = cancelSession = new();
                    }

                    monitors[key] = monitor = new RefCountMonitor(fs, target, local, cancelSession.Token);
                    revMonitors[monitor] = key;
                }
            }

            // The reference is counted outside the lock. The first reference turns on remote
            // monitoring for the path.
            monitor.AddRef();

            return monitor;
        }

        /// <summary>
        /// Gives back the reference a window held through its weak slot. The slot may be empty, or
        /// its target may already be collected after unmount dropped the maps' strong references.
        /// When the count reaches 0, the monitor leaves both maps and is disposed. The slot is then
        /// cleared, so a second return finds nothing. Example: two windows on one folder share a
        /// monitor at count 2. The first window leaving drops it to 1; the second drops it to 0,
        /// which stops monitoring.
        /// </summary>
        private void ReturnMonitor(WeakReference<RefCountMonitor> monitor)
        {
            if (!monitor.TryGetTarget(out RefCountMonitor target))
            {
                return;
            }
            if (target == null)
            {
                return;
            }
            // -1 means the monitor was destroyed by its session's cancellation. unmounted has then
            // already removed it from the maps, as it may have before that cancellation has run.
            if (target.Release() == 0)
            {
                lock (syncLock)
                {
                    if (this.revMonitors.Remove(target, out var key))
                    {
                        this.monitors.Remove(key);
                    }
                }
                // Releases its registration on the session token, which would keep it alive.
                ((IDisposable)target).Dispose();
            }
            monitor.SetTarget(null);
        }

        /// <summary>
        /// Keeps remote monitoring of one directory on while windows refer to it, and reloads the
        /// directory on an Explorer refresh. refCount -1 marks a destroyed monitor; AddRef and
        /// Release then return -1 without touching the filesystem. A monitor is destroyed through
        /// the session token, ReturnMonitor or the finalizer.
        /// </summary>
        private class RefCountMonitor : IDisposable
        {
            private readonly CancellationTokenRegistration cancelRegistration;
            private readonly CancellationToken cancelToken;
            private readonly Filesystem fs;
            private readonly Local local;
            private readonly InvalidatingReloadService reload;
            private readonly object sync = new();

            private int refCount;
            private CancellationTokenSource reloadCancelToken = new();
            private bool reloading;

            private Path Path { get; }

            public RefCountMonitor(Filesystem fs, Path path, Local local, CancellationToken cancelToken)
            {
                this.fs = fs;
                this.reload = new InvalidatingReloadService(fs);
                this.Path = path;
                this.local = local;
                this.cancelToken = cancelToken;

                // With true, the callback runs through the synchronization context that is current
                // at registration, if there is one.
                this.cancelRegistration = cancelToken.Register(Dispose, true);
            }

            ~RefCountMonitor()
            {
                this.Dispose();
            }

            public int AddRef()
            {
                if (this.refCount == -1)
                {
                    // Already destroyed
                    return -1;
                }

                int result = Interlocked.Increment(ref this.refCount);
                if (result == 1)
                {
                    // Server connection setup
                    this.fs.monitor(this.Path, true);
                }
                return result;
            }

            private void Dispose()
            {
                if (this.refCount != -1)
                {
                    // Make sure it is destroyed
                    this.refCount = -1;
                    // Cancel all background events
                    this.reloadCancelToken.Cancel();
                    this.cancelRegistration.Dispose();
                }
            }

            public int Release()
            {
                if (this.refCount == -1)
                {
                    // Already destroyed
                    return -1;
                }

                int result = Interlocked.Decrement(ref refCount);
                if (result == 0)
                {
                    // Release
                    fs.monitor(Path, false);
                }
                return result;
            }

            /// <summary>
            /// Coalesces refreshes: a call returns at once if another thread holds sync or a reload
            /// is still in flight. The flag stays set until ReloadContinuation clears it. Each
            /// reload gets a source linked to the session token, so an unmount cancels it too. The
            /// previous source is swapped out and cancelled. If the token is already cancelled when
            /// Task.Run schedules the work, ReloadImpl never runs, but the continuation still
            /// resets the flag.
            /// </summary>
            public void Reload()
            {
                if (!System.Threading.Monitor.TryEnter(sync))
                {
                    return;
                }
                try
                {
                    if (reloading)
                    {
                        return;
                    }
                    reloading = true;
                }
                finally
                {
                    System.Threading.Monitor.Exit(sync);
                }
                if (Log.isDebugEnabled())
                {
                    Log.debug($"Reload by Explorer Refresh for {Path.getAbsolute()}");
                }
                CancellationTokenSource newToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
                // Cancel previous outstanding reloads
                CancellationTokenSource previous = Interlocked.Exchange(ref this.reloadCancelToken, newToken);
                previous.Cancel();
                previous.Dispose();
                // Queue work item in ThreadPool
                Task.Run(this.ReloadImpl, newToken.Token).ContinueWith(this.ReloadContinuation);
            }

            void IDisposable.Dispose()
            {
                GC.SuppressFinalize(this);
                this.Dispose();
            }

            /// <summary>
            /// Runs after success, failure or cancellation, and only failures are logged.
            /// </summary>
            private void ReloadContinuation(Task reloadTask)
            {
                lock (sync)
                {
                    reloading = false;
                }
                if (reloadTask.IsFaulted && !reloadTask.IsCanceled)
                {
                    Log.error($"Failure reloading {Path.getAbsolute()}", reloadTask.Exception);
                }
            }

            private void ReloadImpl()
            {
                reload.reload(Path, local);
            }
        }

        private partial class ShellHandler : IDisposable, DWebBrowserEvents2
        {
            public string Document { get; private set; }
            /// <summary>
            /// Holds the window's monitor weakly, because the strong references live in the outer
            /// handler's maps.
            /// </summary>
            private readonly WeakReference<RefCountMonitor> monitor = new(null);
            private readonly object sync = new();

            private readonly uint advisor;
            private readonly IConnectionPoint cp;
            private readonly ExplorerNavigateHandler handler;
            private bool disposedValue;
            /// <summary>
            /// NavigateComplete2 clears this flag and each DocumentComplete sets it, so finding it
            /// set means no navigation came in between. Example: after a navigation,
            /// DocumentComplete sees false and swaps the monitor. A second DocumentComplete with no
            /// NavigateComplete2 before it sees true and reloads. The flag starts false, so the
            /// first DocumentComplete counts as a navigation.
            /// </summary>
            private bool navigateTrap;

            public ShellHandler(IConnectionPoint cp, ExplorerNavigateHandler handler, CancellationToken cancelToken)
            {
                this.cp = cp;
                this.handler = handler;
                // Registers this object as the window's browser event sink. Cancelling the token
                // disposes the handler.
                cp.Advise(this, out this.advisor);
                cancelToken.Register(Dispose, true);
            }

            ~ShellHandler()
            {
                this.Dispose();
            }

            public void Dispose()
            {
                if (!disposedValue)
                {
                    disposedValue = true;
                    try
                    {
                        // Unadvise errors are swallowed, so the monitor is still returned.
                        cp.Unadvise(this.advisor);
                    }
                    catch
                    {
                    }
                    handler.ReturnMonitor(monitor);
                }
            }

            /// <summary>
            /// Sets the document and swaps the monitor under one lock, so the two stay paired.
            /// </summary>
            public void Monitor(string path, RefCountMonitor monitor)
            {
                lock (sync)
                {
                    this.Document = path;
                    Monitor(monitor);
                }
            }

            public void Monitor(RefCountMonitor monitor)
            {
                handler.SwapMonitor(this.monitor, monitor);
            }

            void IDisposable.Dispose()
            {
                GC.SuppressFinalize(this);
                this.Dispose();
            }

            void DWebBrowserEvents2.DocumentComplete(object pDisp, in string URL)
            {
                string path = GetLocationPath(pDisp);
                // On a navigation, the document and the monitor are replaced. On a refresh, only a
                // live monitor for the same document is reloaded.
                if (!this.Refresh())
                {
                    this.Document = path;
                    this.HandleNavigation(path);
                }
                else
                {
                    if (string.Equals(this.Document, path))
                    {
                        if (monitor.TryGetTarget(out RefCountMonitor target))
                        {
                            target.Reload();
                        }
                    }
                }
            }

            void DWebBrowserEvents2.NavigateComplete2(object pDisp, in string URL)
            {
                this.Trap();
            }

            private void HandleNavigation(string path)
            {
                // Normal navigation event.
                handler.SwapMonitor(this.monitor, path);
            }

            private bool Refresh()
            {
                bool r;
                lock (sync)
                {
                    r = this.navigateTrap;
                    this.navigateTrap = true;
                }
                return r;
            }

            private void Trap()
            {
                lock (sync)
                {
                    this.navigateTrap = false;
                }
            }
        }

        /// <summary>
        /// Acquires the new monitor before releasing the old one. When the window stays on the same
        /// folder, the count goes from 1 to 2 and back to 1 instead of to 0, so monitoring is not
        /// switched off and on again.
        /// </summary>
        private void SwapMonitor(WeakReference<RefCountMonitor> monitor, string path)
        {
            SwapMonitor(monitor, Monitor(path));
        }

        private void SwapMonitor(WeakReference<RefCountMonitor> monitor, RefCountMonitor instance)
        {
            this.ReturnMonitor(monitor);
            monitor.SetTarget(instance);
        }

        /// <summary>
        /// setupTries starts at 5, so five subscription attempts run, and after each failure the
        /// scheduler retries 5 seconds later. A sixth call logs, disposes the whole handler from a
        /// pool thread and stops. A successful attempt ends with an initial Sync.
        /// </summary>
        private void Setup()
        {
            if (Interlocked.Decrement(ref this.setupTries) < 0)
            {
                Log.warn("Failed to setup ShellWindows/Explorer hook. Bailing out.");
                Task.Run(this.Dispose);
                return;
            }
            try
            {
                this.shell = (IShellWindows)new ShellWindows();
                ((IConnectionPointContainer)this.shell).FindConnectionPoint(PInvoke.DIID_DShellWindowsEvents, out this.connection);
                this.connection.Advise(this, out this.advisor); // Now_Listen
                // Beginning
                this.Sync(null);
            }
            catch (Exception e)
            {
                this.connection = null;
                this.shell = null;
                Log.warn(e);
                // Retry 
                scheduler.Schedule(TimeSpan.FromSeconds(5), Setup);
            }
        }

        /// <summary>
        /// Returns immediately rather than waiting when Dispose holds the write lock or is waiting
        /// for it. Failures are logged, so the dispatcher keeps running.
        /// </summary>
        private void Sync(object state)
        {
            if (!shutdownSync.TryEnterReadLock(0))
            {
                return;
            }

            try
            {
                SyncExplorerWindows();
            }
            catch (Exception e)
            {
                Log.error("Failure syncing.", e);
            }
            finally
            {
                shutdownSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Publishes this thread's Dispatcher through the task source, which unblocks the
        /// constructor. The loop then runs until Dispose calls InvokeShutdown.
        /// </summary>
        private void ThreadRun(object result)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            ((TaskCompletionSource<Dispatcher>)result).SetResult(dispatcher);
            result = null;
            dispatcher.UnhandledException += (s, e) =>
            {
                Log.error("Catched unhandled exception", e.Exception);
                // Log the error then mark as handled so the loop keeps running
                e.Handled = true;
            };
            // Main event loop
            Dispatcher.Run();
        }

        /// <summary>
        /// Errors are swallowed, including when connection is still null because Setup never
        /// succeeded. The COM references are dropped either way.
        /// </summary>
        private void Unadvise(object state)
        {
            try
            {
                this.connection.Unadvise(this.advisor);
            }
            catch
            {
            }
            finally
            {
                this.connection = null;
                this.shell = null;
            }
        }
    }
}
