using ch.iterate.mountainduck.fs;
using Microsoft.Win32;
using org.apache.logging.log4j;

namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Watches for the computer waking from sleep. Connections held across sleep are stale, so the
/// session pool of every mounted filesystem is then shut down and the next access connects again.
/// </summary>
public class SleepNotifier
{
    private static readonly Logger Log = LogManager.getLogger(typeof(SleepNotifier));

    public void Start()
    {
        SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
    }

    private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (e.Mode != PowerModes.Resume)
        {
            return;
        }
        foreach (Filesystem fs in FilesystemMountRegistry.get().values())
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"Reset sessions of {fs} after wake");
            }
            fs.getPool().shutdown();
        }
    }
}
