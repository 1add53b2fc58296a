/*
 * Localized labels from the Connection table; when no locale is set or the lookup gives null, the
 * key itself is returned.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Connection labels from the "Connection" table.
    /// </summary>
    public class ConnectionStrings : Strings {

        public static string Connect {
            get { return Localize("Connect"); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Connection") ?? localize;


        /// <summary>
        /// Localizes the format first, then fills in args.
        /// </summary>
        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
