using System;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.pool;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.worker;

namespace ch.iterate.mountainduck.windows.Interop
{
    /// <summary>
    /// Runs a worker and hands its result, typed, to a .NET callback. A failure goes to the alert
    /// callback and the callback then gets default(T), so a caller waiting for it always resumes.
    /// </summary>
    public class NativeWorkerBackgroundAction<T> : WorkerBackgroundAction
    {
        private readonly AlertCallback alert;
        private readonly Action<T> callback;
        private readonly ProgressListener progress;

        public NativeWorkerBackgroundAction(ch.cyberduck.core.Controller controller, SessionPool pool, Worker worker, ProgressListener progress, AlertCallback alert, Action<T> callback)
            : base(controller, pool, worker)
        {
            this.progress = progress;
            this.alert = alert;
            this.callback = callback;
        }

        public override void prepare()
        {
            base.prepare();
            progress.message(getActivity());
        }

        public override void cleanup(object result, BackgroundException failure)
        {
            if (failure != null)
            {
                alert.alert(null, failure);
            }
            callback(failure == null && result is T value ? value : default);
        }
    }
}
