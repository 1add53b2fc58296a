/*
 * Gives application labels such as About from the "Localization" table, or the key itself when
 * there is no locale or it returns null.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Application labels from the "Localization" table.
    /// </summary>
    public class Localization : Strings {

        public static string About {
            get { return Localize("About"); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Localization") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
