/*
 * Gives the purchase, registration and trial-expiry texts from the "Registration" table of the
 * current locale.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Registration and trial texts from the "Registration" table.
    /// </summary>
    public class RegistrationStrings : Strings {

        public static string Buy {
            get { return Localize("Buy"); }
        }

        public static string MissingRegistration {
            get { return Localize("Missing Registration"); }
        }

        public static string NoValidRegistrationKeyFoundPleasePurchaseALicense {
            get { return Localize("No valid registration key found. Please purchase a license."); }
        }

        public static string RequestTrial {
            get { return Localize("Request Trial"); }
        }

        public static string ThanksForYourPurchase {
            get { return Localize("Thanks for your purchase!"); }
        }

        /// <summary>
        /// The {0} placeholder is left in. For example, Localize("The application will quit in {0}
        /// minutes.", "5") gives "The application will quit in 5 minutes." when the locale is
        /// missing or returns null.
        /// </summary>
        public static string TheApplicationWillQuitInP1Minutes {
            get { return Localize("The application will quit in {0} minutes."); }
        }

        public static string Upgrade {
            get { return Localize("Upgrade"); }
        }

        public static string YourTrialKeyWillExpireOnP1 {
            get { return Localize("Your trial key will expire on {0}."); }
        }

        public static new string Localize(string localize) => locale?.localize(localize, "Registration") ?? localize;


        /// <summary>
        /// A translation whose placeholders go past the arguments given makes string.Format throw a
        /// FormatException.
        /// </summary>
        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
