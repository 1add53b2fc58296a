// Stand-in for the core library's background work (ch.cyberduck.core Controller and listeners,
// ch.cyberduck.core.threading actions): a controller runs an action on a worker thread and hands
// its result or failure to the action's cleanup, and main-thread work to the synchronization
// context it was made on; a worker action runs a worker. Also the callbacks a controller may
// stand for: alerts (otherwise logged, never retried) and login and password prompts (otherwise
// none).
using System;
using System.Threading;
using System.Threading.Tasks;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.threading;

namespace ch.cyberduck.core
{
    public interface ProgressListener
    {
        void message(string message);
    }

    /// <summary>Told of the protocol dialogue; the program only registers it.</summary>
    public interface TranscriptListener
    {
    }

    /// <summary>Work that must run on the controller's own (user interface) thread.</summary>
    public abstract class MainAction
    {
        public abstract void run();
    }

    public interface Controller : ProgressListener, TranscriptListener, BackgroundActionListener
    {
        /// <summary>Runs the action on a worker thread; the task ends after its cleanup.</summary>
        Task background(BackgroundAction action);

    }

    /// <summary>
    /// Controller doing the work: background actions run on their own threads (prepare, run),
    /// then cleanup gets the result or the failure, on the same thread. Actions on the main thread
    /// go through the synchronization context current when the controller was made.
    /// </summary>
    public abstract class AbstractController : Controller
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(AbstractController));
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public virtual Task background(BackgroundAction action)
        {
            return Task.Factory.StartNew(() => Execute(action), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        private void Execute(BackgroundAction action)
        {
            object result = null;
            BackgroundException failure = null;
            try
            {
                action.prepare();
                result = action.run();
            }
            catch (BackgroundException e)
            {
                failure = e;
            }
            catch (Exception e)
            {
                Log.error($"Unhandled failure in {action}", e);
                failure = new BackgroundException(e.Message, e);
            }
            try
            {
                if (failure != null)
                {
                    Log.warn($"Failure {failure.Message} running {action}", failure);
                }
                action.cleanup(result, failure);
            }
            catch (Exception e)
            {
                Log.error($"Failure in cleanup of {action}", e);
            }
        }

        public virtual void invoke(MainAction runnable, bool wait)
        {
            if (context == null || SynchronizationContext.Current == context)
            {
                runnable.run();
            }
            else if (wait)
            {
                context.Send(_ => runnable.run(), null);
            }
            else
            {
                context.Post(_ => runnable.run(), null);
            }
        }

        public virtual void message(string message)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug(message);
            }
        }
    }

    /// <summary>Told about a failure of the work for a bookmark; true asks to try again.</summary>
    public interface AlertCallback
    {
        bool alert(Host host, BackgroundException failure);
    }

    /// <summary>Records the failure in the log and never retries.</summary>
    public class LoggingAlertCallback : AlertCallback
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(LoggingAlertCallback));

        public bool alert(Host host, BackgroundException failure)
        {
            Log.error($"Failure for {host}: {failure.Message}. {failure.getDetail()}", failure);
            return false;
        }
    }

    /// <summary>The controller itself when it can alert, otherwise the log.</summary>
    public static class AlertCallbackFactory
    {
        public static AlertCallback get(Controller controller) => controller as AlertCallback ?? new LoggingAlertCallback();
    }

    /// <summary>Asks for the login of a bookmark; the program only registers it.</summary>
    public interface LoginCallback
    {
    }

    /// <summary>Asks for a single secret, such as a vault passphrase; only handed on here.</summary>
    public interface PasswordCallback
    {
    }

    /// <summary>Prompts for nothing.</summary>
    public class DisabledLoginCallback : LoginCallback, PasswordCallback
    {
    }

    /// <summary>The controller itself when it can prompt, otherwise no prompts.</summary>
    public static class LoginCallbackFactory
    {
        public static LoginCallback get(Controller controller) => controller as LoginCallback ?? new DisabledLoginCallback();
    }

    public static class PasswordCallbackFactory
    {
        public static PasswordCallback get(Controller controller) => controller as PasswordCallback ?? new DisabledLoginCallback();
    }
}

namespace ch.cyberduck.core.threading
{
    /// <summary>Told when background actions start and stop; the program only registers it.</summary>
    public interface BackgroundActionListener
    {
    }

    /// <summary>
    /// Work done by a controller: prepare and run on a worker thread, then cleanup with the result
    /// or the failure.
    /// </summary>
    public interface BackgroundAction
    {
        void prepare();

        object run();

        void cleanup(object result, BackgroundException failure);
    }

    public abstract class AbstractBackgroundAction : BackgroundAction
    {
        public virtual void prepare() { }

        public abstract object run();

        public virtual void cleanup(object result, BackgroundException failure) { }

        public virtual string getActivity() => GetType().Name;

        public override string ToString() => getActivity();
    }

    /// <summary>Runs a worker.</summary>
    public class WorkerBackgroundAction : AbstractBackgroundAction
    {
        protected readonly ch.cyberduck.core.worker.Worker worker;

        public WorkerBackgroundAction(Controller controller, ch.cyberduck.core.pool.SessionPool pool, ch.cyberduck.core.worker.Worker worker)
        {
            this.worker = worker;
        }

        public override object run() => worker.run();

        public override string getActivity() => worker.ToString();
    }
}
