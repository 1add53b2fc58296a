// Stand-in for java.io, java.nio, java.time and java.util.Date of the Java runtime: IOException,
// ByteBuffer over a byte array, Duration over a TimeSpan, Date over epoch milliseconds.
namespace java.io
{
    public class IOException : java.lang.Exception
    {
        public IOException(string message, System.Exception cause) : base(message, cause) { }
        public IOException(System.Exception cause) : base(cause) { }
    }
}

namespace java.nio
{
    public sealed class ByteBuffer
    {
        private readonly byte[] bytes;

        private ByteBuffer(byte[] bytes) { this.bytes = bytes; }

        public static ByteBuffer wrap(byte[] bytes) => new ByteBuffer(bytes);
        public byte[] array() => bytes;
    }
}

namespace java.time
{
    public sealed class Duration
    {
        private readonly System.TimeSpan span;

        private Duration(System.TimeSpan span) { this.span = span; }

        public static Duration ofMinutes(long minutes) => new Duration(System.TimeSpan.FromMinutes(minutes));
        public long toMinutes() => (long)span.TotalMinutes;
    }
}

namespace java.util
{
    public class Date
    {
        private readonly long millis;

        public Date() : this(System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
        public Date(long millis) { this.millis = millis; }

        public long getTime() => millis;
    }
}
