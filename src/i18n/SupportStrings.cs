/*
 * Provides error explanations and the help, log and bug-report texts, looked up in the "Support"
 * table through the inherited locale. When no translation comes back, the English key is returned.
 * Getters return raw templates, so the one holding {0} still has to be filled by string.Format.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    public class SupportStrings : Strings {

        public static string TheConnectionAttemptWasRejectedTheServerMayBeDownOrYourNetworkMayNotBeProperlyConfigured {
            get { return Localize("The connection attempt was rejected. The server may be down, or your network may not be properly configured."); }
        }

        public static string DNSIsTheNetworkServiceThatTranslatesAServerNameToItsInternetAddressThisErrorIsMostOftenCausedByHavingNoConnectionToTheInternetOrAMisconfiguredNetworkItCanAlsoBeCausedByAnUnresponsiveDNSServerOrAFirewallPreventingAccessToTheNetwork {
            get { return Localize("DNS is the network service that translates a server name to its Internet address. This error is most often caused by having no connection to the Internet or a misconfigured network. It can also be caused by an unresponsive DNS server or a firewall preventing access to the network."); }
        }

        /// <summary>
        /// Localize("Please open a ticket at {0}", "x") with no translation gives "Please open a
        /// ticket at x". Calling it with no args leaves {0} unmatched, and string.Format throws
        /// FormatException.
        /// </summary>
        public static string PleaseOpenATicketAtP1 {
            get { return Localize("Please open a ticket at {0}"); }
        }

        public static string PleaseContactYourWebHostingServiceProviderForAssistance {
            get { return Localize("Please contact your web hosting service provider for assistance"); }
        }

        /// <summary>
        /// Log, Enable debug log and Show in Finder repeat keys from PreferencesStrings. This class
        /// reads them from the "Support" table, so they can be translated differently.
        /// </summary>
        public static string Log {
            get { return Localize("Log"); }
        }

        public static string Help {
            get { return Localize("Help"); }
        }

        public static string EnableDebugLog {
            get { return Localize("Enable debug log"); }
        }

        public static string ReportABug {
            get { return Localize("Report a Bug"); }
        }

        public static string ShowInFinder {
            get { return Localize("Show in Finder"); }
        }

        /// <summary>
        /// Hides the base Localize so the properties above bind to the "Support" table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Support") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
