/*
 * Exposes bookmark menu icon sizes derived from the bookmark.menu.icon.size preference, which is
 * read on every property access; UpdateSizes raises change notifications for all properties so
 * that bound views pick up a changed preference.
 */
using ch.iterate.mountainduck.windows.Services.Interfaces;

namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Singleton providing the current preferences for the size of the icons.
/// </summary>
public class BookmarkMenuIconSizeProvider : NotifyBase
{
    public static BookmarkMenuIconSizeProvider Instance { get; } = new BookmarkMenuIconSizeProvider();

    /// <summary>
    /// With the preference at 32, IsMedium is true and IsLarge false, so this returns 24 and
    /// ProtocolIconSize returns 32; below 32 both give 16.
    /// </summary>
    public int HostMenuIconWidth
    {
        get
        {
            if (IsLarge)
            {
                return 40;
            }
            return IsMedium ? 24 : 16;
        }
    }

    public bool IsLarge => this.MenuIconSize >= 64;

    public bool IsMedium => this.MenuIconSize >= 32;

    public bool IsSmall => this.MenuIconSize >= 16;

    public int MenuIconSize => Preferences.getInteger("bookmark.menu.icon.size");

    public int ProtocolIconSize
    {
        get
        {
            if (IsLarge)
            {
                return 48;
            }
            return IsMedium ? 32 : 16;
        }
    }

    private BookmarkMenuIconSizeProvider()
    {
    }

    public void UpdateSizes()
    {
        NotifyAll();
    }
}
