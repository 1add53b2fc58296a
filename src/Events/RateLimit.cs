using System;
using System.Threading;

namespace ch.iterate.mountainduck.windows.Events
{
    /// <summary>
    /// Runs an action at most once for a burst of calls: a delayed Invoke waits until no call came
    /// for the given time, then runs the action on a pool thread. An immediate Invoke runs it on
    /// the caller's thread, dropping a pending run first when asked.
    /// </summary>
    public class RateLimit
    {
        private readonly Action action;
        private readonly int milliseconds;
        private readonly Timer timer;

        public RateLimit(Action action, int milliseconds)
        {
            this.action = action;
            this.milliseconds = milliseconds;
            timer = new Timer(_ => action());
        }

        public void Invoke(bool delay = true, bool cancelPending = false)
        {
            if (cancelPending)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            if (delay)
            {
                // Each call restarts the wait, so a run of calls ends in a single run.
                timer.Change(milliseconds, Timeout.Infinite);
            }
            else
            {
                action();
            }
        }
    }
}
