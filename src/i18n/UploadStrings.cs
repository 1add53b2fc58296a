/*
 * Gives upload share labels from the "Upload" table of the locale current at each read, or the
 * English key when the locale returns null.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Upload share texts from the "Upload" table.
    /// </summary>
    public class UploadStrings : Strings {

        public static string CreateUploadShare {
            get { return Localize("Create Upload Share"); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Upload") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
