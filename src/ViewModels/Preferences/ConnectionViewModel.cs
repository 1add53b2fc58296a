/*
 * Connection page of the preferences: every property reads its key from the store on each get, so
 * the page shows the stored value, and writes through Set, which stores the value as text and
 * raises the change for that same property.
 */
using System.Reactive;
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    public class ConnectionViewModel : PreferencesPageViewModel
    {
        public ConnectionViewModel(ch.cyberduck.core.preferences.Preferences preferences) : base(preferences)
        {
            // Opens the Windows proxy settings page through its ms-settings URI; this page itself
            // only switches the system proxy on or off.
            ChangeSettingsCommand = ReactiveCommand.Create(() => { BrowserLauncherFactory.get().open("ms-settings:network-proxy"); });
            // The log goes to the support folder, which is opened.
            ShowLogCommand = ReactiveCommand.Create(() => { BrowserLauncherFactory.get().open(SupportDirectoryFinderFactory.get().find().getAbsolute()); });
        }

        public ReactiveCommand<Unit, Unit> ChangeSettingsCommand { get; }

        public bool ConfirmDisconnect
        {
            get { return Preferences.getBoolean("browser.disconnect.confirm"); }
            set { Set("browser.disconnect.confirm", value); }
        }

        public bool DebugLogging
        {
            // Only the exact text "debug" reads as on; any other stored level reads as off, and
            // switching off writes "info" rather than restoring the earlier level.
            get { return "debug".Equals(Preferences.getProperty("logging")); }
            set { Set("logging", value ? "debug" : "info"); }
        }

        public ProtocolViewModel DefaultProtocol
        {
            // Builds a new item on each get; ProtocolViewModel compares by protocol, so it still
            // matches the item in the selection list.
            get { return new ProtocolViewModel(ProtocolFactory.get().forName(Preferences.getProperty("connection.protocol.default"))); }
            set
            {
                // A null selection leaves the stored default protocol as it is.
                if (value != null)
                {
                    Set("connection.protocol.default", value.Protocol.getIdentifier());
                }
            }
        }

        public int DelaySeconds
        {
            get { return Preferences.getInteger("connection.retry.delay"); }
            set { Set("connection.retry.delay", value); }
        }

        public int NumberOfRetries
        {
            get { return Preferences.getInteger("connection.retry"); }
            set { Set("connection.retry", value); }
        }

        /// <summary>
        /// Kept apart from the number of retries, so switching it off keeps that number.
        /// </summary>
        public bool RepeatFailed
        {
            get { return Preferences.getBoolean("connection.retry.enable"); }
            set { Set("connection.retry.enable", value); }
        }

        public ReactiveCommand<Unit, Unit> ShowLogCommand { get; }

        public int TimeoutSeconds
        {
            get { return Preferences.getInteger("connection.timeout.seconds"); }
            set { Set("connection.timeout.seconds", value); }
        }

        public bool UseKeychain
        {
            get { return Preferences.getBoolean("connection.login.keychain"); }
            set { Set("connection.login.keychain", value); }
        }

        /// <summary>
        /// Only the on/off switch is kept here; the proxy details are edited on the page that
        /// ChangeSettingsCommand opens.
        /// </summary>
        public bool UseSystemProxy
        {
            get { return Preferences.getBoolean("connection.proxy.enable"); }
            set { Set("connection.proxy.enable", value); }
        }
    }
}
