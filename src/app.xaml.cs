/*
 * Runs the tray application. It builds one dependency-injection container, hands it to Splat so
 * every part resolves services through GetInstance, and then runs a fixed startup sequence:
 * preferences, protocols, bookmarks, sync, history, license, updater, mount restore, and
 * registration for inter-process calls. After startup it serves requests from other processes:
 * URLs carrying OAuth codes, license, profile and bookmark files, quick-connect URLs, and property
 * reads and writes. It builds the tray menu lazily through a callback enumerable that startupLock
 * gates. On exit it tears services down in a set order while keeping the dispatcher pumping during
 * unmount.
 */
namespace ch.iterate.mountainduck.windows
{
    using ch.cyberduck.core;
    using ch.cyberduck.core.aquaticprime;
    using ch.cyberduck.core.ctera;
    using ch.cyberduck.core.exception;
    using ch.cyberduck.core.notification;
    using ch.cyberduck.core.oauth;
    using ch.cyberduck.core.preferences;
    using ch.cyberduck.core.profiles;
    using ch.cyberduck.core.sftp.openssh;
    using ch.cyberduck.core.threading;
    using ch.cyberduck.core.updater;
    using ch.iterate.mountainduck.bookmarks;
    using ch.iterate.mountainduck.core.Fs;
    using ch.iterate.mountainduck.fs;
    using ch.iterate.mountainduck.nativity;
    using ch.iterate.mountainduck.registration;
    using ch.iterate.mountainduck.service;
    using ch.iterate.mountainduck.updater;
    using ch.iterate.mountainduck.windows.Collections;
    using ch.iterate.mountainduck.windows.Controller;
    using ch.iterate.mountainduck.windows.Controls;
    using ch.iterate.mountainduck.windows.Extensions;
    using ch.iterate.mountainduck.windows.i18n;
    using ch.iterate.mountainduck.windows.Interop;
    using ch.iterate.mountainduck.windows.Reporting;
    using ch.iterate.mountainduck.windows.Services;
    using ch.iterate.mountainduck.windows.Services.AquaticPrime;
    using ch.iterate.mountainduck.windows.Services.Interfaces;
    using ch.iterate.mountainduck.windows.Shell;
    using ch.iterate.mountainduck.windows.Updater;
    using ch.iterate.mountainduck.windows.ViewModels;
    using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
    using ch.iterate.mountainduck.windows.ViewModels.Factories;
    using ch.iterate.mountainduck.windows.Views;
    using com.liferay.nativity.control;
    using java.util;
    using Microsoft.Extensions.DependencyInjection;
    using MountainDuck.Core.Services.Interfaces;
    using MountainDuck.Interfaces;
    using Windows.Win32;
    using Windows.Win32.System.Com;
    using Windows.Win32.UI.Controls;
    using Windows.Win32.UI.WindowsAndMessaging;
    using Application = System.Windows.Application;
    using ContextMenuService = ch.iterate.mountainduck.nativity.ContextMenuService;
    using Preferences = ch.cyberduck.core.preferences.Preferences;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Http;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using Ch.Cyberduck.Core.TaskDialog;
    using Ch.Cyberduck.Core.Preferences;
    using Splat;
    using ReactiveUI;

    using Ch.Cyberduck.Core.Refresh;
    using Ch.Cyberduck.Core.Refresh.Splat;
    using Ch.Cyberduck.Core.Refresh.ViewModels.Dialogs;
    using Ch.Cyberduck.Core.Refresh.Views;
    using Ch.Iterate.Mountainduck.Fs;
    using Ch.Iterate.Mountainduck.Fs.Cbfs;
    using Splat.Microsoft.Extensions.DependencyInjection;
    using Ch.Cyberduck.Core.Refresh.Services;
    using Ch.Cyberduck.Core.Refresh.ViewModels.Preferences.Pages;

    /// <summary>
    /// Entry class to MountainDuck
    /// </summary>
    public partial class App : TrayApplication, IMountainDuckApplication, IAppService
    {
        /// <summary>
        /// The assembly that holds App, resolved once when the type is initialised.
        /// </summary>
        public static Assembly CurrentAssembly { get; } = Assembly.GetAssembly(typeof(App));
        /// <summary>
        /// Shared logger for this class; debug calls are wrapped in isDebugEnabled checks so
        /// message strings are only built when debug logging is on.
        /// </summary>
        public static org.apache.logging.log4j.Logger Logger { get; } = org.apache.logging.log4j.LogManager.getLogger("App");

        public const string SortHostnameProperty = "hostname";
        public const string SortNicknameProperty = "nickname";
        public const string SortProtocolProperty = "protocol";

        // Signal handle to sync app startup with service
        private static System.Threading.Mutex startSignal;

        private readonly AutoResetEvent shutdownLock = new AutoResetEvent(true);
        private readonly ManualResetEventSlim shutdownWaitLock = new ManualResetEventSlim(false);
        /// <summary>
        /// Starts unset and is set near the end of OnStartup, after bookmarks, sync, history,
        /// license, updater and the support package are in place; ContextMenu_Opened builds no menu
        /// until then.
        /// </summary>
        private readonly ManualResetEventSlim startupLock = new ManualResetEventSlim(false);

        /// <summary>
        /// Created in OnStartup around MenuCallback and installed as the tray context menu's
        /// ItemsSource; it is null before OnStartup runs, and MenuChanged asks it to refresh.
        /// </summary>
        private CallbackMenuEnumerable callbackMenu;
        /// <summary>
        /// Static and lazy, so the Controller is looked up in Splat only on first Value access
        /// rather than when the type is initialised, which is before OnStartup has given Splat the
        /// built container.
        /// </summary>
        private static readonly System.Lazy<ch.cyberduck.core.Controller> controller = new System.Lazy<ch.cyberduck.core.Controller>(() => Locator.Current.GetService<ch.cyberduck.core.Controller>());
        /// <summary>
        /// Built in OnStartup from CreateDefaultContainer plus App and its Dispatcher; disposed
        /// near the end of OnExit, after the app's own services have been released.
        /// </summary>
        private ServiceProvider serviceProvider;
        /// <summary>
        /// Assigned only in StartUpdater, whose call is removed from builds without the RELEASE
        /// symbol; MenuCallback leaves the item out of the menu while it is null.
        /// </summary>
        private UpdaterMenuItem updaterMenuItem;
        /// <summary>
        /// Chooses the menu path in BuildMenu: true refreshes the bookmark and history submenus in
        /// place, false asks the callback menu to re-enumerate; MenuCallback and RebuildMenu reset
        /// it to false.
        /// </summary>
        private bool update;

        /// <summary>
        /// Nothing is set up here; all initialisation happens in OnStartup, once WPF has created
        /// the instance.
        /// </summary>
        public App()
        {
        }

        /// <summary>
        /// Another process announced a new instance; this only logs it and changes no state.
        /// </summary>
        void IMountainDuckApplication.NewInstance()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("New Instance from service host");
            }
        }

        bool IMountainDuckApplication.UrlHandler(string uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out Uri result))
            {
                return false;
            }

            // Any URI that matches a redirect form forwards its state and code to the token
            // listeners waiting for that state, even when either value is null.
            if (TryParseOAuthRedirect(result, out string state, out string code))
            {
                if (Logger.isDebugEnabled())
                {
                    Logger.debug($"Notify OAuth with {state}");
                }
                OAuth2TokenListenerRegistry.get().notify(state, code);
                return true;
            }

            // The scheme is compared without regard to case against the core file scheme name, and
            // IsFile must also hold, before the path is touched on disk.
            if (result.Scheme.Equals(ch.cyberduck.core.Scheme.file.name(), StringComparison.OrdinalIgnoreCase) && result.IsFile)
            {
                string path = result.LocalPath;
                if (!File.Exists(path))
                {
                    return false;
                }
                // The extension is upper-cased with the invariant culture, so .duck, .Duck and
                // .DUCK all reach the same case.
                switch (System.IO.Path.GetExtension(path).ToUpperInvariant())
                {
                    case ".MOUNTAINDUCKLICENSE":
                        RegisterLicense(path);
                        break;
                    case ".CYBERDUCKPROFILE":
                        RegisterProfile(path);
                        break;
                    case ".DUCK":
                        OpenBookmark(path);
                        break;
                    default:
                        return false;
                }
                return true;
            }
            return false;
        }

        internal static bool TryParseOAuthRedirect(Uri uri, out string state, out string code)
        {
            state = null;
            code = null;

            if (uri.OriginalString.StartsWith(CteraProtocol.CTERA_REDIRECT_URI))
            {
                NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
                // The CTERA form carries no state, so an empty string is handed on in its place.
                state = string.Empty;
                code = query.Get("ActivationCode");
                return true;
            }

            if (!uri.IsAbsoluteUri)
            {
                return false;
            }

            Uri redirection = uri;
            if (redirection != null)
            {
                // Two forms are accepted: an authority of exactly oauth, or a URI with no
                // recognisable host whose AbsolutePath is exactly oauth with no leading slash.
                if ((redirection.HostNameType == UriHostNameType.Unknown && redirection.AbsolutePath == "oauth")
                    || redirection.Authority == "oauth")
                {
                    NameValueCollection query = HttpUtility.ParseQueryString(redirection.Query);
                    state = query.Get("state");
                    code = query.Get("code");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a .duck file into a Host. A bookmark not yet in the list opens in the editor on
        /// the UI thread without being added here; one that is already in the list, by the
        /// collection's equality, is mounted at once. A file that does not deserialise to a Host is
        /// ignored.
        /// </summary>
        private void OpenBookmark(string path)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Request open bookmark at " + path);
            }
            Serializable deserialized = HostReaderFactory.get().read(LocalFactory.get(path));
            if (deserialized is Host bookmark)
            {
                if (!Bookmarks.Bookmarks.Contains(bookmark))
                {
                    dispatcher.InvokeAsync(delegate { Bookmarks.EditBookmark(bookmark); });
                }
                else
                {
                    Mounts.Mount(bookmark);
                }
            }
        }

        /// <summary>
        /// Shows the current preference value for the given name in an OK-only task dialog. The
        /// dialog is queued with InvokeAsync, so the calling thread is not blocked while it is
        /// open.
        /// </summary>
        void IMountainDuckApplication.QueryProperty(string propertyName)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Request property value {propertyName}");
            }
            dispatcher.InvokeAsync(delegate
            {
                dialog.Show(IntPtr.Zero, false, "Property Query", null, propertyName, preferences.getProperty(propertyName),
                    null, false, TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, null, null, null, false, false, null, null, false, null, false, null, false);
            });
        }

        /// <summary>
        /// Parses the URI into a Host. If a matching bookmark exists, Reveal mounts it if needed
        /// and shows the path. Otherwise credentials are configured for the protocol, the default
        /// path is optionally reset to the protocol's, and the host is added to the bookmarks and
        /// opened in the editor. A parse failure is only logged.
        /// </summary>
        void IMountainDuckApplication.QuickConnect(string uri)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Quick Connect to {uri}");
            }
            try
            {
                Host host = HostParser.parse(uri);
                if (!Reveal(host))
                {
                    host.setCredentials(CredentialsConfiguratorFactory.get(host.getProtocol()).configure(host));
                    if (preferences.getBoolean("bookmark.urlevent.defaultpath.reset"))
                    {
                        host.setDefaultPath(host.getProtocol().getDefaultPath());
                    }
                    Bookmarks.Bookmarks.Add(host);
                    dispatcher.InvokeAsync(delegate { Bookmarks.EditBookmark(host); });
                }
            }
            catch (HostParserException e)
            {
                Logger.error(e);
            }
        }

        /// <summary>
        /// Verifies the key file through a chain of the license itself and an upgrade verifier. On
        /// success the trial registration is dropped, the file is copied by name into the
        /// application support directory, and a thank-you dialog with the entitlement and a help
        /// link is queued on the UI thread. On failure only an error dialog is shown and nothing is
        /// copied.
        /// </summary>
        private void RegisterLicense(string path)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Prepare Register License at {path}");
            }

            Local file = LocalFactory.get(path);
            License license = LicenseFactory.get(file);
            if (new LicenseVerifierChain(new LicenseVerifier[] { license, new UpgradeLicenseVerifier(license) }).verify(new DisabledLicenseVerifierCallback()))
            {
                GetInstance<ITrialService>().unregister();
                file.copy(LocalFactory.get(ch.cyberduck.core.preferences.SupportDirectoryFinderFactory.get().find(), file.getName()));
                dispatcher.InvokeAsync(delegate
                {
                    dialog.Show(
                        IntPtr.Zero, false,
                        preferences.getProperty("application.name"),
                        # pragma warning disable format
                        TaskDialogIcon.License,
                        RegistrationStrings.ThanksForYourPurchase,
                        $@"{license.getEntitlement()} {LicenseStrings.YourRegistrationKeyHasBeenCopiedToTheApplicationSupportFolder}",
                        null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS),
                        null, null, new string[] { LicenseStrings.Continue }, false, false, null,
                        $@"<a href=""{ch.cyberduck.core.ProviderHelpServiceFactory.get().help()}"">{MainStrings.Help}</a>", false, null, false, new TaskDialog.TaskDialogHandler((_, e) =>
                        {
                            // Clicking the help link in the dialog opens it; other dialog
                            // notifications are ignored.
                            if (e is TaskDialogHyperlinkClickedEventArgs args)
                            {
                                args.Open();
                            }
                            return false;
                        }), false);
                    # pragma warning restore format
                });
            }
            else
            {
                dispatcher.InvokeAsync(delegate
                {
                    dialog.Show(
                        IntPtr.Zero, false,
                        preferences.getProperty("application.name"),
                        TaskDialogIcon.Error,
                        LicenseStrings.NotAValidRegistrationKey,
                        LicenseStrings.ThisRegistrationKeyDoesNotAppearToBeValid,
                        null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS),
                        null, null, new string[] { LicenseStrings.Continue }, false, false, null,
                        $@"<a href=""{ch.cyberduck.core.ProviderHelpServiceFactory.get().help()}"">{MainStrings.Help}</a>", false, null, false,
                        new TaskDialog.TaskDialogHandler((_, e) =>
                        {
                            // As in the success dialog, only hyperlink clicks are handled and they
                            // open the help link.
                            if (e is TaskDialogHyperlinkClickedEventArgs args)
                            {
                                args.Open();
                            }
                            return false;
                        }), false);
                });
            }
        }

        /// <summary>
        /// Imports a connection profile file. An unreadable profile (null) or a disabled one is
        /// silently ignored. An enabled profile is registered with the protocol factory, the file
        /// is copied into the profiles folder of the support directory (created first if needed),
        /// and a new bookmark using the profile's default hostname and port is added and opened in
        /// the editor.
        /// </summary>
        private void RegisterProfile(string path)
        {
            Local file = LocalFactory.get(path);
            Protocol profile = ProfileReaderFactory.get().read(file);
            if (profile is null)
            {
                return;
            }
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Importing profile {profile.getName()}");
            }
            if (profile.isEnabled())
            {
                ch.cyberduck.core.ProtocolFactory.get().register(profile);
                // Invoke blocks until the profile list observers on the UI thread have been told,
                // so the list already shows the new profile before a bookmark for it is created
                // below.
                dispatcher.Invoke(new Action(Locator.Current.GetService<ProfileListObserver>().RaiseProfilesChanged));

                Host host = new Host(profile, profile.getDefaultHostname(), profile.getDefaultPort());

                Local profilesFolder = LocalFactory.get(ch.cyberduck.core.preferences.SupportDirectoryFinderFactory.get().find(), preferences.getProperty("profiles.folder.name"));
                // Makes sure the profiles folder exists before the copy below writes into it.
                profilesFolder.mkdir();
                file.copy(LocalFactory.get(profilesFolder, file.getName()));

                Bookmarks.Bookmarks.Add(host);
                dispatcher.InvokeAsync(delegate { Bookmarks.EditBookmark(host); });
            }
        }

        /// <summary>
        /// Writes the value into preferences first and only then queues an OK dialog on the UI
        /// thread that echoes the name and new value.
        /// </summary>
        void IMountainDuckApplication.SetProperty(string propertyName, string value)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Setting property \"{propertyName}\"=\"{value}\"");
            }
            preferences.setProperty(propertyName, value);

            dispatcher.InvokeAsync(delegate
            {
                dialog.Show(IntPtr.Zero, false, "Update Property", null, propertyName, value,
                    null, false, TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, null, null, null, false, false, null, null, false, null, false, null, false);
            });
        }

        /// <summary>
        /// Looks up a stored bookmark matching the host. If it is not mounted, it is mounted and
        /// the path is revealed from the mount callback; if it is mounted, the path is revealed at
        /// once. The target path is the host's default path, or / when that is blank. Returns true
        /// whenever a bookmark was found, whatever the mount or reveal outcome; false means the
        /// caller must create one.
        /// </summary>
        private bool Reveal(Host host)
        {
            Optional existing = Bookmarks.Bookmarks.Source.find(host);
            if (existing.isPresent())
            {
                Host bookmark = (Host)existing.get();
                Filesystem fs = FilesystemMountRegistry.get().get(bookmark);
                string workdir = string.IsNullOrWhiteSpace(host.getDefaultPath()) ? "/" : host.getDefaultPath();
                if (fs == null)
                {
                    // The filesystem is looked up again inside the callback because it did not
                    // exist yet when the mount was requested.
                    Mounts.Mount(bookmark, (mountpoint, select) => Reveal(FilesystemMountRegistry.get().get(bookmark), workdir, bookmark, mountpoint));
                }
                else
                {
                    Reveal(fs, workdir, bookmark, fs.getMountpoint());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a remote directory onto the local mount. Walking up with GetDirectoryName pushes
        /// directory names leaf first, and popping them appends them root first, so for workdir
        /// /a/b the names a and then b are added below the mountpoint. The selection flag comes
        /// from the mount.reveal.url.select preference. A failed reveal is logged as a warning and
        /// returns false.
        /// </summary>
        private bool Reveal(Filesystem fs, string workdir, Host bookmark, Local mountpoint)
        {
            Local target = mountpoint;
            Stack<string> segments = new Stack<string>();
            for (string directory = workdir; System.IO.Path.GetDirectoryName(directory) != directory; directory = System.IO.Path.GetDirectoryName(directory))
            {
                segments.Push(System.IO.Path.GetFileName(directory));
            }
            while (segments.Count > 0)
            {
                target = LocalFactory.get(target, segments.Pop());
            }
            if (!fs.getRevealService().reveal(target, preferences.getBoolean("mount.reveal.url.select")))
            {
                Logger.warn($"Failure revealing path {target} in {fs}");
                return false;
            }
            return true;
        }

        #region IAppService
        /// <summary>
        /// Each property resolves its service again through GetInstance on every read. The
        /// interface-typed ones are registered in CreateDefaultContainer as transient aliases that
        /// forward to singleton controllers, so repeated reads return the same controller.
        /// </summary>
        public IBookmarkService Bookmarks => GetInstance<IBookmarkService>();

        public IHistoryService History => GetInstance<IHistoryService>();

        public IMountService Mounts => GetInstance<IMountService>();

        public PeriodicUpdateChecker Updater => GetInstance<PeriodicUpdateChecker>();

        public PlatformColorProvider PlatformColorProvider => GetInstance<PlatformColorProvider>();

        public IProtocolsService Protocols => GetInstance<IProtocolsService>();

        public ShellHost Shell => GetInstance<ShellHost>();

        public ISortService Sorting => GetInstance<ISortService>();

        public SyncController Sync => GetInstance<SyncController>();

        public TrayController Tray => GetInstance<TrayController>();
        #endregion

        #region DI
        /// <summary>
        /// Static shortcuts resolved through Splat on each access; they depend on the container
        /// that OnStartup builds and registers, and static helpers here use them as well as
        /// instance code.
        /// </summary>
        private static IDialogService dialog => GetInstance<IDialogService>();
        private static IDispatch dispatcher => GetInstance<IDispatch>();
        private static Preferences preferences => GetInstance<Preferences>();

        /// <summary>
        /// Builds the service registrations without building the provider; OnStartup adds App and
        /// its Dispatcher, lets the updater add its own entries, and then builds it. Many
        /// interfaces are registered as transient lambdas that return a concrete singleton, so the
        /// interface and the concrete type share one instance and its state. Entries that ask for
        /// App, Application or the task bar icon only work because OnStartup registers App itself.
        /// </summary>
        public static ServiceCollection CreateDefaultContainer()
        {
            ServiceCollection services = new ServiceCollection();

            // Define scoped lifetime in additional service containers
            services.AddScoped<IServiceProvider>(s => s);
            // The scope factory is exposed as a scoped service, next to the scoped
            // IServiceProvider above.
            services.AddScoped(s => s.GetRequiredService<IServiceScopeFactory>());

            // Register services with Splat
            services.UseMicrosoftDependencyResolver();
            // ReactiveUI is initialised after Splat has been pointed at this collection, so its
            // registrations are added to the same container.
            Splat.Locator.CurrentMutable.InitializeReactiveUI();

            // Transient registrations give a new object on every resolution.
            services.AddTransient<IDispatch, AppDispatcher>();
            services.AddTransient<IPropertyStoreFactory, PropertyStoreFactory<ApplicationSettingsPropertyStore>>();
            services.AddTransient<ISelectFileService, SelectOpenFileDialog>();

            services.AddSingleton<BookmarkController>();
            services.AddSingleton<BookmarkMountController>();
            services.AddSingleton<ContextMenuService>();
            services.AddSingleton<CyberduckImageSource>();
            services.AddSingleton<DefaultFailureDiagnostics>();
            services.AddSingleton<DefaultPathContainerService>();
            services.AddSingleton<DesktopNotificationService>();
            services.AddSingleton<EncodingsProvider>();
            services.AddSingleton<ExplorerNavigateHandler>();
            services.AddSingleton<FileIconService>();
            services.AddSingleton<HistoryController>();
            services.AddSingleton<HostOptionsProvider>();
            services.AddSingleton<IconCache>();
            services.AddSingleton<Images>();
            services.AddSingleton<IMountIconService, MountIconService>();
            services.AddSingleton<LicenseStore>();
            services.AddSingleton<LocalProfilesFinder>();
            services.AddSingleton<MetadataTemplateProvider>();
            services.AddSingleton<MountainDuckImageSource>();
            services.AddSingleton<MountController>();
            services.AddSingleton<NotificationAlertCallback>();
            services.AddSingleton<NotificationRevealService>();
            services.AddSingleton<PasswordStrengthValidator>();
            services.AddSingleton<PeriodicProfilesUpdater>();
            services.AddSingleton<PlatformColorProvider>();
            services.AddSingleton<PreferencesTabService>();
            services.AddSingleton<ProfileListObserver>();
            services.AddSingleton<ProtocolController>();
            services.AddSingleton<RestartHelper>();
            services.AddSingleton<ShellHost>();
            services.AddSingleton<SleepNotifier>();
            services.AddSingleton<SortController>();
            services.AddSingleton<SyncController>();
            services.AddSingleton<SyncOptionListProvider>();
            services.AddSingleton<TaskDialogService>();
            services.AddSingleton<TimezoneProvider>();
            services.AddSingleton<TrayController>();
            services.AddSingleton<TrayNotificationService>();
            services.AddSingleton<TrialController>();
            services.AddSingleton<Win32IconProvider>();
            services.AddSingleton<WinFormsIconProvider>();
            services.AddSingleton<WpfIconProvider>();

            // One NativeController instance serves as the core Controller and, through the
            // forwarding entries below, as the background action, progress and transcript
            // listener.
            services.AddSingleton<ch.cyberduck.core.Controller, NativeController>();
            services.AddSingleton<ICbfsAccessCheckFactory, CbfsAccessCheckFactory>();
            services.AddSingleton<IDriveService, DriveWatcher>();
            services.AddSingleton<IMountIconService, MountIconService>();
            services.AddSingleton<NativityControl, WindowsNativityControl>();
            // This singleton is also handed to PreferencesFactory in OnStartup, so core code that
            // calls PreferencesFactory.get and code that resolves Preferences from the container
            // see the same object.
            services.AddSingleton<Preferences, ApplicationPreferences>();

            // factory methods with dependencies outside of DI
            services.AddTransient<ch.cyberduck.core.threading.BackgroundActionListener>(s => s.GetRequiredService<ch.cyberduck.core.Controller>());
            // Sync status listeners receive the shared SyncController singleton rather than a new
            // object.
            services.AddTransient<BackgroundStatusListener>(s => s.GetRequiredService<SyncController>());
            services.AddTransient<FailureDiagnostics>(s => s.GetRequiredService<DefaultFailureDiagnostics>());
            services.AddTransient<IBookmarkService>(s => s.GetRequiredService<BookmarkController>());
            services.AddTransient<ICbfsSupport>(s => s.GetRequiredService<CbfsSupport>());
            services.AddTransient<IDialogService>(s => s.GetRequiredService<TaskDialogService>());
            services.AddTransient<IHistoryService>(s => s.GetRequiredService<HistoryController>());
            services.AddTransient<IIconProviderImageSource>(s => s.GetRequiredService<MountainDuckImageSource>());
            services.AddTransient<IMountService>(s => s.GetRequiredService<MountController>());
            services.AddTransient<IProtocolsService>(s => s.GetRequiredService<ProtocolController>());
            services.AddTransient<ISortService>(s => s.GetRequiredService<SortController>());
            services.AddTransient<ITrialService>(s => s.GetRequiredService<TrialController>());
            services.AddTransient<PathContainerService>(s => s.GetRequiredService<DefaultPathContainerService>());
            services.AddTransient<PreferencesReader>(s => s.GetRequiredService<Preferences>());
            services.AddTransient<ProfilesUpdater>(s => s.GetRequiredService<PeriodicProfilesUpdater>());
            services.AddTransient<ProgressListener>(s => s.GetRequiredService<ch.cyberduck.core.Controller>());
            services.AddTransient<TranscriptListener>(s => s.GetRequiredService<ch.cyberduck.core.Controller>());
            services.AddTransient<UpdateChecker>(s => s.GetRequiredService<PeriodicUpdateChecker>());
            // The as cast yields null for IAlertService when the resolved AlertCallback does not
            // implement it.
            services.AddTransient(s => (s.GetRequiredService<AlertCallback>() as IAlertService));
            services.AddTransient(s => s.GetRequiredService<IMountService>() as ConnectCallback);

            services.AddTransient<CbfsSupport>();
            services.AddTransient<DiskLetterVolumeService>();

            // factory methods created by SDK or other ch.cyberduck.core classes
            services.AddTransient(c => AlertCallbackFactory.get(c.GetRequiredService<ch.cyberduck.core.Controller>()));
            services.AddTransient(c => LoginCallbackFactory.get(c.GetRequiredService<ch.cyberduck.core.Controller>()));


            // Create dependencies
            services.AddSingleton(c => new OpenSSHPrivateKeyConfigurator(
                 LocalFactory.get(
                     c.GetRequiredService<Preferences>().getProperty("local.user.home"),
                     ".ssh")));
            // These singletons wrap core factory results; each factory is called on first
            // resolution and the object is cached by the container from then on.
            services.AddSingleton(_ => ch.cyberduck.core.local.ApplicationFinderFactory.get());
            services.AddSingleton(_ => ch.cyberduck.core.local.BrowserLauncherFactory.get());
            services.AddSingleton(_ => LocaleFactory.get());
            services.AddSingleton(_ => NotificationServiceFactory.get());
            services.AddSingleton(_ => PasswordStoreFactory.get());
            services.AddSingleton(_ => ProtocolFactory.get());
            // The periodic update checker is bound to the shared Controller; StartUpdater and the
            // Updater property read this instance.
            services.AddSingleton(s => ch.cyberduck.core.updater.PeriodicUpdateCheckerFactory.get(s.GetRequiredService<ch.cyberduck.core.Controller>()));

            // Resolves the WPF Application, which the entry below gets by casting the registered
            // App, and exposes its Dispatcher.
            services.AddTransient(s => s.GetRequiredService<Application>().Dispatcher);

            // These three entries depend on OnStartup registering the running App instance as a
            // singleton before the provider is built.
            services.AddTransient(s => s.GetRequiredService<App>().TaskbarIcon);
            services.AddTransient(s => s.GetRequiredService<App>() as IAppService);
            services.AddTransient(s => s.GetRequiredService<App>() as Application);

            services.AddTransient<ProfilesViewModel>();

            // add standalone window views
            services.AddTransient<PreferencesWindow>();
            // ReactiveUI resolves a view for a view model through IViewFor, so each request
            // creates a new window of the mapped type.
            services.AddTransient<IViewFor<BookmarkViewModel>, BookmarkWindow>();
            services.AddTransient<IViewFor<CopyUrlViewModel>, CopyUrlWindow>();
            services.AddTransient<IViewFor<LoginViewModel>, LoginWindow>();

            // Preferences pages, bookmark volume views and updater views add their own
            // registrations through these helpers.
            Views.Preferences.Services.RegisterPreferencesViews(services);
            Views.BookmarkVolumeViewMixins.Services.RegisterBookmarkVolumeViews(services);
            Views.Updater.Services.RegisterUpdaterViews(services);

            // Factories
            services.AddAutoFactory<IBookmarkViewModelFactory>();
            services.AddAutoFactory<ILoginViewModelFactory>();
            services.AddAutoFactory<IPreferencesViewModelFactory>();
            services.AddAutoFactory<IShellViewModelFactory>();

            // Share prompts get their windows from one factory object kept for the application's
            // lifetime.
            services.AddSingleton<IWindowFactory<PromptShareeViewModel>, PromptShareeWindow.Factory>();

            return services;
        }

        /// <summary>
        /// All lookups in this class go through Splat's current locator, which OnStartup points at
        /// the built service provider.
        /// </summary>
        public static T GetInstance<T>() => Splat.Locator.Current.GetService<T>();
        #endregion

        /// <summary>
        /// Asks the mount service to disconnect every mount; if that is declined or fails, the app
        /// keeps running. Otherwise Shutdown is queued with InvokeAsync, so this call returns
        /// before OnExit starts.
        /// </summary>
        void IAppService.ShutdownApp()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Shutting down app");
            }
            if (!Mounts.TryDisconnectAll())
            {
                if (Logger.isDebugEnabled())
                {
                    Logger.debug("Canceled disconnect all");
                }
                return;
            }
            Dispatcher.InvokeAsync(Shutdown);
        }

        /// <summary>
        /// Runs the teardown in a fixed order: the menu is disabled, preferences saved, the
        /// Explorer handler and sync released, updater and Nativity stopped, mounts unmounted while
        /// the UI keeps pumping, the remaining services disposed, notification listeners removed,
        /// the container disposed, and temporary file services shut down last.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // Disposes the given object on a worker thread while a nested dispatcher frame keeps
            // processing UI messages, so dialogs or callbacks raised during unmount can still run
            // on the UI thread while OnExit waits.
            void Unmount(object disposable)
            {
                DispatcherFrame frame = new DispatcherFrame();
                // LongRunning asks for a dedicated thread instead of a pool thread for the unmount
                // work.
                Task.Factory.StartNew(
                    d =>
                    {
                        try
                        {
                            SafeReleaseDispose(d);
                        }
                        catch (System.Exception ex)
                        {
                            Logger.error("Unmount on exit", ex);
                        }
                        finally
                        {
                            // Clearing Continue in finally ends the nested frame whether disposal
                            // succeeded or threw, so PushFrame below always returns.
                            frame.Continue = false;
                        }
                    },
                    disposable, TaskCreationOptions.LongRunning);
                // Blocks here, while still processing dispatcher messages, until the task clears
                // frame.Continue.
                Dispatcher.PushFrame(frame);
            }

            if (Logger.isDebugEnabled())
            {
                Logger.debug("Last Chance, Shutdown");
            }

            // disable UI to signal quitting
            ContextMenu contextMenu = TaskbarIcon.ContextMenu;
            // The menu may be missing if startup did not reach installing it, so it is checked
            // before being disabled.
            if (contextMenu != null)
            {
                contextMenu.IsEnabled = false;
            }

            // Save Preferences
            try
            {
                // Preferences are saved before any service is disposed; a failure is logged as
                // fatal and the remaining teardown still runs.
                GetInstance<Preferences>().save();
            }
            catch (System.Exception ex)
            {
                Logger.fatal("Could not save preferences", ex);
            }

            // Removing event handler, can not cancel explorer shutdown
            SafeReleaseDispose(GetInstance<ExplorerNavigateHandler>());

            // Sync is released before the updater and mounts; SafeReleaseDispose does nothing when
            // the object is not disposable.
            SafeReleaseDispose(Sync);

            // Unregister updater, as foreground update invokes Shutdown
            Updater?.unregister();

            // Disconnects the Nativity control before the mounts are released.
            GetInstance<NativityControl>().disconnect();

            // Unmount all, wait with UI run with dispatcher running
            // Can not use a new IAppService.ShutdownApp here, because WinFormsOptionsDialog pushes frame and thus would invoke another Shutdown
            Unmount(Mounts);

            // Dispose tray icon, before quitting App 
            SafeReleaseDispose(Tray);
            // Bookmarks, protocols, history and sorting are released after the tray, each only if
            // it implements IDisposable.
            SafeReleaseDispose(Bookmarks);
            SafeReleaseDispose(Protocols);
            SafeReleaseDispose(History);
            SafeReleaseDispose(Sorting);

            // Unregister listeners
            GetInstance<NotificationService>().unregister();

            // Disposing the provider also disposes the disposable objects the container created
            // and still owns.
            serviceProvider.Dispose();

            if (Logger.isDebugEnabled())
            {
                Logger.debug("Shutdown temporary file service factory");
            }
            // The factory result may be null, hence the null-conditional call; the cache-directory
            // temporary file service is then shut down separately.
            ch.cyberduck.core.local.TemporaryFileServiceFactory.get()?.shutdown();
            (new CacheDirectoryTemporaryFileService()).shutdown();
        }

        /// <summary>
        /// The session-ending event is cancelled and Shutdown is queued on the dispatcher instead,
        /// so the app leaves through OnExit and its ordered teardown rather than being cut off.
        /// </summary>
        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            if (Logger.isInfoEnabled())
            {
                Logger.info($@"Shutting down. Reason: {e.ReasonSessionEnding}");
            }
            Dispatcher.InvokeAsync(Shutdown);
            e.Cancel = true;
        }

        /// <summary>
        /// Static entry method as invoked from main method
        /// </summary>
        public static void Main(System.Threading.Mutex startSignal)
        {
            // Keeps the mutex in a static field before handing control to the parameterless Main.
            App.startSignal = startSignal;
            Main();
        }

        /// <summary>
        /// Creates a new bookmark. When both the add and edit menu preferences are on, it opens in
        /// the editor without being stored here. Otherwise it is mounted at once and added to the
        /// bookmark list only inside the mount callback, which also reveals the mountpoint.
        /// </summary>
        void IAppService.NewBookmark()
        {
            var p = GetInstance<ch.cyberduck.core.preferences.Preferences>();
            var host = Bookmarks.CreateBookmark();
            if (p.getBoolean("menu.bookmark.add.enable") && p.getBoolean("menu.bookmark.edit.enable"))
            {
                Bookmarks.EditBookmark(host);
            }
            else
            {
                Mounts.Mount(host, (mountpoint, select) =>
                {
                    Bookmarks.Bookmarks.Add(host);
                    return new PreferenceRevealService().reveal(mountpoint, select);
                });
            }
        }

        /// <summary>
        /// Menu rebuilding touches WPF controls, so calls from other threads are marshalled with a
        /// blocking Invoke to the UI thread.
        /// </summary>
        void IAppService.RebuildMenu()
        {
            if (Dispatcher.CheckAccess())
            {
                RebuildMenu();
            }
            else
            {
                Dispatcher.Invoke(new Action(RebuildMenu));
            }
        }

        /// <summary>
        /// Order matters here: the container must be built and handed to Splat before any
        /// GetInstance call, and preferences must be set in PreferencesFactory before anything
        /// reads them. Bookmarks are loaded before sync is enabled. startupLock is set only after
        /// license, migration, updater and support-package steps, and the inter-process
        /// registration comes after mounts are restored and the untitled bookmark is offered.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // The handler is only attached when no debugger is present, so under a debugger
            // unhandled exceptions reach the debugger instead of the crash dialog.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            }

            // App itself and its Dispatcher are added as singletons here because several container
            // entries resolve them; the updater registrations are added before the provider is
            // built.
            serviceProvider = WizardUpdateChecker.RegisterUpdater(CreateDefaultContainer()
                    .AddSingleton(this)
                    .AddSingleton(Dispatcher))
                    .BuildServiceProvider();

            // From here on GetInstance and the DI shortcut properties resolve from this provider.
            serviceProvider.UseMicrosoftDependencyResolver();

            // Core code reads preferences through PreferencesFactory, so the container's
            // Preferences singleton is installed there before the version log line and the locale
            // wrapper use it.
            ch.cyberduck.core.preferences.PreferencesFactory.set(serviceProvider.GetService<Preferences>());
            if (Logger.isInfoEnabled())
            {
                Logger.info($"Using core version {new Preferences.Version()}");
            }
            // Wraps the current locale in DefaultsProxyLocale and installs the wrapper as the
            // locale.
            LocaleFactory.set(new DefaultsProxyLocale(LocaleFactory.get()));
            base.OnStartup(e);

            Protocols.Register();

            if (Logger.isDebugEnabled())
            {
                Logger.debug("Starting new Instance");
            }

            // The menu's items come from MenuCallback; MenuChanged later asks this wrapper to
            // refresh.
            callbackMenu = new CallbackMenuEnumerable(MenuCallback);
            TaskbarIcon.ContextMenu.ItemsSource = callbackMenu;

            // The result is discarded; resolving the singleton creates it here, and OnExit
            // releases it.
            GetInstance<ExplorerNavigateHandler>();

            if (Ch.Cyberduck.Core.Utils.IsRunningAsUWP)
            {
                // ShellHost is created eagerly only when running as a UWP package; otherwise it is
                // created on first use.
                serviceProvider.GetRequiredService<ShellHost>();
            }

            // The icon service gets a listener built around the sync controller.
            GetInstance<FileIconService>().withListener(new MountRegistryBackgroundStatusListener(Sync));

            // Load and connect bookmarks
            Bookmarks.Load();

            // Create Mount Thumbnail in Explorer
            GetInstance<BookmarkMountController>();

            // Enable Sync
            Sync.Enable();

            // A higher level indicates that this process should be terminated earlier in the shutdown sequence.
            PInvoke.SetProcessShutdownParameters(0x100u, 0);

            // Initialize Custom URL Scheme
            Protocols.SetDefaultHandlers();

            // History is loaded after bookmarks and sync are up.
            History.Load();

            // Finds an installed license; it is passed to the trial service below.
            License license = LicenseFactory.find();

            // The call below is removed in builds without the RELEASE symbol.
            RegisterTrial(license);

            // Each migration or import step runs only when its preference is set; the two
            // connect-mode migrations work on the bookmark source.
            if (preferences.getBoolean("bookmark.migrate.enable"))
            {
                new DefaultConnectModeMigrator(Arrays.asList(ConnectMode.online, ConnectMode.selective)).migrate(Bookmarks.Bookmarks.Source);
            }

            if (preferences.getBoolean("bookmark.migrate.unsupported.enable"))
            {
                new UnsupportedConnectModeMigrator().migrate(Bookmarks.Bookmarks.Source);
            }

            if (preferences.getBoolean("bookmark.importer.enable"))
            {
                ThirdpartyBookmarkImporter.Import();
            }

            // Both calls run before startupLock is set, so the updater menu item exists before the
            // first menu build.
            StartUpdater();
            SetupSupportPackage();

            // From this point opening the tray menu builds its contents.
            startupLock.Set();

            // Revealing on notifications is enabled only after startup is signalled.
            GetInstance<NotificationService>().addListener(GetInstance<NotificationRevealService>());

            // Previously mounted bookmarks are mounted again.
            Mounts.Restore();

            // Starts the sleep notifier.
            GetInstance<SleepNotifier>().Start();

            // With no bookmarks at all and the browser.open.untitled preference set, the user is
            // offered a new bookmark straight away.
            if (Bookmarks.Bookmarks.Count == 0)
            {
                if (preferences.getBoolean("browser.open.untitled"))
                {
                    (this as IAppService).NewBookmark();
                }
            }
            // Registering in the Running Object Table comes last, so other processes can only find
            // this instance after the startup steps above have run.
            SetupIPC();

            // The first start's arguments are handed on as a later start's are.
            if (e.Args.Length > 0)
            {
                Program.HandOver(this, e.Args);
            }
        }

        /// <summary>
        /// Disposes the value only when it implements IDisposable; null and non-disposable values
        /// are ignored.
        /// </summary>
        private static void SafeReleaseDispose(object value)
        {
            if (value is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Picks between refreshing the existing bookmark and history submenus and rebuilding the
        /// whole menu from MenuCallback.
        /// </summary>
        private void BuildMenu()
        {
            if (update)
            {
                UpdateMenu();
            }
            else
            {
                MenuChanged();
            }
        }

        /// <summary>
        /// Reports the disconnect result as an integer: 1 when every mount was disconnected, 0
        /// otherwise.
        /// </summary>
        private int CanShutdownCallback()
        {
            return Convert.ToInt32(Mounts.TryDisconnectAll());
        }

        /// <summary>
        /// Menus opened before startupLock is set, or raised by a sender that is not an
        /// ItemsControl, are left as they are.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (startupLock.IsSet && sender is ItemsControl)
            {
                BuildMenu();
            }
        }

        /// <summary>
        /// Writes a crash report into the CrashReporter folder of the support directory, named by
        /// the current time in ticks with a .txt extension. The user is then asked whether to send
        /// it, and when the dialog's button result equals the default MESSAGEBOX_RESULT value the
        /// report is posted as multipart form data. This handler runs for any exception that
        /// reaches the app domain.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception)e.ExceptionObject;

            ExceptionReportInfo info = new ExceptionReportInfo
            {
                MainException = exception,
                AppName = GetInstance<Preferences>().getProperty("application.name"),
            };
            ExceptionReport report = ExceptionReportGenerator.CreateExceptionReport(info);

            string crashReportDirectory = System.IO.Path.Combine(ch.cyberduck.core.preferences.SupportDirectoryFinderFactory.get().find().getAbsolute(), "CrashReporter");
            Directory.CreateDirectory(crashReportDirectory);
            File.WriteAllText(System.IO.Path.Combine(
                crashReportDirectory,
                DateTime.Now.Ticks.ToString() + ".txt"),
                report.ToString());

            // The localized text uses %@ as its placeholder; it is replaced with {0} so
            // string.Format can insert the application name.
            string message = string.Format(CrashStrings.TheApplicationHasRecentlyCrashedToHelpImproveItYouCanSendTheCrashLogToTheAuthor.Replace("%@", "{0}"), info.AppName);
            if (dialog.Show(IntPtr.Zero, false, CrashStrings.DoYouWantToReportTheLastCrash, TaskDialogIcon.Warning,
                CrashStrings.DoYouWantToReportTheLastCrash,
                message, null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS),
                null, null, new string[] { CrashStrings.Send, CrashStrings.DontSend }, false, false, null, null, false, null, false, null, false).Button == default(MESSAGEBOX_RESULT))
            {
                string crashReportURL = PreferencesFactory.get().getProperty("website.crash");
                // The query carries the revision and OS version, giving for example website.crash
                // followed by ?revision=R&os=V, where R is the application.revision preference and
                // V is Environment.OSVersion.
                crashReportURL += $@"?revision={GetInstance<Preferences>().getProperty("application.revision")}&os={Environment.OSVersion}";

                MultipartFormDataContent crashLogContent = new MultipartFormDataContent();
                crashLogContent.Add(new StringContent(report.ToString()), "crashlog");

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(GetInstance<Preferences>().getProperty("application.name") + "/" + GetInstance<Preferences>().getProperty("application.revision"));
                    // The post blocks on Result, so the handler returns only after the upload
                    // finishes or throws.
                    HttpResponseMessage response = httpClient.PostAsync(crashReportURL, crashLogContent).Result;
                }
            }
        }

        /// <summary>
        /// An iterator, so it runs each time the menu enumerates it and resets update then. The
        /// order is the sync menu and a separator when sync is available, the bookmarks, a
        /// separator and history when menu.history.enable is set, a separator, the updater item
        /// when it exists, and last the tray menu. The local preferences variable hides the static
        /// property of the same name.
        /// </summary>
        private IEnumerable MenuCallback()
        {
            update = false;
            ch.cyberduck.core.preferences.Preferences preferences = ch.cyberduck.core.preferences.PreferencesFactory.get();

            if (Sync.IsAvailable)
            {
                yield return Sync.Menu();
                yield return new Separator();
            }

            yield return Bookmarks.Menu();

            if (preferences.getBoolean("menu.history.enable"))
            {
                yield return new Separator();
                yield return History.Menu();
            }

            yield return new Separator();

            if (updaterMenuItem != null)
            {
                yield return updaterMenuItem;
            }

            yield return Tray.Menu();
        }

        /// <summary>
        /// Refreshes the callback menu on the UI thread; from another thread it calls itself once
        /// through a blocking Invoke.
        /// </summary>
        private void MenuChanged()
        {
            if (Dispatcher.CheckAccess())
            {
                callbackMenu.Changed();
            }
            else
            {
                Dispatcher.Invoke(new Action(MenuChanged));
            }
        }

        /// <summary>
        /// Clearing update first makes BuildMenu take the full rebuild path.
        /// </summary>
        private void RebuildMenu()
        {
            update = false;
            BuildMenu();
        }

        /// <summary>
        /// Only compiled into calls in builds that define RELEASE; elsewhere the trial service is
        /// never told about the license.
        /// </summary>
        [Conditional("RELEASE")]
        private void RegisterTrial(License license)
        {
            GetInstance<ITrialService>().register(license);
        }

        /// <summary>
        /// Runs setup of the CBFS support package only when RequiresUpdate reports it is needed.
        /// Any exception is logged at debug level only, so startup carries on without it.
        /// </summary>
        private void SetupSupportPackage()
        {
            try
            {
                CbfsSupport cbfsSupport = GetInstance<CbfsSupport>();

                if (cbfsSupport.RequiresUpdate())
                {
                    cbfsSupport.Setup(false);
                }
            }
            catch (Exception e)
            {
                if (Logger.isDebugEnabled())
                {
                    Logger.debug("Installing Support package", e);
                }
            }
        }

        /// <summary>
        /// Registers this App in the COM Running Object Table under the moniker from
        /// Program.AppMoniker, so other processes can find it. Failing to get the table, create the
        /// moniker or register each logs a warning and leaves the app running without this
        /// registration.
        /// </summary>
        private void SetupIPC()
        {
            // com registration
            global::Windows.Win32.Foundation.HRESULT hr = PInvoke.GetRunningObjectTable(0, out IRunningObjectTable rot);
            if (!hr.Succeeded)
            {
                int errorCode = hr.Value;
                // The HRESULT is turned into an exception with the current stack trace so the
                // warning carries both the error and where it happened.
                Logger.warn("Retrieve RunningObjectTable", ExceptionDispatchInfo.SetCurrentStackTrace(Marshal.GetExceptionForHR(errorCode)));
                return;
            }

            IMoniker moniker;
            try
            {
                moniker = Program.AppMoniker();
            }
            catch (System.Exception e)
            {
                Logger.warn("Creating moniker", e);
                return;
            }

            try
            {
                uint cookie;
                rot.Register(default, this, moniker, out cookie);
            }
            catch (System.Exception e)
            {
                Logger.warn("Register moniker", e);
            }
        }

        /// <summary>
        /// Queues Shutdown with InvokeAsync, so the updater's request returns before OnExit runs.
        /// </summary>
        private void ShutdownRequestCallback()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Shutdown Request by Updater");
            }
            // Shutdown before installing update
            Dispatcher.InvokeAsync(Shutdown);
        }

        /// <summary>
        /// Only called in RELEASE builds. Handlers are added in order: the menu item (also kept in
        /// updaterMenuItem for the tray menu), desktop notification, sync pause and preference
        /// saving. An immediate check and the periodic schedule start only when update.check is on
        /// and hasUpdatePrivileges is true; the handlers are added either way.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartUpdater()
        {
            Preferences p = PreferencesFactory.get();

            PeriodicUpdateChecker checker = Updater;
            checker.addHandler(updaterMenuItem = new UpdaterMenuItem(checker));
            checker.addHandler(new NotificationServiceUpdateHandler(GetInstance<NotificationService>(), checker));
            checker.addHandler(new PauseSyncUpdateHandler());
            checker.addHandler(new SavePreferencesUpdateHandler(p));

            if (p.getBoolean("update.check") && checker.hasUpdatePrivileges())
            {
                checker.check(true);
                checker.register();
            }
        }

        /// <summary>
        /// Refreshes the bookmark and history submenus in place instead of re-enumerating
        /// MenuCallback.
        /// </summary>
        private void UpdateMenu()
        {
            Bookmarks.UpdateMenu();
            History.UpdateMenu();
        }

        /// <summary>
        /// A protocol using the file scheme with the identifier file and an empty description.
        /// </summary>
        private sealed class DisabledProtocol : AbstractProtocol
        {
            public override string getDescription()
            {
                return string.Empty;
            }

            public override string getIdentifier()
            {
                return "file";
            }

            public override Scheme getScheme()
            {
                return Scheme.file;
            }
        }
    }
}
