using System.Collections.Generic;

namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    /// <summary>
    /// Versioning, and what a sync does when a file changed both locally and on the server: keep
    /// both under a new name ("rename") or replace the server's copy ("overwrite").
    /// </summary>
    public class VersionsViewModel : PreferencesPageViewModel
    {
        public VersionsViewModel(ch.cyberduck.core.preferences.Preferences preferences) : base(preferences)
        {
        }

        public string ConflictAction
        {
            get { return Preferences.getProperty("fs.sync.conflict.action"); }
            set
            {
                if (value != null)
                {
                    Set("fs.sync.conflict.action", value);
                }
            }
        }

        public IReadOnlyList<string> ConflictActions { get; } = new[] { "rename", "overwrite" };

        public bool Versioning
        {
            get { return Preferences.getBoolean("versioning.enable"); }
            set { Set("versioning.enable", value); }
        }
    }
}
