/*
 * Cryptomator page of the preferences: two checkboxes, each read from its own key on every get and
 * written back through Set, which raises the change for the same property.
 */
namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    public class CryptomatorViewModel : PreferencesPageViewModel
    {
        public CryptomatorViewModel(ch.cyberduck.core.preferences.Preferences preferences) : base(preferences)
        {
        }

        public bool AutoDetect
        {
            get { return Preferences.getBoolean("cryptomator.vault.autodetect"); }
            set { Set("cryptomator.vault.autodetect", value); }
        }

        public bool UseKeychain
        {
            get { return Preferences.getBoolean("cryptomator.vault.keychain"); }
            set { Set("cryptomator.vault.keychain", value); }
        }
    }
}
