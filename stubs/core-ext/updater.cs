// Stand-in for the core library's update checker (ch.cyberduck.core.updater). No update feed is
// reachable here: a check finds no update, so handlers are never told of one. Periodic checks run
// on a timer between register() and unregister().
using System;
using System.Threading;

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

            public string getRevision() => revision;

            public string getVersion() => version;
        }
    }

    public class PeriodicUpdateChecker : UpdateChecker
    {
        private static readonly TimeSpan Interval = TimeSpan.FromDays(1);

        private Timer timer;

        public PeriodicUpdateChecker(Controller controller)
        {
        }

        /// <summary>No check finds an update, so no handler is ever told and none is kept.</summary>
        public void addHandler(UpdateChecker.Handler handler)
        {
        }

        /// <summary>
        /// No feed exists to compare the running version with, so nothing newer is found and no
        /// handler is told.
        /// </summary>
        public void check(bool background)
        {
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
