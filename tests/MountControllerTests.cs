/*
 * Checks MountController's disconnecting and mount checks against the process-wide
 * FilesystemMountRegistry, using test filesystems that are mounted and added to the registry by
 * hand. Prompts go to a dialog double that returns a set answer and counts how often it is asked.
 * Drives go to an IDriveService that does nothing. Each test starts with fresh preferences and a
 * new controller, and Dispose empties the registry so no filesystem is left there for the next
 * test. The last test mounts CBFS filesystems and waits for the registry to drop the one whose
 * mount folder is deleted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ch.Cyberduck.Core.TaskDialog;
using Ch.Iterate.Mountainduck.Fs.Cbfs;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.windows.Controller;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using MountainDuck.Core.Events;
using MountainDuck.Core.Services.Interfaces;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class MountControllerTests : IDisposable
    {
        /// <summary>A plain filesystem that can be marked busy or made to fail its unmount.</summary>
        private class TestFilesystem : AbstractFilesystem
        {
            /// <summary>
            /// When set, unmount throws before the base unmount runs, so the filesystem stays
            /// registered under its host.
            /// </summary>
            public bool FailUnmount;

            public TestFilesystem(ch.cyberduck.core.Controller controller, Host host)
                : base(controller, host, new DefaultFilesystemSessionPool(controller, host, null), null)
            {
            }

            /// <summary>
            /// Marks the filesystem busy, which decides whether TryDisconnectAll prompts once
            /// confirming is on.
            /// </summary>
            public void Busy() => setMountStatus(Filesystem.State.busy);

            public override void unmount()
            {
                if (FailUnmount)
                {
                    throw new LocalAccessDeniedException("Volume in use");
                }
                base.unmount();
            }
        }

        /// <summary>Answers every prompt with the same button and counts the prompts.</summary>
        private class Dialogs : IDialogService
        {
            /// <summary>
            /// Per the theory below, 0 lets TryDisconnectAll go ahead and IDCANCEL makes it return
            /// false.
            /// </summary>
            public MESSAGEBOX_RESULT Answer = (MESSAGEBOX_RESULT)0;
            public int Asked;

            public TaskDialogResult Show(bool enableParentWindow, string title, TaskDialogIcon? icon, string mainInstruction, string content, string cancelButton)
            {
                Asked++;
                return new TaskDialogResult(Answer);
            }

            public TaskDialogResult Show(IntPtr hWndParent, bool enableParentWindow, string title, TaskDialogIcon? icon, string mainInstruction, string content,
                string expandedInfo, bool expandedByDefault, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons, string[] commandLinks, string[] radioButtons,
                string[] customButtons, bool showMarqueeProgressBar, bool showProgressBar, string verificationText, string footer, bool verificationChecked,
                TaskDialogIcon? footerIcon, bool allowDialogCancellation, TaskDialog.TaskDialogHandler callback, bool enableCallbackTimer)
            {
                Asked++;
                return new TaskDialogResult(Answer);
            }
        }

        private class Drives : IDriveService
        {
            /// <summary>
            /// The accessors keep no handler, so this event never reaches the controller.
            /// </summary>
            public event EventHandler<DriveChangedEventArgs> DriveRemoved { add { } remove { } }

            public void Filter(char letter, bool filter)
            {
            }
        }

        /// <summary>Completes when the registry removes the given filesystem.</summary>
        private class UnmountedListener : FilesystemMountRegistry.Listener
        {
            /// <summary>
            /// TrySetResult keeps only the first filesystem removed and ignores later calls instead
            /// of throwing.
            /// </summary>
            public readonly TaskCompletionSource<Filesystem> Unmounted = new TaskCompletionSource<Filesystem>();

            public void mounted(Filesystem fs)
            {
            }

            public void unmounted(Filesystem fs) => Unmounted.TrySetResult(fs);
        }

        /// <summary>
        /// An upper bound for every awaited task, so a disconnect or unmount that never finishes
        /// fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly FilesystemMountRegistry registry = FilesystemMountRegistry.get();
        private readonly NativeController background = new NativeController(null, null);
        private readonly Dialogs dialogs = new Dialogs();
        private readonly MountController controller;

        public MountControllerTests()
        {
            // Fresh preferences are set before the controller is built, so a confirm setting from
            // an earlier test is gone.
            PreferencesFactory.set(new ch.cyberduck.core.preferences.Preferences());
            controller = new MountController(background, null, new LoggingAlertCallback(), dialogs, null, new Drives(),
                new CbfsAccessCheckFactory());
        }

        public void Dispose()
        {
            controller.Dispose();
            // The registry is a singleton shared by every test, so whatever this test registered
            // is removed here.
            foreach (Filesystem fs in registry.values())
            {
                registry.remove(fs);
            }
        }

        private static Host NewHost(string name)
        {
            Host host = new Host(ProtocolFactory.get().forName("sftp"), name + ".example.net", 22);
            // The nickname carries a fresh GUID, so the hosts of each test differ from all others.
            host.setNickname(name + "-" + Guid.NewGuid().ToString("N"));
            return host;
        }

        private TestFilesystem Mounted(string name)
        {
            // The filesystem is mounted first and then registered; one that is only registered,
            // like "closed" below, does not count as mounted.
            var fs = new TestFilesystem(background, NewHost(name));
            fs.mount();
            registry.add(fs);
            return fs;
        }

        [Fact]
        public void TryDisconnectAllWithoutConfirmAsksNothing()
        {
            // With no confirm preference set, even a busy filesystem is disconnected and no prompt
            // is shown.
            Mounted("busy").Busy();

            Assert.True(controller.TryDisconnectAll());
            Assert.Equal(0, dialogs.Asked);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData((int)MESSAGEBOX_RESULT.IDCANCEL, false)]
        public void TryDisconnectAllWithConfirmAsksOnlyAboutBusyFilesystems(int answer, bool expected)
        {
            // With confirming on, answer 0 gives true and IDCANCEL gives false. In both cases
            // there is a single prompt although two filesystems are mounted.
            PreferencesFactory.get().setProperty("browser.disconnect.confirm", "true");
            dialogs.Answer = (MESSAGEBOX_RESULT)answer;
            Mounted("busy").Busy();
            Mounted("idle");

            Assert.Equal(expected, controller.TryDisconnectAll());
            Assert.Equal(1, dialogs.Asked);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task DisconnectOfMountedHostUnmountsAndCompletes(bool delete)
        {
            TestFilesystem fs = Mounted("mounted");

            // With or without delete, the task completes with true, the host is gone from the
            // registry and the filesystem's state is closed.
            Assert.True(await controller.DisconnectAsync(fs.getHost(), delete).WaitAsync(Timeout));
            Assert.Null(registry.get(fs.getHost()));
            Assert.Same(Filesystem.State.closed, fs.getMountStatus());
        }

        [Fact]
        public async Task DisconnectOfUnmountedHostCompletes()
        {
            // A host with nothing registered still gets a task that completes with true.
            Assert.True(await controller.DisconnectAsync(NewHost("unmounted"), false).WaitAsync(Timeout));
        }

        [Fact]
        public async Task FailingUnmountFaultsTheTask()
        {
            TestFilesystem fs = Mounted("failing");
            fs.FailUnmount = true;

            // The awaited task faults with the same LocalAccessDeniedException that unmount threw.
            await Assert.ThrowsAsync<LocalAccessDeniedException>(() => controller.DisconnectAsync(fs.getHost(), false).WaitAsync(Timeout));
            // The blocking form logs the failure instead of throwing it.
            controller.Disconnect(fs.getHost(), false, true);
            // The failed unmount left the filesystem registered under its host.
            Assert.Same(fs, registry.get(fs.getHost()));
        }

        [Fact]
        public void IsMountedOnlyWhileRegisteredAndNotClosed()
        {
            // Registered but never mounted: IsMounted is false for it, true for the mounted one,
            // and false for a host never registered.
            var closed = new TestFilesystem(background, NewHost("closed"));
            registry.add(closed);
            TestFilesystem open = Mounted("open");

            Assert.False(controller.IsMounted(closed.getHost()));
            Assert.True(controller.IsMounted(open.getHost()));
            Assert.False(controller.IsMounted(NewHost("unknown")));
        }

        [Fact]
        public async Task EjectedUnmountsOnlyTheFilesystemAtThatMountPoint()
        {
            CBFSFilesystem ejected = MountedCbfs("ejected");
            CBFSFilesystem other = MountedCbfs("other");
            var listener = new UnmountedListener();
            registry.addListener(listener);
            try
            {
                // Deleting one filesystem's mount folder must remove just that filesystem from the
                // registry. The listener's task reports which one was removed, and the other must
                // stay registered and open.
                System.IO.Directory.Delete(ejected.getMountpoint().getAbsolute());

                Assert.Same(ejected, await listener.Unmounted.Task.WaitAsync(Timeout));
                Assert.Same(other, registry.get(other.getHost()));
                Assert.Same(Filesystem.State.open, other.getMountStatus());
            }
            finally
            {
                registry.removeListener(listener);
            }
        }

        private CBFSFilesystem MountedCbfs(string name)
        {
            Host host = NewHost(name);
            // Mounted and registered like Mounted(), but as an online CBFS filesystem, whose mount
            // folder the ejection test deletes.
            var fs = new CBFSFilesystem(background, host, new DefaultFilesystemSessionPool(background, host, null), ConnectMode.online,
                null, null, null, null);
            fs.mount();
            registry.add(fs);
            return fs;
        }
    }
}
