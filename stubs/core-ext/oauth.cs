// Stand-in for the core library's OAuth redirect hub (ch.cyberduck.core.oauth). No sign-in runs in
// the stand-ins, so no listener waits for a redirect's code and the hub hands it to nobody.
namespace ch.cyberduck.core.oauth
{
    public class OAuth2TokenListenerRegistry
    {
        private static readonly OAuth2TokenListenerRegistry instance = new OAuth2TokenListenerRegistry();

        public static OAuth2TokenListenerRegistry get()
        {
            return instance;
        }

        public void notify(string state, string code)
        {
        }
    }
}
