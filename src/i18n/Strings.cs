namespace ch.iterate.mountainduck.windows.i18n {

    /// <summary>
    /// Base of the generated tables. Every table reads the locale current in LocaleFactory at the
    /// time of the lookup, so a locale set during start-up applies to all later reads. The base
    /// lookup reads the "Localizable" table; each table hides it with its own table name.
    /// </summary>
    public class Strings {

        protected static ch.cyberduck.core.i18n.Locale locale => ch.cyberduck.core.LocaleFactory.get();

        public static string Localize(string localize) => locale?.localize(localize, "Localizable") ?? localize;


        public static string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
