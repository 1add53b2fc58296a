// Stand-in for the core library's OAuth redirect hub (ch.cyberduck.core.oauth): the redirect's code
// is handed to the sign-in waiting under its state value. No sign-in runs in the stand-ins, so none
// waits here.
using System.Collections.Generic;

namespace ch.cyberduck.core.oauth
{
    public interface OAuth2TokenListener
    {
        void callback(string code);
    }

    public class OAuth2TokenListenerRegistry
    {
        private static readonly OAuth2TokenListenerRegistry instance = new OAuth2TokenListenerRegistry();
        private readonly Dictionary<string, OAuth2TokenListener> listeners = new Dictionary<string, OAuth2TokenListener>();

        public static OAuth2TokenListenerRegistry get()
        {
            return instance;
        }

        /// <summary>Each listener is told once: the one waiting for this state, removed on delivery.</summary>
        public void notify(string state, string code)
        {
            OAuth2TokenListener listener;
            lock (listeners)
            {
                if (!listeners.Remove(state ?? string.Empty, out listener))
                {
                    return;
                }
            }
            listener.callback(code);
        }
    }
}
