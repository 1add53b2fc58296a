using System.Collections.Generic;
using System.Reactive;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.iterate.mountainduck.windows.ViewModels.Factories;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// The bookmark editor: one view model per panel. A write in one panel saves a saved bookmark and
/// refreshes the other panels, as fields depend on each other (protocol decides port and panels
/// shown); the panel that wrote keeps its text.
/// </summary>
public class BookmarkViewModel : ReactiveObject
{
    private readonly IBookmarkService bookmarks;
    private readonly IMountService mounts;

    public BookmarkViewModel(BackedHostBridge bookmark, CredentialsWrapper credentials, LoginOptionsWrapper options, IBookmarkViewModelFactory factory,
        IBookmarkService bookmarks, IMountService mounts)
    {
        this.bookmarks = bookmarks;
        this.mounts = mounts;
        Bookmark = bookmark;
        Panels = new List<BookmarkPanelViewModel>
        {
            factory.CreateProtocolSelector(bookmark),
            factory.CreateNickname(bookmark),
            factory.CreateServer(bookmark),
            factory.CreateURLDisplay(bookmark),
            factory.CreateCredentials(bookmark, credentials),
            factory.CreatePath(bookmark),
            factory.CreateLabels(bookmark),
            factory.CreateEncoding(bookmark),
            factory.CreateTimezone(bookmark),
            factory.CreateConnectMode(bookmark),
            factory.CreateDriveLetter(bookmark),
            factory.CreateMountOptions(bookmark),
            factory.CreateVersioning(bookmark),
        };
        foreach (var panel in Panels)
        {
            panel.Written += (sender, _) => Changed(sender);
        }
        Connect = ReactiveCommand.Create(OnConnect);
    }

    public BackedHostBridge Bookmark { get; }

    /// <summary>
    /// Adds a new bookmark to the saved ones and mounts it unless it is mounted.
    /// </summary>
    public ReactiveCommand<Unit, Unit> Connect { get; }

    public Host Host => Bookmark.Host;

    public IReadOnlyList<BookmarkPanelViewModel> Panels { get; }

    private void Changed(object writer)
    {
        if (bookmarks.Bookmarks.Contains(Host))
        {
            bookmarks.Bookmarks.Source.collectionItemChanged(Host);
        }
        foreach (var panel in Panels)
        {
            if (panel != writer)
            {
                panel.Refresh();
            }
        }
    }

    private void OnConnect()
    {
        if (!bookmarks.Bookmarks.Contains(Host))
        {
            bookmarks.Bookmarks.Add(Host);
        }
        if (!mounts.IsMounted(Host))
        {
            mounts.Mount(Host);
        }
    }
}
