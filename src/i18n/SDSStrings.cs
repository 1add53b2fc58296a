/*
 * Gives the text confirming a created upload account from the "SDS" table. Its {0} stays in the
 * result until it is formatted through Localize(format, args).
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Share texts from the "SDS" table.
    /// </summary>
    public class SDSStrings : Strings {

        public static string YouHaveSuccessfullyCreatedTheUploadAccountP1 {
            get { return Localize("You have successfully created the upload account {0}."); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "SDS") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
