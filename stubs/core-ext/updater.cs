// Stand-in for the core library's update checker (ch.cyberduck.core.updater). A check reads the
// feed at the setting update.feed (key=value lines "revision" and "version", served by the stand-in
// server in stubs/server) and tells the handlers in turn of a revision newer than the running one.
// Periodic checks run on a timer between register() and unregister().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.updater
{
    public interface UpdateChecker
    {
        /// <summary>Told of a newer version; returns true when it took care of it.</summary>
        public interface Handler
        {
            bool handle(Update item);
        }

        public class Update
        {
            private readonly string revision;
            private readonly string version;

            public Update(string revision, string version)
            {
                this.revision = revision;
                this.version = version;
            }

            public string getRevision() => revision;

            public string getVersion() => version;
        }
    }

    public class PeriodicUpdateChecker : UpdateChecker
    {
        private static readonly TimeSpan Interval = TimeSpan.FromDays(1);

        private static readonly org.apache.logging.log4j.Logger log = org.apache.logging.log4j.LogManager.getLogger(typeof(PeriodicUpdateChecker));

        private readonly List<UpdateChecker.Handler> handlers = new List<UpdateChecker.Handler>();
        private Timer timer;

        public PeriodicUpdateChecker(Controller controller)
        {
        }

        /// <summary>Handlers are told in the order they were added.</summary>
        public void addHandler(UpdateChecker.Handler handler)
        {
            lock (handlers)
            {
                handlers.Add(handler);
            }
        }

        /// <summary>
        /// Reads the feed off the calling thread. When its revision is newer than the setting
        /// application.revision, the handlers are told in turn until one returns true; a feed that
        /// cannot be read or holds nothing newer is only logged.
        /// </summary>
        public void check(bool background)
        {
            Task.Run(async () =>
            {
                Preferences preferences = PreferencesFactory.get();
                string feed = preferences.getProperty("update.feed");
                Dictionary<string, string> values;
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        values = PropertiesFile.Parse((await client.GetStringAsync(feed)).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is TaskCanceledException || e is UriFormatException)
                {
                    log.warn("Failure reading update feed {}", feed, e);
                    return;
                }
                if (!values.TryGetValue("revision", out string revision)
                    || !long.TryParse(revision, NumberStyles.Integer, CultureInfo.InvariantCulture, out long latest)
                    || latest <= preferences.getInteger("application.revision"))
                {
                    log.info("No update found in feed {}", feed);
                    return;
                }
                values.TryGetValue("version", out string version);
                UpdateChecker.Update item = new UpdateChecker.Update(revision, version);
                UpdateChecker.Handler[] told;
                lock (handlers)
                {
                    told = handlers.ToArray();
                }
                foreach (UpdateChecker.Handler handler in told)
                {
                    if (handler.handle(item))
                    {
                        break;
                    }
                }
            });
        }

        /// <summary>Updates can be installed only when the program's folder is writable.</summary>
        public bool hasUpdatePrivileges()
        {
            try
            {
                string probe = System.IO.Path.Combine(AppContext.BaseDirectory, System.IO.Path.GetRandomFileName());
                System.IO.File.WriteAllText(probe, string.Empty);
                System.IO.File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void register()
        {
            timer ??= new Timer(_ => check(true), null, Interval, Interval);
        }

        public void unregister()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public static class PeriodicUpdateCheckerFactory
    {
        public static PeriodicUpdateChecker get(Controller controller)
        {
            return new PeriodicUpdateChecker(controller);
        }
    }
}
