// Stand-in for the core library's CTERA protocol (ch.cyberduck.core.ctera): only the redirect
// address its single sign-on returns to.
namespace ch.cyberduck.core.ctera
{
    public static class CteraProtocol
    {
        public const string CTERA_REDIRECT_URI = "ctera:websso";
    }
}
