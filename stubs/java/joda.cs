// Stand-in for the Joda-Time library: an instant in the default (local) zone and a time of day.
namespace org.joda.time
{
    public sealed class DateTime
    {
        private readonly System.DateTimeOffset value;

        public DateTime(long millis)
        {
            value = System.DateTimeOffset.FromUnixTimeMilliseconds(millis).ToLocalTime();
        }

        private DateTime(System.DateTimeOffset value) { this.value = value; }

        /// <summary>The same day in the default zone at the given time of day.</summary>
        public DateTime withTime(LocalTime time)
        {
            var local = new System.DateTime(value.Year, value.Month, value.Day, 0, 0, 0, System.DateTimeKind.Local) + time.Offset;
            return new DateTime(new System.DateTimeOffset(local));
        }

        /// <summary>ISO 8601 with the zone offset, as 2026-12-15T00:00:00.000+01:00.</summary>
        public override string ToString() => value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture);
    }

    public sealed class LocalTime
    {
        public static readonly LocalTime MIDNIGHT = new LocalTime(0, 0);

        internal System.TimeSpan Offset { get; }

        public LocalTime(int hour, int minute) { Offset = new System.TimeSpan(hour, minute, 0); }
    }
}
