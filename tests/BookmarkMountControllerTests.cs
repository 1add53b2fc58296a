/*
 * Checks how BookmarkMountController links the mount service and the bookmark service through
 * their events. A created bookmark file mounts its host, a deleted one disconnects it, and each
 * mount or unmount makes the bookmark service refresh that host. Both services are replaced by
 * recorders that keep the calls the controller makes and let a test raise the events by hand.
 * Members the controller should not use throw NotSupportedException, so any such call shows up as
 * an exception. Disposing the controller must detach it from all four events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.iterate.mountainduck.service;
using ch.iterate.mountainduck.windows.Controller;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class BookmarkMountControllerTests
    {
        // The program's MountController and BookmarkController need the WPF application, so the
        // two collaborators are small recorders here.
        private class MountRecorder : IMountService
        {
            /// <summary>
            /// Hosts passed to either Mount overload, in call order; the reveal callback is
            /// ignored.
            /// </summary>
            public readonly List<Host> Mounted = new List<Host>();
            /// <summary>
            /// One entry per Disconnect call, holding (bookmark, delete, await).
            /// </summary>
            public readonly List<(Host, bool, bool)> Disconnected = new List<(Host, bool, bool)>();

            /// <summary>
            /// These public events back the interface's Mounted and Unmounted. They need other
            /// names because the public lists above already use those names.
            /// </summary>
            public event EventHandler<Host> MountedEvent;
            public event EventHandler<Host> UnmountedEvent;

            event EventHandler<Host> IMountService.Mounted { add => MountedEvent += value; remove => MountedEvent -= value; }
            event EventHandler<Host> IMountService.Unmounted { add => UnmountedEvent += value; remove => UnmountedEvent -= value; }

            /// <summary>
            /// Raises the event as the real service would, reaching whoever subscribed through the
            /// interface; with no subscriber nothing happens.
            /// </summary>
            public void RaiseMounted(Host h) => MountedEvent?.Invoke(this, h);
            public void RaiseUnmounted(Host h) => UnmountedEvent?.Invoke(this, h);

            public void Disconnect(Host bookmark, bool delete, bool await) => Disconnected.Add((bookmark, delete, await));
            public void Mount(Host host) => Mounted.Add(host);
            public void Mount(Host host, MountService.RevealCallback reveal) => Mounted.Add(host);
            public bool IsMounted(Host host) => throw new NotSupportedException();
            public void Restore() => throw new NotSupportedException();
            public void Reveal(Host host) => throw new NotSupportedException();
            public void Reveal(Local directory) => throw new NotSupportedException();
            public void Terminal(Host bookmark) => throw new NotSupportedException();
            public bool TryDisconnectAll() => throw new NotSupportedException();
        }

        private class BookmarkRecorder : IBookmarkService
        {
            /// <summary>
            /// Hosts passed to Updated, in call order.
            /// </summary>
            public readonly List<Host> Updates = new List<Host>();

            public event EventHandler<Host> FileCreated;
            public event EventHandler<Host> FileDeleted;

            public void RaiseCreated(Host h) => FileCreated?.Invoke(this, h);
            public void RaiseDeleted(Host h) => FileDeleted?.Invoke(this, h);

            public void Updated(Host host) => Updates.Add(host);
            public CyberduckCollection<BookmarkCollection, Host> Bookmarks => throw new NotSupportedException();
            public void Closed(Host bookmark) => throw new NotSupportedException();
            public Host CreateBookmark() => throw new NotSupportedException();
            public void DeleteBookmark(Host host) => throw new NotSupportedException();
            public void EditBookmark(Host host) => throw new NotSupportedException();
            public void Load() => throw new NotSupportedException();
            public Host Lookup(string identifier) => throw new NotSupportedException();
            public IEnumerable Menu() => throw new NotSupportedException();
            public void UpdateMenu() => throw new NotSupportedException();
        }

        private readonly MountRecorder mounts = new MountRecorder();
        private readonly BookmarkRecorder bookmarks = new BookmarkRecorder();
        /// <summary>
        /// A new host for every test, since xUnit builds a new class instance per test, so
        /// properties set in one test do not reach another.
        /// </summary>
        private readonly Host host = new Host(ProtocolFactory.get().forName("sftp"), "example.net", 22);

        [Theory]
        [InlineData("true", 1)]
        [InlineData("false", 0)]
        public void FileCreatedMountsOnlyWhenHostPreferenceSaysSo(string auto, int expected)
        {
            // Building the controller subscribes it to both recorders; the using declaration
            // disposes it when the test ends.
            using var controller = new BookmarkMountController(mounts, bookmarks);
            // The property is set after the controller is built, so both cases can only pass if
            // the controller reads it when the event arrives.
            host.setProperty("bookmarks.folder.monitor.connect.auto", auto);

            bookmarks.RaiseCreated(host);

            // "true" gives exactly one mount of the host and "false" gives none.
            Assert.Equal(expected, mounts.Mounted.Count);
        }

        [Theory]
        [InlineData("true", 1)]
        [InlineData("false", 0)]
        public void FileDeletedDisconnectsOnlyWhenHostPreferenceSaysSo(string auto, int expected)
        {
            using var controller = new BookmarkMountController(mounts, bookmarks);
            // The same rule as for mounting, read from the host's disconnect property.
            host.setProperty("bookmarks.folder.monitor.disconnect.auto", auto);

            bookmarks.RaiseDeleted(host);

            Assert.Equal(expected, mounts.Disconnected.Count);
            if (expected == 1)
            {
                // The bookmark file is gone: unpair (delete) and wait for it.
                Assert.Equal((host, true, true), mounts.Disconnected[0]);
            }
        }

        [Fact]
        public void MountAndUnmountRefreshTheBookmark()
        {
            using var controller = new BookmarkMountController(mounts, bookmarks);

            // Each event gives one Updated call with the host, in order, so the list holds the
            // host twice.
            mounts.RaiseMounted(host);
            mounts.RaiseUnmounted(host);

            Assert.Equal(new[] { host, host }, bookmarks.Updates);
        }

        [Fact]
        public void DisposedControllerNoLongerReacts()
        {
            // The controller is disposed at once, so the events raised below find no handler from
            // it and all three lists stay empty, even with both auto properties on.
            new BookmarkMountController(mounts, bookmarks).Dispose();
            host.setProperty("bookmarks.folder.monitor.connect.auto", "true");
            host.setProperty("bookmarks.folder.monitor.disconnect.auto", "true");

            bookmarks.RaiseCreated(host);
            bookmarks.RaiseDeleted(host);
            mounts.RaiseMounted(host);
            mounts.RaiseUnmounted(host);

            Assert.Empty(mounts.Mounted);
            Assert.Empty(mounts.Disconnected);
            Assert.Empty(bookmarks.Updates);
        }
    }
}
