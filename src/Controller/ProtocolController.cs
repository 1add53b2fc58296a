using System;
using System.IO;
using Ch.Cyberduck.Core;
using ch.cyberduck.core;
using ch.cyberduck.core.ctera;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.profiles;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using Microsoft.Win32;
using org.apache.logging.log4j;

namespace ch.iterate.mountainduck.windows.Controller
{
    /// <summary>
    /// Registers the saved connection profiles and makes this program the handler of its URL schemes
    /// (OAuth and CTERA sign-in redirects).
    /// </summary>
    public class ProtocolController : AppController, IProtocolsService
    {
        public override Logger Log { get; } = LogManager.getLogger("ProtocolController");

        /// <summary>
        /// Adds the enabled connection profiles kept in the profiles folder of the support
        /// directory, where imported profiles are copied. Unreadable files are skipped.
        /// </summary>
        public void Register()
        {
            string folder = System.IO.Path.Combine(SupportDirectoryFinderFactory.get().find().getAbsolute(), Preferences.getProperty("profiles.folder.name"));
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in Directory.EnumerateFiles(folder))
            {
                if (ProfileReaderFactory.get().read(LocalFactory.get(file)) is Protocol profile && profile.isEnabled())
                {
                    if (Log.isDebugEnabled())
                    {
                        Log.debug($"Register profile {profile.getName()}");
                    }
                    ProtocolFactory.get().register(profile);
                }
            }
        }

        /// <summary>
        /// Writes the handlers for the current user. A packaged app declares them in its manifest
        /// instead, so nothing is written there. The program receives the URL as argument.
        /// </summary>
        public void SetDefaultHandlers()
        {
            if (Utils.IsRunningAsUWP)
            {
                return;
            }

            string command = $"\"{Environment.ProcessPath}\" \"%1\"";
            foreach (string scheme in new[] { Preferences.getProperty("oauth.handler.scheme"), new Uri(CteraProtocol.CTERA_REDIRECT_URI).Scheme })
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{scheme}");
                key.SetValue(string.Empty, $"URL:{scheme}");
                key.SetValue("URL Protocol", string.Empty);
                using RegistryKey open = key.CreateSubKey(@"shell\open\command");
                open.SetValue(string.Empty, command);
            }

            if (Log.isDebugEnabled())
            {
                Log.debug($"Registered handlers for {command}");
            }
        }
    }
}
