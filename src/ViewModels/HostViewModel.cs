using System.Windows.Media;
using Ch.Cyberduck.Core.Refresh.Services;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.windows.Controller;
using ch.iterate.mountainduck.windows.Services;
using ch.iterate.mountainduck.windows.Services.Interfaces;

namespace ch.iterate.mountainduck.windows.ViewModels
{
    /// <summary>
    /// Menu entry of one host, either a saved bookmark or a history entry. Connect is offered while
    /// not mounted, disconnect and reveal while mounted; editing and deleting only for bookmarks.
    /// Changed re-reads every property, for example after the mount state changed.
    /// </summary>
    public class HostViewModel : NotifyBase
    {
        private readonly bool bookmark;
        private Command connectCommand;
        private Command deleteCommand;
        private Command disconnectCommand;
        private Command editCommand;
        private Command revealCommand;
        private Command terminalCommand;

        public HostViewModel(Host host, bool bookmark)
        {
            Host = host;
            this.bookmark = bookmark;
        }

        public bool CanConnect => !IsMounted;

        public bool CanDelete => bookmark && !IsMounted && Preferences.getBoolean("menu.bookmark.edit.enable");

        public bool CanEdit => bookmark && Preferences.getBoolean("menu.bookmark.edit.enable");

        public bool CanTerminal => Host.getProtocol().getType() == Protocol.Type.sftp;

        public Command ConnectCommand => connectCommand ??= new Command(() => Mounts.Mount(Host));

        public Command DeleteCommand => deleteCommand ??= new Command(() => App.GetInstance<IBookmarkService>().DeleteBookmark(Host));

        /// <summary>
        /// Asks first when the host's "browser.disconnect.confirm" is set, then unmounts keeping
        /// the bookmark.
        /// </summary>
        public Command DisconnectCommand => disconnectCommand ??= new Command(() =>
        {
            ConnectCallback callback = App.GetInstance<ConnectCallback>();
            if (HostPreferencesFactory.get(Host).getBoolean("browser.disconnect.confirm"))
            {
                callback = new MountController.PromptConnectCallback(callback, App.GetInstance<IDialogService>());
            }
            callback.disconnect(Host);
        });

        public Command EditCommand => editCommand ??= new Command(() => App.GetInstance<IBookmarkService>().EditBookmark(Host));

        public Host Host { get; }

        public ImageSource Icon => App.GetInstance<WpfIconProvider>().GetResource(Host.getProtocol().disk(), BookmarkMenuIconSizeProvider.Instance.ProtocolIconSize);

        public bool IsMounted => Mounts.IsMounted(Host);

        public string Name => BookmarkNameProvider.toString(Host);

        public Command RevealCommand => revealCommand ??= new Command(() => Mounts.Reveal(Host));

        public Command TerminalCommand => terminalCommand ??= new Command(() => Mounts.Terminal(Host));

        private static IMountService Mounts => App.GetInstance<IMountService>();

        public void Changed()
        {
            NotifyAll();
        }

        /// <summary>
        /// Also equal to the host it shows, so an entry can be found by its host.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Host host ? Host.Equals(host) : base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Host.GetHashCode();
        }
    }
}
