/*
 * Gives menu and connection-field labels from the "Main" table, each looked up again in the
 * current locale on every read.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Menu labels from the "Main" table.
    /// </summary>
    public class MainStrings : Strings {

        public static string Copy {
            get { return Localize("Copy"); }
        }

        /// <summary>
        /// Uses the same key as LocalizableStrings.Disconnect but reads the "Main" table, so the
        /// two can translate differently.
        /// </summary>
        public static string Disconnect {
            get { return Localize("Disconnect"); }
        }

        public static string Help {
            get { return Localize("Help"); }
        }

        public static string Hostname {
            get { return Localize("Hostname"); }
        }

        public static string Nickname {
            get { return Localize("Nickname"); }
        }

        public static string OpenConnection {
            get { return Localize("Open Connection"); }
        }

        public static string Preferences {
            get { return Localize("Preferences"); }
        }

        public static string Protocol {
            get { return Localize("Protocol"); }
        }

        public static string SortBy {
            get { return Localize("Sort By"); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Main") ?? localize;


        /// <summary>
        /// Redeclared so that the translated template comes from "Main". The inherited static
        /// overload would call Strings.Localize and read the "Localizable" table instead.
        /// </summary>
        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
