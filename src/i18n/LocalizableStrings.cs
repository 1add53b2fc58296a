/*
 * Gives general labels. Each property looks up its English key in the "Localizable" table of the
 * locale that is current when it is read, so no value is kept and a later change of locale shows
 * on the next read.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// General labels from the "Localizable" table.
    /// </summary>
    public class LocalizableStrings : Strings {

        public static string ClearMenu {
            get { return Localize("Clear Menu"); }
        }

        public static string Default {
            get { return Localize("Default"); }
        }

        public static string Delete {
            get { return Localize("Delete"); }
        }

        public static string DeleteBookmark {
            get { return Localize("Delete Bookmark"); }
        }

        public static string Disconnect {
            get { return Localize("Disconnect"); }
        }

        public static string DisconnectFromP1 {
            // Returns the template with its {0} still in it, so it must be formatted through
            // Localize("Disconnect from {0}", name) or string.Format. For example, the name "host"
            // with no translation gives "Disconnect from host".
            get { return Localize("Disconnect from {0}"); }
        }

        public static string DoYouWantToDeleteTheSelectedBookmark {
            get { return Localize("Do you want to delete the selected bookmark?"); }
        }

        public static string Error {
            get { return Localize("Error"); }
        }

        public static string Exit {
            get { return Localize("Exit"); }
        }

        public static string History {
            get { return Localize("History"); }
        }

        public static string None {
            get { return Localize("None"); }
        }

        public static string TheConnectionWillBeClosed {
            get { return Localize("The connection will be closed."); }
        }

        /// <summary>
        /// Reads the same table as the inherited Strings.Localize, so both give the same result for
        /// any key.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Localizable") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
