// Stand-in for the core library's size formatting (ch.cyberduck.core.formatter): byte counts as
// text with decimal (1000) or binary (1024) units.
using System.Globalization;

namespace ch.cyberduck.core.formatter
{
    public interface SizeFormatter
    {
        string format(long size);
    }

    public class UnitSizeFormatter : SizeFormatter
    {
        private readonly long unit;
        private readonly string[] suffixes;

        public UnitSizeFormatter(long unit, string[] suffixes)
        {
            this.unit = unit;
            this.suffixes = suffixes;
        }

        /// <summary>Below one unit the bytes are counted; above, one decimal of the largest unit.</summary>
        public string format(long size)
        {
            if (size < unit)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} B", size);
            }
            double value = size;
            int index = -1;
            while (value >= unit && index < suffixes.Length - 1)
            {
                value /= unit;
                index++;
            }
            return string.Format(CultureInfo.CurrentCulture, "{0:0.0} {1}", value, suffixes[index]);
        }
    }

    public static class SizeFormatterFactory
    {
        public static SizeFormatter get(bool @decimal)
        {
            return @decimal
                ? new UnitSizeFormatter(1000, new[] { "KB", "MB", "GB", "TB", "PB" })
                : new UnitSizeFormatter(1024, new[] { "KiB", "MiB", "GiB", "TiB", "PiB" });
        }
    }
}
