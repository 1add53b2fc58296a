/*
 * Mounts and unmounts bookmarked hosts as local filesystems and reports each outcome as a
 * Task<bool>. Every Connect or Disconnect creates its own AsyncConnectCallback, and that
 * callback's TaskCompletionSource is completed in the cleanup or done hook of the background
 * action it schedules on the controller. The host's connect mode picks either a
 * CloudFilesFilesystem or a CBFSFilesystem. Restore attaches the registry listeners and, when
 * session serialization is on, reconnects saved sessions. Drive eject and drive removal events
 * disconnect the filesystem whose mountpoint matches.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using java.util;
using java.lang;
using Ch.Cyberduck.Core.TaskDialog;
using Ch.Iterate.Mountainduck.Fs.Cbfs;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.iterate.mountainduck.nativity;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using MountainDuck.Core.Services.Interfaces;
using org.apache.logging.log4j;
using Splat;

using ch.iterate.mountainduck.core.Fs;
using ch.iterate.mountainduck.fs;
using cloudfiles;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services;
using ch.iterate.mountainduck.windows.Views;
using ch.iterate.mountainduck.service;
using MountainDuck.Core.Events;
using UnmountCallback = ch.iterate.mountainduck.fs.FilesystemUnmountBackgroundAction.Callback;
using MountRegistryListener = ch.iterate.mountainduck.fs.FilesystemMountRegistry.Listener;

namespace ch.iterate.mountainduck.windows.Controller {
    public class MountController : AppController, ConnectCallback, IMountService, MountRegistryListener {
        /// <summary>
        /// Wraps another ConnectCallback and asks the user to confirm before it forwards a
        /// disconnect. Both connect overloads pass straight through to the proxy.
        /// </summary>
        public class PromptConnectCallback : ConnectCallback {
            private ConnectCallback _proxy;

            private IDialogService _dialogService;
            /// <summary>
            /// Flag that is 0 while idle and 1 while a dialog is open. Interlocked.Exchange lets
            /// only one caller show the dialog; a concurrent disconnect that finds 1 returns
            /// without prompting or forwarding.
            /// </summary>
            private int _prompting;

            public PromptConnectCallback(ConnectCallback proxy, IDialogService dialogService) {
                _proxy = proxy;
                _dialogService = dialogService;
            }

            public void disconnect(Host h) {
                // Hosts with no filesystem in the registry get neither a prompt nor a forwarded
                // disconnect.
                if (FilesystemMountRegistry.get().get(h) != null) {
                    if (Interlocked.Exchange(ref _prompting, 1) != 0) {
                        return;
                    }

                    string text = BookmarkNameProvider.toString(h);
                    // A zero handle shows the dialog without an owner window.
                    IntPtr parent = default(IntPtr);

                    // The dialog offers the custom Disconnect button plus Cancel. The proxy is
                    // called only when the returned Button equals the value compared here.
                    if (_dialogService.Show(parent, true, text, TaskDialogIcon.Warning,
                            string.Format(LocalizableStrings.DisconnectFromP1, text),
                            LocalizableStrings.TheConnectionWillBeClosed,
                            null, false, Windows.Win32.UI.Controls.TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON, null, null,
                            new string[1] { LocalizableStrings.Disconnect }, false, false, null, null, false, null,
                            false,
                            null, false).Button == (Windows.Win32.UI.WindowsAndMessaging.MESSAGEBOX_RESULT)0) {
                        _proxy.disconnect(h);
                    }

                    // The flag is reset after the dialog closes, whether or not the disconnect was
                    // forwarded, so a later request can prompt again.
                    _prompting = 0;
                }
            }

            void ConnectCallback.connect(Host h, RevealService rs) {
                _proxy.connect(h, rs);
            }

            void ConnectCallback.connect(Host bookmark) {
                // The single-argument connect runs the interface's default implementation with the
                // proxy as the target.
                ConnectCallback.__DefaultMethods.connect(_proxy, bookmark);
            }
        }

        /// <summary>
        /// Turns callback-style background actions into one Task&lt;bool&gt; per operation. All
        /// completions go through TrySet*, so the first result, failure or cancellation wins and
        /// later ones are ignored.
        /// </summary>
        private class AsyncConnectCallback : ConnectCallback {
            private static readonly Logger Log =
                LogManager.getLogger(typeof(AsyncConnectCallback).FullName);

            private readonly TaskCompletionSource<bool> _tcs;
            private ConnectCallback _proxy;

            private ch.cyberduck.core.Controller _controller;
            private IDialogService _dialogService;
            private IMountIconService _iconProvider;
            private IDriveService _driveService;
            private AlertCallback _alertCallback;
            private ICbfsAccessCheckFactory _accessCheckFactory;

            /// <summary>
            /// Reports only failures to the task. Success is left to the unmount callback's done,
            /// which lets the delete path run an unpair before the task completes.
            /// </summary>
            private class AsyncFilesystemUnmountBackgroundAction : FilesystemUnmountBackgroundAction {
                private TaskCompletionSource<bool> _tcs;

                public AsyncFilesystemUnmountBackgroundAction(ch.cyberduck.core.Controller controller, Filesystem fs, UnmountCallback callback,
                    TaskCompletionSource<bool> tcs)
                    : base(controller, fs, callback) {
                    _tcs = tcs;
                }

                public override void cleanup(object result, BackgroundException failure) {
                    if (failure != null) {
                        _tcs.TrySetException(failure);
                    }

                    base.cleanup(result, failure);
                }
            }

            /// <summary>
            /// Used when the bookmark is kept: once the unmount finishes, the task completes with
            /// true.
            /// </summary>
            private class DisabledFilesystemUnmountBackgroundActionCallback : UnmountCallback {
                private TaskCompletionSource<bool> _tcs;

                public DisabledFilesystemUnmountBackgroundActionCallback(TaskCompletionSource<bool> tcs) {
                    _tcs = tcs;
                }

                public void done(Filesystem fs) {
                    _tcs.TrySetResult(true);
                }
            }

            /// <summary>
            /// Used when deleting: once the unmount finishes, it starts an unpair, and the unpair's
            /// cleanup completes the same task.
            /// </summary>
            private class UnpairUnmountBackgroundActionCallback : UnmountCallback {
                private AsyncConnectCallback _callback;

                public UnpairUnmountBackgroundActionCallback(AsyncConnectCallback callback) {
                    _callback = callback;
                }

                public void done(Filesystem fs) {
                    _callback.Unpair(fs.getHost());
                }
            }

            /// <summary>
            /// Completes the task in cleanup, with the failure if there is one and with true
            /// otherwise, then runs the base cleanup.
            /// </summary>
            private class AsyncFilesystemMountBackgroundAction : FilesystemMountBackgroundAction {
                private TaskCompletionSource<bool> _tcs;

                public AsyncFilesystemMountBackgroundAction(ch.cyberduck.core.Controller controller, Filesystem fs,
                    RevealService reveal, TaskCompletionSource<bool> tcs)
                    : base(controller, fs, reveal) {
                    _tcs = tcs;
                }

                public override void cleanup(object result, BackgroundException failure) {
                    if (failure != null) {
                        _tcs.TrySetException(failure);
                    } else {
                        _tcs.TrySetResult(true);
                    }

                    base.cleanup(result, failure);
                }
            }

            public AsyncConnectCallback(ConnectCallback connectCallback, ch.cyberduck.core.Controller controller,
                IDialogService dialogService, IMountIconService iconProvider, IDriveService driveService,
                AlertCallback alertCallback, ICbfsAccessCheckFactory cbfsAccessCheckFactory) {
                _proxy = connectCallback;
                _controller = controller;
                _dialogService = dialogService;
                _iconProvider = iconProvider;
                _driveService = driveService;
                _alertCallback = alertCallback;
                _accessCheckFactory = cbfsAccessCheckFactory;
                _tcs = new TaskCompletionSource<bool>();
            }

            public Task<bool> Task => _tcs.Task;

            /// <summary>
            /// Schedules an unmount whose completion depends on delete: false completes the task
            /// after unmounting, true chains an unpair first. If scheduling throws, the task faults
            /// with that exception instead of staying pending.
            /// </summary>
            [SuppressMessage("ReSharper", "CommentTypo")]
            public void Disconnect(Filesystem fs, bool delete) {
                UnmountCallback callback;
                if (!delete) {
                    callback = new DisabledFilesystemUnmountBackgroundActionCallback(_tcs);
                } else {
                    callback = new UnpairUnmountBackgroundActionCallback(this);
                }

                try {
                    _controller.background(new AsyncFilesystemUnmountBackgroundAction(_controller, fs, callback, _tcs));
                } catch (System.Exception ex) {
                    _tcs.TrySetException(ex);
                }
            }

            /// <summary>
            /// Scheduling failures fault the task. Otherwise AsyncUnpairBackgroundAction.cleanup
            /// completes it.
            /// </summary>
            public void Unpair(Host bookmark) {
                try {
                    _controller.background(new AsyncUnpairBackgroundAction(bookmark, _tcs));
                } catch (System.Exception ex) {
                    _tcs.TrySetException(ex);
                }
            }

            /// <summary>
            /// A disconnect that reaches this callback cancels the pending task, so anyone awaiting
            /// the mount sees a cancellation. The request is then forwarded to the proxy.
            /// </summary>
            void ConnectCallback.disconnect(Host h) {
                Log.warn("Called ConnectCallback disconnect '{}'", Environment.StackTrace);
                _tcs.TrySetCanceled();
                _proxy.disconnect(h);
            }

            /// <summary>
            /// The single-argument form runs the interface default with this instance as the
            /// target, which leads back into one of these overloads.
            /// </summary>
            public void connect(Host bookmark) {
                ConnectCallback.__DefaultMethods.connect(this, bookmark);
            }

            public void connect(Host host, RevealService reveal) {
                // This callback is passed to the session pool, so disconnect requests from the
                // pool reach the cancelling disconnect above.
                FilesystemSessionPool sessionPool = new DefaultFilesystemSessionPool(_controller, host, this);
                ConnectMode connectMode = ConnectMode.get(host);
                // When the host's browser.disconnect.confirm preference is true, disconnects
                // requested by the filesystem go through the confirmation dialog. Otherwise they
                // go straight to the proxy.
                ConnectCallback connectCallback = (HostPreferencesFactory.get(host)
                    .getBoolean("browser.disconnect.confirm")
                    ? new PromptConnectCallback(_proxy, _dialogService)
                    : _proxy);
                // Ordinal 2 mounts through Cloud Files. Every other connect mode builds a CBFS
                // filesystem and passes the mode along.
                switch (connectMode.ordinal()) {
                    case 2: {
                        CloudFilesFilesystem filesystem = new CloudFilesFilesystem(_controller,
                            host,
                            sessionPool,
                            App.GetInstance<BackgroundStatusListener>(),
                            _iconProvider,
                            connectCallback,
                            CloudFilesDirectoryFinder.Instance);
                        try {
                            _controller.background(
                                new AsyncFilesystemMountBackgroundAction(
                                    _controller, filesystem, new FilesystemDelegatingRevealService(
                                        filesystem, reveal), _tcs));
                        } catch (BackgroundException ex) {
                            _alertCallback.alert(filesystem.getHost(), ex);
                            _tcs.TrySetException(ex);
                        }
                    }
                        break;
                    default: {
                        CBFSFilesystem filesystem = new CBFSFilesystem(_controller,
                            host,
                            sessionPool,
                            connectMode,
                            _iconProvider,
                            _driveService,
                            connectCallback,
                            _accessCheckFactory);
                        try {
                            _controller.background(
                                new AsyncFilesystemMountBackgroundAction(
                                    _controller, filesystem, new FilesystemDelegatingRevealService(
                                        filesystem, reveal), _tcs));
                        } catch (BackgroundException ex) {
                            _alertCallback.alert(filesystem.getHost(), ex);
                            _tcs.TrySetException(ex);
                        }
                    }
                        break;
                }
            }
        }

        private class CancelableDisconnectCallback : ConnectCallback {
            public bool Disconnect { get; set; }

            void ConnectCallback.connect(Host h, RevealService rs) {
            }

            void ConnectCallback.connect(Host bookmark) {
            }

            void ConnectCallback.disconnect(Host h) {
                Disconnect = true;
            }
        }

        /// <summary>
        /// Adapts a RevealCallback delegate to RevealService. With no delegate, reveal returns
        /// false, and the one-argument form selects the item by default.
        /// </summary>
        private class DelegateRevealService : RevealService {
            private readonly MountService.RevealCallback _reveal;

            public DelegateRevealService(MountService.RevealCallback reveal) {
                _reveal = reveal;
            }

            public bool reveal(Local l, bool select) {
                return _reveal?.Invoke(l, select) ?? false;
            }

            public bool reveal(Local l) {
                return reveal(l, true);
            }
        }

        /// <summary>
        /// Completes the shared task when the unpair finishes, with the failure or with true,
        /// before the base cleanup runs.
        /// </summary>
        private class AsyncUnpairBackgroundAction : UnpairBackgroundAction {
            private TaskCompletionSource<bool> _tcs;

            public AsyncUnpairBackgroundAction(Host host, TaskCompletionSource<bool> tcs)
                : base(host) {
                _tcs = tcs;
            }

            public override void cleanup(object result, BackgroundException failure) {
                if (failure != null) {
                    _tcs.TrySetException(failure);
                } else {
                    _tcs.TrySetResult(true);
                }

                base.cleanup(result, failure);
            }
        }

        private readonly AlertCallback alertCallback;
        private readonly IBookmarkService bookmarkService;
        private readonly ICbfsAccessCheckFactory cbfsAccessCheckFactory;

        private readonly ch.cyberduck.core.Controller controller;
        private readonly IDialogService dialogService;
        private readonly IDriveService driveService;

        public event EventHandler<Host> Mounted;
        public event EventHandler<Host> Unmounted;

        public IMountIconService IconProvider { get; }
        /// <summary>
        /// The process-wide registry, read once at construction. Mount state, lookups and listener
        /// registration all go through it.
        /// </summary>
        public FilesystemMountRegistry Backing { get; } = FilesystemMountRegistry.get();

        public override Logger Log { get; } = LogManager.getLogger("MountController");

        /// <summary>
        /// These listeners are attached in Restore. Only the session serialization listener and
        /// this controller are removed again in OnDispose.
        /// </summary>
        protected NotificationFilesystemMountRegistryListener FilesystemMountRegistryListener { get; } =
            new NotificationFilesystemMountRegistryListener();

        protected SessionSerializationFilesystemMountRegistryListener FilesystemSessionRegistryListener { get; } =
            new SessionSerializationFilesystemMountRegistryListener();

        protected SchedulerMountRegistryListener SchedulerRegistryListener { get; } =
            new SchedulerMountRegistryListener();

        /// <summary>
        /// Subscribes to the static CBFSFilesystem.Ejected event and to drive removal. OnDispose
        /// unsubscribes from both, so an undisposed instance stays reachable through the static
        /// event.
        /// </summary>
        public MountController(ch.cyberduck.core.Controller controller, IBookmarkService bookmarkService,
            AlertCallback alertCallback, IDialogService dialogService, IMountIconService iconProvider,
            IDriveService driveService, ICbfsAccessCheckFactory accessCheckFactory) {
            this.controller = controller;
            this.bookmarkService = bookmarkService;
            this.alertCallback = alertCallback;
            this.dialogService = dialogService;
            this.driveService = driveService;
            cbfsAccessCheckFactory = accessCheckFactory;
            IconProvider = iconProvider;
            CBFSFilesystem.Ejected += DriveEjected;
            driveService.DriveRemoved += DriveService_DriveRemoved;
        }

        /// <summary>
        /// True for any registered filesystem whose state is not closed, including busy ones.
        /// </summary>
        public bool IsMounted(Host host) {
            var filesystem = Backing.get(host);
            return filesystem != null && !ReferenceEquals(filesystem.getMountStatus(),
                Filesystem.State.closed);
        }


        /// <summary>
        /// Must run before the registry's mounted and unmounted notifications can raise the Mounted
        /// and Unmounted events. Saved sessions are restored only when browser.serialize is on.
        /// </summary>
        public void Restore() {
            Backing.addListener(this);
            Backing.addListener(FilesystemMountRegistryListener);
            if (Preferences.getBoolean("browser.serialize")) {
                Backing.addListener(FilesystemSessionRegistryListener);
            }

            Backing.addListener(SchedulerRegistryListener);

            Backing.addListener(new NativityFilesystemMountListener(Locator.Current.GetService<ContextMenuService>()));
            Backing.addListener(new NativityFilesystemMountListener(Locator.Current.GetService<FileIconService>()));

            if (!Preferences.getBoolean("browser.serialize")) {
                return;
            }

            // Each saved entry is looked up by UUID among the bookmarks, and a match is
            // reconnected without revealing it in the shell. Every entry is removed from the
            // collection whether or not it matched. The Connect tasks are not awaited.
            var sessions = SessionsCollection.defaultCollection();
            sessions.load();
            for (var iter = sessions.iterator(); iter.hasNext();) {
                var key = (Host)iter.next();
                var host = bookmarkService.Lookup(key.getUuid());
                if (host != null) {
                    Connect(host, new DisabledRevealService());
                }

                iter.remove();
            }
        }

        /// <summary>
        /// Shows the mountpoint without selecting it. Nothing happens for an unmounted host.
        /// </summary>
        public void Reveal(Host host) {
            Filesystem fs = FilesystemMountRegistry.get().get(host);
            if (fs != null) {
                fs.getRevealService().reveal(fs.getMountpoint(), false);
            }
        }

        public void Reveal(Local directory) {
            Filesystem mountFilesystem =
                FilesystemMountRegistry.get().lookup(directory);
            if (mountFilesystem != null) {
                mountFilesystem.getRevealService().reveal(mountFilesystem.getMountpoint(), false);
            }
        }

        /// <summary>
        /// Runs on the thread pool so Home feature lookups and terminal launch do not block the
        /// caller.
        /// </summary>
        public void Terminal(Host bookmark) {
            Task.Run(() => ShowTerminal(bookmark));
        }

        /// <summary>
        /// Asks for confirmation for each busy mount and returns true only if every prompt was
        /// confirmed. For example, with two busy mounts where the user confirms the first and
        /// cancels the second, the result is false. Nothing is actually disconnected here, because
        /// the prompt forwards only to the recording callback.
        /// </summary>
        public bool TryDisconnectAll() {
            // With confirmation turned off, the method reports success without prompting.
            if (!Preferences.getBoolean("browser.disconnect.confirm")) {
                return true;
            }
            var success = true;
            var cancel = new CancelableDisconnectCallback();
            var callback = new PromptConnectCallback(cancel, dialogService);
            foreach (Filesystem session in Backing.values()) {
                if (ReferenceEquals(session.getMountStatus(),
                        Filesystem.State.busy)) {
                    // Reset before each prompt so that an earlier confirmation cannot count for
                    // this mount.
                    cancel.Disconnect = false;
                    callback.disconnect(session.getHost());
                    success &= cancel.Disconnect;
                }
            }

            return success;
        }

        void MountRegistryListener.mounted(Filesystem fs) {
            Mounted?.Invoke(this, fs.getHost());
        }

        void MountRegistryListener.unmounted(Filesystem fs) {
            Unmounted?.Invoke(this, fs.getHost());
        }

        /// <summary>
        /// The session listener is removed first, so it is not notified of the unmounts that
        /// follow. Each remaining filesystem is then disconnected with await true, which blocks
        /// until each unmount completes or fails.
        /// </summary>
        protected override void OnDispose(bool managed) {
            if (managed) {
                Backing.removeListener(FilesystemSessionRegistryListener);
                Backing.removeListener(this);
                CBFSFilesystem.Ejected -= DriveEjected;
                driveService.DriveRemoved -= DriveService_DriveRemoved;
                foreach (Filesystem filesystem in Backing.values()) {
                    Disconnect(filesystem, false, true);
                }
            }
        }

        /// <summary>
        /// A fresh callback and task per operation, with this controller as the proxy that receives
        /// forwarded disconnects and connects.
        /// </summary>
        private AsyncConnectCallback CreateAsyncConnectCallback() {
            return new AsyncConnectCallback(this, controller, dialogService, IconProvider, driveService, alertCallback,
                cbfsAccessCheckFactory);
        }

        /// <summary>
        /// Disconnects the first filesystem whose mountpoint equals the ejected location, keeping
        /// the bookmark, and does not wait for the unmount.
        /// </summary>
        private void DriveEjected(object sender, Local e) {
            foreach (var fs in JavaSet<Filesystem>.Select(Backing.values())) {
                if (e.equals(fs.getMountpoint())) {
                    Disconnect(fs, false, false);
                    return;
                }
            }
        }

        private void DriveService_DriveRemoved(object sender, DriveChangedEventArgs e) {
            // Since we are not re-using drive letters, we don't have to check if it is a duck drive.
            // If someone tries to re-use one of our drive letters, it would be no problem from a security point of view, 
            // since there is a path given when creating the filesystem.
            // The callbacks will be redirected to a duck process only in this case.
            try {
                // A letter that cannot be resolved to a Local throws, and the exception is
                // swallowed, so such drives are ignored.
                Local file = LocalFactory.get(e.Letter);
                DriveEjected(this, file);
            } catch (System.Exception ex) {
                // Exeption while loading drive letter. Seems to be not ours.
            }
        }

        /// <summary>
        /// Picks the terminal's starting directory. An unmounted host uses its default path, or the
        /// root when that path is blank. A mounted host asks the filesystem's Home feature.
        /// </summary>
        private void ShowTerminal(Host bookmark) {
            var fs = Backing.get(bookmark);

            try {
                Path dir;
                if (fs == null) {
                    var pathString = bookmark.getDefaultPath();
                    if (pathString != null && !string.IsNullOrWhiteSpace(pathString)) {
                        dir = new Path(pathString, EnumSet.of(AbstractPath.Type.directory));
                    } else {
                        dir = new Path('/'.ToString(), EnumSet.of(AbstractPath.Type.directory));
                    }
                } else {
                    dir = ((Home)fs.getFeature(typeof(Home))).find();
                }

                TerminalServiceFactory.get().open(bookmark, dir);
            } catch (BackgroundException e) {
                // Failures from the Home lookup or the terminal launch are shown to the user
                // rather than thrown.
                alertCallback.alert(bookmark, e);
            }
        }

        public void Disconnect(Host bookmark, bool delete) {
            Disconnect(bookmark, delete, false);
        }

        /// <summary>
        /// With await set, this blocks the calling thread until the unmount finishes. Any
        /// exception, including a faulted task, is logged and not rethrown.
        /// </summary>
        public void Disconnect(Host bookmark, bool delete, bool await) {
            try {
                var task = DisconnectAsync(bookmark, delete);
                if (await) {
                    task.GetAwaiter().GetResult();
                }
            } catch (System.Exception ex) {
                Log.error($"Failure disconnect {bookmark}", ex);
            }
        }

        /// <summary>
        /// Same as the Host overload but starts from a filesystem that is already known, skipping
        /// the registry lookup.
        /// </summary>
        public void Disconnect(Filesystem fs, bool delete, bool await) {
            try {
                var task = DisconnectAsync(fs, delete);
                if (await) {
                    task.GetAwaiter().GetResult();
                }
            } catch (System.Exception ex) {
                Log.error($"Failure disconnect {fs}", ex);
            }
        }

        /// <summary>
        /// For a host with no registered filesystem, the bookmark is unpaired directly even when
        /// delete is false, because there is nothing to unmount.
        /// </summary>
        public Task<bool> DisconnectAsync(Host bookmark, bool delete) {
            AsyncConnectCallback connectCallback = CreateAsyncConnectCallback();

            var filesystem = Backing.get(bookmark);
            if (filesystem == null) {
                connectCallback.Unpair(bookmark);
                return connectCallback.Task;
            }

            return DisconnectAsync(connectCallback, filesystem, delete);
        }

        public Task<bool> DisconnectAsync(Filesystem fs, bool delete) {
            return DisconnectAsync(CreateAsyncConnectCallback(), fs, delete);
        }

        /// <summary>
        /// Fire-and-forget: the returned task is neither awaited nor observed. Only exceptions
        /// thrown while starting the disconnect are logged.
        /// </summary>
        void ConnectCallback.disconnect(Host h) {
            try {
                var task = DisconnectAsync(h, false);
            } catch (System.Exception e) {
                Log.error("ConnectCallback Disconnect", e);
            }
        }

        /// <summary>
        /// Starts the unmount on the given callback and hands back that callback's task, which
        /// completes from the background action's hooks.
        /// </summary>
        private Task<bool> DisconnectAsync(AsyncConnectCallback connectCallback, Filesystem fs, bool delete) {
            connectCallback.Disconnect(fs, delete);
            return connectCallback.Task;
        }

        public void Mount(Host host) {
            MountAsync(host, null);
        }

        public void Mount(Host host, MountService.RevealCallback reveal) {
            MountAsync(host, reveal);
        }

        /// <summary>
        /// A null reveal is passed on as null and makes connect use its single-argument form. The
        /// returned task completes after the mount action's cleanup.
        /// </summary>
        [SuppressMessage("ReSharper", "CommentTypo")]
        public Task<bool> MountAsync(Host host, MountService.RevealCallback reveal = null) {
            return Connect(host, reveal);
        }

        void ConnectCallback.connect(Host bookmark) {
            ConnectCallback.__DefaultMethods.connect(this, bookmark);
        }

        /// <summary>
        /// Blocks until the mount task finishes. Only java.lang.Exception is caught and logged;
        /// other exceptions, such as a cancellation from the task, propagate.
        /// </summary>
        void ConnectCallback.connect(Host bookmark, RevealService rs) {
            try {
                Connect(bookmark, rs).GetAwaiter().GetResult();
            } catch (java.lang.Exception e) {
                Log.error("ConnectCallback Connect", e);
            }
        }

        private Task<bool> Connect(Host host, MountService.RevealCallback reveal) {
            // Wraps the delegate only when one is given, so a null reveal stays null.
            return Connect(host, reveal == null ? null : new DelegateRevealService(reveal));
        }

        /// <summary>
        /// An optional existing callback can be passed in; otherwise a new one is created. A null
        /// reveal takes the single-argument connect path.
        /// </summary>
        private Task<bool> Connect(Host host, RevealService reveal, AsyncConnectCallback connect = null) {
            if (connect == null) {
                connect = CreateAsyncConnectCallback();
            }

            if (reveal == null) {
                connect.connect(host);
            } else {
                connect.connect(host, reveal);
            }

            return connect.Task;
        }
    }
}
