/*
 * Returns the connection-profile texts from the "Profiles" table. It hands back the English key
 * when the inherited locale is null or gives no translation.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    public class ProfilesStrings : Strings {

        public static string ConnectionProfiles {
            get { return Localize("Connection Profiles"); }
        }

        /// <summary>
        /// "Text Cell" is looked up like any other key. Without a translation, "Text Cell" itself
        /// is returned.
        /// </summary>
        public static string TextCell {
            get { return Localize("Text Cell"); }
        }

        public static string Profiles {
            get { return Localize("Profiles"); }
        }

        public static string InstallAdditionalConnectionProfilesFromDifferentServiceProviders {
            get { return Localize("Install additional connection profiles from different service providers."); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Profiles") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
