/*
 * Keeps the bookmark collection loaded from its default store, mirrors it into one view model per
 * host, and builds the bookmark part of a menu, grouped by label and narrowed by a search box.
 * Changes to the backing collection, to bookmark properties or to the search text end in
 * appService.RebuildMenu, which enumerates IMenu.Menu again; search typing goes through a rate
 * limit first. Edit windows are cached per host until IBookmarkService.Closed drops them, and
 * label group view models survive between rebuilds so Updated can tell them about mount state.
 * Load has to run after construction; it loads the store and only then subscribes to view model
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Ch.Cyberduck.Core.TaskDialog;
using ch.cyberduck.core;
using ch.cyberduck.ui;
using IKVM.Runtime;
using ch.iterate.mountainduck.windows.Controls;
using ch.iterate.mountainduck.windows.Events;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.iterate.mountainduck.windows.ViewModels;
using ch.iterate.mountainduck.windows.ViewModels.Factories;
using ch.iterate.mountainduck.windows.Views;
using java.lang;
using ch.iterate.mountainduck.service;
using org.apache.logging.log4j;
using ReactiveUI;
using Splat;
using Windows.Win32.UI.WindowsAndMessaging;
using Exception = System.Exception;
using MenuItem = System.Windows.Controls.MenuItem;
using Separator = System.Windows.Controls.Separator;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;

namespace ch.iterate.mountainduck.windows.Controller
{
    public class BookmarkController : AppController, IBookmarkService, IMenu, System.ComponentModel.INotifyPropertyChanged, MonitorFolderHostCollection.HostFileListener
    {
        private readonly IAppService appService;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Group view models keyed by label; they are reused across menu rebuilds so a group keeps
        /// its identity, and CreateMenuItems drops those whose label no longer appears.
        /// </summary>
        private readonly Dictionary<string, HostGroupViewModel> hostGroups = new Dictionary<string, HostGroupViewModel>();
        private readonly MenuItem newConnectionMenuItem = new MenuItem() { Header = MainStrings.OpenConnection };
        /// <summary>
        /// At most one edit window per host: filled by EditBookmark, emptied by
        /// IBookmarkService.Closed.
        /// </summary>
        private readonly Dictionary<Host, BookmarkWindow> openedBookmarks = new Dictionary<Host, BookmarkWindow>();
        private readonly SearchBoxMenuItem searchBox = new SearchBoxMenuItem();
        /// <summary>
        /// Throttles the menu rebuilds caused by the search box; it wraps appService.RebuildMenu
        /// with the value 500.
        /// </summary>
        private readonly RateLimit searchLimit;
        private readonly IServiceProvider services;
        private readonly ISortService sortService;
        
        public BookmarkController(
            IDialogService dialogService,
            ISortService sortService,
            IAppService appService,
            IServiceProvider services)
        {
            this.dialogService = dialogService;
            this.sortService = sortService;
            this.appService = appService;
            this.services = services;

            // Property changes of bookmarks arrive here with the changed Host as sender, which
            // Bookmarks_PropertyChanged relies on.
            Bookmarks = new CyberduckCollection<BookmarkCollection, Host>(Backing);
            Bookmarks.PropertyChanged += Bookmarks_PropertyChanged;
            // GetSortProperty is supplied as the ordering key, and it throws NotSupportedException
            // for a sort property it does not know.
            BookmarkViewModels = new DerivedCyberduckCollection<Host, HostViewModel>(Bookmarks, h => new HostViewModel(h, true), GetSortProperty);

            // Lets the backing collection report bookmark files appearing or vanishing; the two
            // listener methods below re-raise them as FileCreated and FileDeleted.
            Backing.addListener(this);

            newConnectionMenuItem.Click += NewConnectionMenuItem_Click;

            // Text changes call Invoke with no arguments, while a click on the search box calls
            // Invoke(false, true).
            searchLimit = new RateLimit(appService.RebuildMenu, 500);
            searchBox.AddHandler(TextBox.TextChangedEvent, new RoutedEventHandler(SearchBox_TextChanged));
            searchBox.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(SearchBox_Click));
        }

        public event EventHandler<Host> FileCreated;

        public event EventHandler<Host> FileDeleted;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public BookmarkCollection Backing { get; } = BookmarkCollection.defaultCollection();

        public CyberduckCollection<BookmarkCollection, Host> Bookmarks { get; }

        public bool BookmarksAvailable => Bookmarks.Count > 0;

        public bool BookmarksUnavailable => Bookmarks.Count == 0;

        public DerivedCyberduckCollection<Host, HostViewModel> BookmarkViewModels { get; }
        public override Logger Log { get; } = LogManager.getLogger("BookmarkController");

        /// <summary>
        /// The protocol comes from the "connection.protocol.default" preference.
        /// </summary>
        public Host CreateBookmark()
        {
            return CreateBookmark(ProtocolFactory.@get(), Preferences.getProperty("connection.protocol.default"));
        }

        public Host CreateBookmark(ProtocolFactory protocolFactory, string protocolName)
        {
            return new Host(protocolFactory.forName(protocolName));
        }

        public void DeleteBookmark(Host host)
        {
            // The bookmark is removed unless the dialog reports IDCANCEL.
            if (dialogService.Show(true,
                    BookmarkNameProvider.toString(host),
                    TaskDialogIcon.Question,
                    LocalizableStrings.DeleteBookmark,
                    LocalizableStrings.DoYouWantToDeleteTheSelectedBookmark,
                    cancelButton: LocalizableStrings.Delete)
                .Button != MESSAGEBOX_RESULT.IDCANCEL)
            {
                {
                    // An open edit window for this host is closed before the host leaves the
                    // collection.
                    if (openedBookmarks.TryGetValue(host, out var bookmarkWindow))
                    {
                        bookmarkWindow.Close();
                    }

                    Bookmarks.Remove(host);
                }
            }
        }

        public void EditBookmark(Host host)
        {
            // A second edit request for the same host only shows and activates the cached window.
            if (!openedBookmarks.TryGetValue(host, out var bookmarkWindow))
            {
                // The view model is built around a BackedHostBridge of the host, a credentials
                // wrapper made from the bridge's credentials and fresh login options, and the
                // factory passes itself in.
                var viewModels = Locator.Current.GetService<IBookmarkViewModelFactory>();

                var bookmark = new BackedHostBridge(host);
                var credentials = viewModels.CreateCredentialsWrapper(bookmark.Credentials);
                var options = new LoginOptionsWrapper();

                var bookmarkViewModel = viewModels.Create(bookmark, credentials, options, viewModels);

                var view = ViewLocator.Current.ResolveView(bookmarkViewModel);
                // The cast assumes the resolved view is a BookmarkWindow; any other view type
                // throws InvalidCastException.
                bookmarkWindow = (BookmarkWindow)view;
                bookmarkWindow.ViewModel = bookmarkViewModel;
                openedBookmarks[host] = bookmarkWindow;
            }

            bookmarkWindow.Show();
            bookmarkWindow.Activate();
        }

        public void Load()
        {
            try
            {
                // Access denied while loading is logged at debug level and swallowed, so the
                // controller continues with what the collection holds; other exceptions propagate
                // to the caller.
                Backing.load();
            }
            catch (ch.cyberduck.core.exception.AccessDeniedException e)
            {
                Log.debug(e.Message, e);
            }

            // Subscribed only after loading has been attempted; from then on every change to the
            // view models rebuilds the menu.
            BookmarkViewModels.CollectionChanged += BookmarkViewModels_CollectionChanged;
        }

        public Host Lookup(string identifier)
        {
            return Backing.lookup(identifier);
        }

        /// <summary>
        /// Called after a mount or unmount. It refreshes the host's view model if there is one,
        /// then every existing group for the host's labels; empty labels are skipped, and labels
        /// with no group yet (the menu has not built one) are ignored.
        /// </summary>
        public void Updated(Host host)
        {
            BookmarkViewModels.Find(host)?.Changed();
            foreach (var label in JavaSet<string>.Select(host.getLabels()))
            {
                if (string.IsNullOrEmpty(label)) continue;
                {
                    if (TryGetHostGroup(label, out var groupViewModel))
                    {
                        groupViewModel.MountStateChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Dropping the cache entry makes the next EditBookmark create a new window.
        /// </summary>
        void IBookmarkService.Closed(Host bookmark)
        {
            openedBookmarks.Remove(bookmark);
        }

        void MonitorFolderHostCollection.HostFileListener.fileCreated(Host host)
        {
            FileCreated?.Invoke(this, host);
        }

        void MonitorFolderHostCollection.HostFileListener.fileDeleted(Host host)
        {
            FileDeleted?.Invoke(this, host);
        }

        /// <summary>
        /// Yields, in order: the new connection item, the sort menu, a separator and the search box
        /// (only when bookmarks exist, the box also needs "menu.search.enable"), and finally the
        /// sequence from CreateMenuItems as a single element.
        /// </summary>
        System.Collections.IEnumerable IMenu.Menu()
        {
            if (Preferences.getBoolean("menu.bookmark.add.limit"))
            {
                // With "menu.bookmark.add.limit" set, a new connection can only be opened while
                // there are no bookmarks; without it IsEnabled is left as it was.
                newConnectionMenuItem.IsEnabled = BookmarksUnavailable;
            }

            yield return newConnectionMenuItem;
            yield return sortService.Menu();
            
            if (BookmarksAvailable)
            {
                yield return new Separator();
                if (Preferences.getBoolean("menu.search.enable"))
                {
                    yield return searchBox;
                }
            }
            
            yield return CreateMenuItems();
        }

        void IMenu.UpdateMenu()
        {
            if (BookmarksAvailable)
            {
                foreach (var viewModel in BookmarkViewModels)
                {
                    viewModel.Changed();
                }
            }
        }

        private void Bookmarks_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The sender is taken to be the Host whose property changed.
            var host = (Host)sender;
            BookmarkViewModels.Find(host).Changed();
            appService.RebuildMenu();
        }

        private void BookmarkViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            appService.RebuildMenu();
        }

        /// <summary>
        /// Groups the bookmarks by label with the search filter applied, emits ungrouped hosts as
        /// top-level items and then one submenu per label. Example: A without labels, B labelled x
        /// and C labelled x and y give A first, then submenu x with B and C and submenu y with C.
        /// The iterator is lazy, so hostGroups is only updated as far as a consumer enumerates it.
        /// </summary>
        private System.Collections.IEnumerable CreateMenuItems()
        {
            HostFilter filter = HostFilter.NONE;
            // Whitespace-only search text counts as no search.
            if (!string.IsNullOrWhiteSpace(searchBox.SearchText))
            {
                filter = new BookmarkSearchFilter(searchBox.SearchText);
            }

            var groups = Backing.groups(HostGroups.LABELS, filter, BookmarkSortingComparators.getComparator());

            // Label keys are ordered by the SortedList, and the HashSet collapses a host listed
            // twice under one label.
            var list =
                new SortedList<string, HashSet<Host>>();
            foreach (var group in JavaMap<string, java.util.List>.Select(groups))
            {
                if (!list.TryGetValue(group.Key, out var hostSet))
                {
                    list[group.Key] = hostSet = new HashSet<Host>();
                }

                var hosts = JavaList<Host>.Select(group.Value);
                foreach (var host in hosts)
                {
                    hostSet.Add(host);
                }
            }

            // Hosts without a label sit under the empty key and are ordered by GetSortProperty,
            // not by the comparator handed to Backing.groups.
            if (list.TryGetValue(string.Empty, out var ungrouped))
            {
                foreach (var viewModel in ungrouped
                             .OrderBy(GetSortProperty)
                             .Select(BookmarkViewModels.Find))
                {
                    yield return new HostMenuItem()
                    {
                        ViewModel = viewModel,
                    };
                }
            }

            // Removing the empty key leaves only real label groups for the loop below.
            list.Remove(string.Empty);

            // Starts with every known label; each label still present is removed, and what is left
            // is discarded after the loop.
            var staleLabels = new HashSet<string>(hostGroups.Keys);
            foreach (var group in list)
            {
                var groupViewModel = GetOrCreateHostGroup(group.Key);
                staleLabels.Remove(group.Key);
                // Hosts are cleared and refilled so the group follows the current search and
                // membership.
                groupViewModel.Hosts.Clear();

                // Each group submenu opens with Connect, Disconnect and a separator, followed by
                // its hosts.
                var item = new HostGroupMenuItem()
                {
                    DataContext = groupViewModel,
                    Items =
                    {
                        new MenuItem()
                            { Header = ConnectionStrings.Connect, Command = groupViewModel.ConnectCommand },
                        new MenuItem()
                            { Header = MainStrings.Disconnect, Command = groupViewModel.DisconnectCommand },
                        new Separator()
                    }
                };
                foreach (var viewModel in group.Value
                             .OrderBy(GetSortProperty)
                             .Select(BookmarkViewModels.Find))
                {
                    groupViewModel.Hosts.Add(viewModel);
                    item.Items.Add(new HostMenuItem()
                    {
                        ViewModel = viewModel,
                    });
                }

                yield return item;
            }

            // Groups whose label no bookmark listed here carries any more are dropped.
            foreach (var stale in staleLabels)
            {
                hostGroups.Remove(stale);
            }
        }

        private HostGroupViewModel GetOrCreateHostGroup(string key)
        {
            if (!TryGetHostGroup(key, out var groupViewModel))
            {
                hostGroups[key] = groupViewModel = new HostGroupViewModel(key);
            }

            return groupViewModel;
        }

        /// <summary>
        /// Maps sortService.SortProperty to a host field; any value other than nickname, hostname
        /// or protocol throws NotSupportedException.
        /// </summary>
        private string GetSortProperty(Host host)
        {
            switch (sortService.SortProperty)
            {
                case "nickname":
                    return host.getNickname();
                case "hostname":
                    return host.getHostname();
                case "protocol":
                    return host.getProtocol().getIdentifier();
                default:
                    throw new NotSupportedException();
            }
        }

        private void NewConnectionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ((IAppService)App).NewBookmark();
        }

        private void SearchBox_Click(object sender, RoutedEventArgs e)
        {
            searchLimit.Invoke(false, true);
        }

        private void SearchBox_TextChanged(object sender, RoutedEventArgs e)
        {
            searchLimit.Invoke();
        }

        private bool TryGetHostGroup(string key, out HostGroupViewModel groupViewModel)
        {
            return hostGroups.TryGetValue(key, out groupViewModel);
        }
    }
}
