/*
 * Supplies the texts for alert dialogs. Each getter sends its English text to the inherited locale
 * as a key, with the table name "Alert". It returns the translation, or the key itself when the
 * locale is null or yields null. Nothing is cached, so each read repeats the lookup.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    public class AlertStrings : Strings {

        public static string ToggleTranscript {
            get { return Localize("Toggle Transcript"); }
        }

        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        public static string TheLastActionCouldNotBeCompletedDueToTheFollowingErrors {
            get { return Localize("The last action could not be completed due to the following errors:"); }
        }

        public static string Failures {
            get { return Localize("Failures"); }
        }

        public static string Box {
            get { return Localize("Box"); }
        }

        public static string TryAgain {
            get { return Localize("Try Again"); }
        }

        public static string NetworkDiagnostics {
            get { return Localize("Network Diagnostics"); }
        }

        /// <summary>
        /// Hides the base Localize. The properties above call the unqualified name, so they bind to
        /// this "Alert" lookup and not the base one.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Alert") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
