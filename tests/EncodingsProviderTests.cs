/*
 * Checks that the encodings list starts with the localized Default entry, followed by exactly the
 * charsets DefaultCharsetProvider reports, in the same order.
 */
using System.Linq;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class EncodingsProviderTests
    {
        [Fact]
        public void DefaultComesFirstThenTheCharsets()
        {
            var encodings = new EncodingsProvider().Encodings;

            Assert.Equal(LocalizableStrings.Default, encodings[0]);
            Assert.Equal(new DefaultCharsetProvider().availableCharsets(), encodings.Skip(1));
        }
    }
}
