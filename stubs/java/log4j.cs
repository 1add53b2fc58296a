// Stand-in for the log4j logging API: loggers by name writing to System.Diagnostics.Trace and the
// console. The level comes from the "logging" preference (or the LOGGING environment variable
// until preferences are set): trace, debug, info, warn, error, fatal, off.
namespace org.apache.logging.log4j
{
    public static class LogManager
    {
        private static readonly string[] Names = { "trace", "debug", "info", "warn", "error", "fatal", "off" };
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Logger> Loggers = new System.Collections.Concurrent.ConcurrentDictionary<string, Logger>();

        internal static volatile int Threshold = Parse(System.Environment.GetEnvironmentVariable("LOGGING"));

        private static int Parse(string level)
        {
            int index = System.Array.IndexOf(Names, (level ?? "info").Trim().ToLowerInvariant());
            return index < 0 ? 2 : index;
        }

        /// <summary>Sets the level of every logger, e.g. "debug".</summary>
        public static void setLevel(string level) => Threshold = Parse(level);

        internal static string NameOf(int level) => Names[level].ToUpperInvariant();

        public static Logger getLogger(string name) => Loggers.GetOrAdd(name ?? string.Empty, n => new Logger(n));

        public static Logger getLogger(System.Type type) => getLogger(type.FullName);
    }

    public class Logger
    {
        private const int DEBUG = 1, INFO = 2, WARN = 3, ERROR = 4, FATAL = 5;
        private readonly string name;

        internal Logger(string name) { this.name = name; }

        public bool isDebugEnabled() => Enabled(DEBUG);
        public bool isInfoEnabled() => Enabled(INFO);

        public void debug(object message, params object[] args) => Log(DEBUG, message, args);
        public void info(object message, params object[] args) => Log(INFO, message, args);
        public void warn(object message, params object[] args) => Log(WARN, message, args);
        public void error(object message, params object[] args) => Log(ERROR, message, args);
        public void fatal(object message, params object[] args) => Log(FATAL, message, args);

        private static bool Enabled(int level) => level >= LogManager.Threshold;

        /// <summary>
        /// "{}" placeholders take the arguments in turn; an exception left over after them (or given
        /// as the message) is written with its stack trace.
        /// </summary>
        private void Log(int level, object message, object[] args)
        {
            if (!Enabled(level))
            {
                return;
            }
            System.Exception thrown = message as System.Exception;
            string text = thrown != null ? thrown.Message : message?.ToString() ?? "null";
            int used = 0;
            var builder = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{' && i + 1 < text.Length && text[i + 1] == '}' && args != null && used < args.Length)
                {
                    builder.Append(args[used++]);
                    i++;
                }
                else
                {
                    builder.Append(text[i]);
                }
            }
            if (args != null && used < args.Length && args[args.Length - 1] is System.Exception last)
            {
                thrown = last;
            }
            string line = $"{System.DateTime.Now:yyyy-MM-dd HH:mm:ss,fff} [{System.Threading.Thread.CurrentThread.ManagedThreadId}] {LogManager.NameOf(level)} {name} - {builder}";
            if (thrown != null)
            {
                line += System.Environment.NewLine + thrown;
            }
            System.Diagnostics.Trace.WriteLine(line);
            System.Console.Error.WriteLine(line);
        }
    }
}
