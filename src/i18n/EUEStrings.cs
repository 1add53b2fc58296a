/*
 * Maps quota-limit and trash-count keys to display text from the "EUE" table. The keys are
 * upper-case identifiers, not sentences. Without a translation the caller therefore gets the
 * identifier itself, for example "LIMIT_MAX_CONTENT_SIZE".
 */
namespace ch.iterate.mountainduck.windows.i18n {

    public class EUEStrings : Strings {

        public static string LIMITMAXCONTENTSIZE {
            get { return Localize("LIMIT_MAX_CONTENT_SIZE"); }
        }

        public static string LIMITMAXTRAFFICUPLOAD {
            get { return Localize("LIMIT_MAX_TRAFFIC_UPLOAD"); }
        }

        public static string LIMITMAXTRAFFICGUEST {
            get { return Localize("LIMIT_MAX_TRAFFIC_GUEST"); }
        }

        public static string LIMITMAXRESOURCECOUNT {
            get { return Localize("LIMIT_MAX_RESOURCE_COUNT"); }
        }

        public static string LIMITMAXTRAFFICDOWNLOAD {
            get { return Localize("LIMIT_MAX_TRAFFIC_DOWNLOAD"); }
        }

        public static string LIMITMAXFOLDERCOUNT {
            get { return Localize("LIMIT_MAX_FOLDER_COUNT"); }
        }

        public static string LIMITMAXRESOURCESIZE {
            get { return Localize("LIMIT_MAX_RESOURCE_SIZE"); }
        }

        public static string TOTALRESOURCESINTRASH {
            get { return Localize("TOTAL_RESOURCES_IN_TRASH"); }
        }

        /// <summary>
        /// The null-conditional makes a missing locale produce null, and ?? then returns the
        /// identifier. Passing "EUE" keeps these keys apart from entries in the other tables.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "EUE") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
