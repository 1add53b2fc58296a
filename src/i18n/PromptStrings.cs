/*
 * Supplies prompt labels and buttons from the "Prompt" table. It falls back to the English key
 * when the inherited locale is null or returns null.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    public class PromptStrings : Strings {

        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        /// <summary>
        /// The trailing colon is part of the key and of the fallback text.
        /// </summary>
        public static string RemoteFile {
            get { return Localize("Remote File:"); }
        }

        public static string Details {
            get { return Localize("Details"); }
        }

        public static string Continue {
            get { return Localize("Continue"); }
        }

        public static string LocalFile {
            get { return Localize("Local File:"); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Prompt") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
