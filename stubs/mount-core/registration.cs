// Stand-in for the core library's registration timer (ch.iterate.mountainduck.registration): when no
// licence is valid the program quits after a grace period. The timer calls back once, after 30
// minutes, unless unregistered first.
using System.Threading;
using ch.cyberduck.core.aquaticprime;

namespace ch.iterate.mountainduck.registration
{
    public interface ShutdownTimer
    {
    }

    public abstract class AbstractShutdownTimer : ShutdownTimer
    {
        /// <summary>Told when the grace period has run out.</summary>
        public interface Callback
        {
            void done();
        }

        private const long Minutes = 30;

        private readonly object sync = new object();
        private Timer timer;

        /// <summary>Checks the licence and starts the countdown when it does not verify.</summary>
        public abstract void register(License license);

        /// <summary>Starts (or restarts) the countdown and returns its length.</summary>
        public java.time.Duration register(Callback callback)
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = new Timer(_ => callback.done(), null, System.TimeSpan.FromMinutes(Minutes), Timeout.InfiniteTimeSpan);
            }
            return java.time.Duration.ofMinutes(Minutes);
        }

        /// <summary>Stops the countdown.</summary>
        public void unregister()
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}
