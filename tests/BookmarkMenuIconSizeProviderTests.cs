/*
 * Checks that the bookmark menu sizes follow the bookmark.menu.icon.size preference: 16 gives
 * width 16 and icon 16, 32 gives 24 and 32, and 64 gives 40 and 48.
 */
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.windows.Services;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class BookmarkMenuIconSizeProviderTests
    {
        [Theory]
        [InlineData(16, 16, 16)]
        [InlineData(32, 24, 32)]
        [InlineData(64, 40, 48)]
        public void SizesFollowThePreferenceThresholds(int preference, int width, int protocolIcon)
        {
            // The provider is one shared Instance, so the preference is replaced before it is read
            // in each case.
            PreferencesFactory.set(new ch.cyberduck.core.preferences.Preferences());
            PreferencesFactory.get().setProperty("bookmark.menu.icon.size", preference.ToString());

            Assert.Equal(width, BookmarkMenuIconSizeProvider.Instance.HostMenuIconWidth);
            Assert.Equal(protocolIcon, BookmarkMenuIconSizeProvider.Instance.ProtocolIconSize);
        }
    }
}
