using com.liferay.nativity.control;
using org.apache.logging.log4j;

namespace ch.iterate.mountainduck.windows.Shell
{
    /// <summary>
    /// Created only in a packaged app, whose Explorer extension comes with the package: it opens
    /// the connection the extension's context menus and overlay icons talk through. The connection
    /// is closed when the program exits.
    /// </summary>
    public class ShellHost
    {
        private static readonly Logger Log = LogManager.getLogger("ShellHost");

        public ShellHost(NativityControl control)
        {
            if (!control.connect())
            {
                Log.warn("Failure connecting to the Explorer extension");
            }
        }
    }
}
