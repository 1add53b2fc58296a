// Stand-in for the core library's localization (ch.cyberduck.core.i18n and LocaleFactory): a
// locale looks texts up in tables ("Table.strings" files of "key=value" lines in the folder
// i18n/LANGUAGE next to the program); a text found nowhere is its own key. DefaultsProxyLocale
// falls back to the default table.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ch.cyberduck.core.i18n
{
    public interface Locale
    {
        string localize(string key, string table);
    }

    public class TableLocale : Locale
    {
        private readonly string folder;
        private readonly ConcurrentDictionary<string, Dictionary<string, string>> tables = new ConcurrentDictionary<string, Dictionary<string, string>>();

        public TableLocale() : this(System.IO.Path.Combine(AppContext.BaseDirectory, "i18n", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)) { }

        public TableLocale(string folder)
        {
            this.folder = folder;
        }

        public string localize(string key, string table)
        {
            if (key == null)
            {
                return null;
            }
            var entries = tables.GetOrAdd(table ?? "Localizable", Load);
            return entries.TryGetValue(key, out string value) ? value : key;
        }

        private Dictionary<string, string> Load(string table)
        {
            var entries = new Dictionary<string, string>();
            string file = System.IO.Path.Combine(folder, table + ".strings");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int index = line.IndexOf('=');
                    if (index > 0 && !line.StartsWith("#"))
                    {
                        entries[line.Substring(0, index)] = line.Substring(index + 1).Replace("\\n", "\n");
                    }
                }
            }
            return entries;
        }
    }
}

namespace ch.cyberduck.core
{
    public static class LocaleFactory
    {
        private static i18n.Locale locale;

        public static i18n.Locale get() => locale ??= new i18n.TableLocale();

        public static void set(i18n.Locale value) => locale = value;
    }
}

namespace ch.cyberduck.core
{
    /// <summary>
    /// Locale over another: a text missing from its table is looked up in the default
    /// ("Localizable") table before the key itself is used.
    /// </summary>
    public class DefaultsProxyLocale : i18n.Locale
    {
        private readonly i18n.Locale proxy;

        public DefaultsProxyLocale(i18n.Locale proxy)
        {
            this.proxy = proxy;
        }

        public string localize(string key, string table)
        {
            string value = proxy.localize(key, table);
            return value == key && table != "Localizable" ? proxy.localize(key, "Localizable") : value;
        }
    }
}
