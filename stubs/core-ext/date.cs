// Stand-in for the core library's date parsing (ch.cyberduck.core.date): ISO 8601 text to a
// java.util.Date, and dates shown in the user's own format.
using System;
using System.Globalization;

namespace ch.cyberduck.core.date
{
    public class InvalidDateException : Exception
    {
        public InvalidDateException(string message, Exception cause) : base(message, cause)
        {
        }
    }

    public class ISO8601DateFormatter
    {
        public java.util.Date parse(string input)
        {
            if (!DateTimeOffset.TryParse(input, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTimeOffset value))
            {
                throw new InvalidDateException($"Unparseable date {input}", null);
            }
            return new java.util.Date(value.ToUnixTimeMilliseconds());
        }
    }

    public class UserDateFormatter
    {
        /// <summary>The date of the time (epoch milliseconds) in the user's short date format.</summary>
        public string getShortFormat(long millis)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime.ToString("d", CultureInfo.CurrentCulture);
        }
    }

    public static class UserDateFormatterFactory
    {
        public static UserDateFormatter get()
        {
            return new UserDateFormatter();
        }
    }
}
