// Stand-in for the core library's user-interface helpers (ch.cyberduck.ui, ch.cyberduck.ui.pasteboard):
// the bookmark ordering chosen by the "bookmark.sort" setting, and the clipboard.
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.ui
{
    public static class BookmarkSortingComparators
    {
        /// <summary>
        /// Orders hosts by the property named in "bookmark.sort" ("hostname", "protocol", otherwise
        /// the nickname), ignoring case.
        /// </summary>
        public static java.util.Comparator getComparator()
        {
            string sort = PreferencesFactory.get().getProperty("bookmark.sort");
            Func<Host, string> key = sort switch
            {
                "hostname" => h => h.getHostname(),
                "protocol" => h => h.getProtocol().getIdentifier(),
                _ => h => h.getNickname() ?? h.getHostname(),
            };
            return new HostComparator(key);
        }

        private sealed class HostComparator : java.util.Comparator
        {
            private readonly Func<Host, string> key;

            public HostComparator(Func<Host, string> key)
            {
                this.key = key;
            }

            public int compare(object a, object b)
            {
                return string.Compare(key((Host)a), key((Host)b), StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}

namespace ch.cyberduck.ui.pasteboard
{
    public interface PasteboardService
    {
        public enum Type
        {
            url,
        }

        bool add(Type type, string content);
    }

    /// <summary>Puts text on the Windows clipboard; false when the clipboard refuses it.</summary>
    public class ClipboardPasteboardService : PasteboardService
    {
        public bool add(PasteboardService.Type type, string content)
        {
            try
            {
                System.Windows.Clipboard.SetText(content);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class PasteboardServiceFactory
    {
        public static PasteboardService get()
        {
            return new ClipboardPasteboardService();
        }
    }
}
