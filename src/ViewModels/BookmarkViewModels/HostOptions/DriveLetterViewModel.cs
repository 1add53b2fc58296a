using System.Collections.Generic;
using System.Linq;
using ch.iterate.mountainduck.windows.i18n;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;

/// <summary>
/// The drive letter to mount on, "D:" to "Z:", kept in the bookmark property
/// "fs.mount.driveletter". The first entry ("Default") leaves the choice to the mount.
/// </summary>
public class DriveLetterViewModel : BookmarkPanelViewModel
{
    public const string Property = "fs.mount.driveletter";

    public DriveLetterViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
        DriveLetters = new[] { LocalizableStrings.Default }.Concat(Enumerable.Range('D', 23).Select(c => (char)c + ":")).ToList();
    }

    public string DriveLetter
    {
        get { return Host.getProperty(Property) ?? DriveLetters[0]; }
        set
        {
            if (value != null)
            {
                Write(() => Host.setProperty(Property, value == DriveLetters[0] ? null : value));
            }
        }
    }

    public IReadOnlyList<string> DriveLetters { get; }
}
