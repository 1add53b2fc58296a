/*
 * Forwards actions and delegates to a WPF Dispatcher, either synchronously or queued, and silently
 * ignores null delegates. The queued form for an arbitrary delegate packs the delegate's
 * DynamicInvoke and its arguments into a small state struct, then posts that struct's Invoke as a
 * plain Action through the Action overload.
 */
using ch.iterate.mountainduck.windows.Services.Interfaces;
using System.Windows.Threading;

namespace ch.iterate.mountainduck.windows.Services
{
    public class AppDispatcher : IDispatch
    {
        private readonly Dispatcher dispatcher;

        public AppDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Invoke(System.Action a)
        {
            if (a == null)
            {
                return;
            }
            dispatcher.Invoke(a);
        }

        public void Invoke(System.Delegate d, params object[] p)
        {
            if (d == null)
            {
                return;
            }
            dispatcher.Invoke(d, p);
        }

        public void InvokeAsync(System.Action a)
        {
            if (a == null)
            {
                return;
            }
            dispatcher.InvokeAsync(a);
        }

        public void InvokeAsync(System.Delegate d, params object[] p)
        {
            if (d == null)
            {
                return;
            }
            // Any return value of the delegate is discarded; the delegate runs later on the
            // dispatcher thread.
            InvokeAsyncState state = new(d.DynamicInvoke, p);
            InvokeAsync(state.Invoke);
        }

        private struct InvokeAsyncState
        {
            private readonly System.Func<object[], object> invoke;
            private readonly object[] p;

            public InvokeAsyncState(System.Func<object[],object> invoke, object[] p) { 
                this.invoke = invoke;
                this.p = p;
            }

            public void Invoke()
            {
                invoke.Invoke(p);
            }
        }
    }
}
