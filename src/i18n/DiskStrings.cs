/*
 * Gives disk labels from the "Disk" table of the current locale, or the English key itself when
 * there is no locale or it returns null.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Disk labels from the "Disk" table.
    /// </summary>
    public class DiskStrings : Strings {

        public static string ExtendQuota {
            get { return Localize("Extend Quota"); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Disk") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
