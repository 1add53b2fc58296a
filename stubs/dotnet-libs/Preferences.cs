// Stand-in for the maker's application settings (Ch.Cyberduck.Core.Preferences): the settings the
// container hands out; all it needs comes from the core settings it extends.
namespace Ch.Cyberduck.Core.Preferences
{
    public class ApplicationPreferences : ch.cyberduck.core.preferences.Preferences
    {
    }
}
