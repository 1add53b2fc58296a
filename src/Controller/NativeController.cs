using Ch.Cyberduck.Core.Refresh.Services;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.iterate.mountainduck.windows.Services;
using ch.iterate.mountainduck.windows.Services.Interfaces;

namespace ch.iterate.mountainduck.windows.Controller
{
    /// <summary>
    /// The core's controller: background actions run on worker threads (base class), main actions
    /// run on the UI dispatcher, and failures of the work for a bookmark are told to the user.
    /// Progress, transcript and background action notices are logged by the base class.
    /// </summary>
    public class NativeController : AbstractController, AlertCallback, IAlertService
    {
        private readonly NotificationAlertCallback alertCallback;
        private readonly IDispatch dispatch;

        public NativeController(IDispatch dispatch, NotificationAlertCallback alertCallback)
        {
            this.dispatch = dispatch;
            this.alertCallback = alertCallback;
        }

        public bool alert(Host host, BackgroundException failure)
        {
            return alertCallback.alert(host, failure);
        }

        public override void invoke(MainAction runnable, bool wait)
        {
            if (wait)
            {
                dispatch.Invoke(runnable.run);
            }
            else
            {
                dispatch.InvokeAsync(runnable.run);
            }
        }
    }
}
