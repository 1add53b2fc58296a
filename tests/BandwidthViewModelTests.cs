/*
 * Checks how a bandwidth choice turns its option text into a rate and a label, and how the
 * preferences view model links the download and upload choices to their stored preference keys.
 * Each test builds its own item or model against the Preferences instance in this class, and xUnit
 * creates a new class instance for every test.
 */
using System.Linq;
using ch.cyberduck.core.formatter;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class BandwidthViewModelTests
    {
        private readonly ch.cyberduck.core.preferences.Preferences preferences = new ch.cyberduck.core.preferences.Preferences();

        [Fact]
        public void NumberIsARateInBytesPerSecond()
        {
            // A numeric option is read as bytes per second. 1048576 keeps its text as the option,
            // and its label is the size formatter's text for that number with "/s" appended.
            var item = new BandwidthItemViewModel("1048576");

            Assert.Equal(1048576, item.Bandwidth);
            Assert.Equal("1048576", item.Option);
            Assert.Equal(SizeFormatterFactory.get(true).format(1048576) + "/s", item.Display);
        }

        [Fact]
        public void NoOptionIsUnlimited()
        {
            // With no option, the item stands for no limit: its rate is -1, its option is "-1" and
            // it shows the unlimited label.
            var item = new BandwidthItemViewModel();

            Assert.Equal(-1, item.Bandwidth);
            Assert.Equal("-1", item.Option);
            Assert.Equal(PreferencesStrings.UnlimitedBandwidth, item.Display);
        }

        [Fact]
        public void NotANumberShowsAnError()
        {
            // Text that does not parse keeps its option as given, but its rate is 0 and it shows
            // the error label.
            var item = new BandwidthItemViewModel("fast");

            Assert.Equal(0, item.Bandwidth);
            Assert.Equal("fast", item.Option);
            Assert.Equal(LocalizableStrings.Error, item.Display);
        }

        [Fact]
        public void SelectingAnItemStoresItsOption()
        {
            // Setting DownloadThrottle writes the chosen item's option under the download
            // bandwidth key and keeps that same instance selected.
            var model = new BandwidthViewModel(preferences);
            BandwidthItemViewModel item = model.BandwidthItems[2];

            model.DownloadThrottle = item;

            Assert.Equal(item.Option, preferences.getProperty("queue.download.bandwidth.bytes"));
            Assert.Same(item, model.DownloadThrottle);
        }

        [Theory]
        [InlineData("524288")]
        [InlineData("12345")]
        public void StoredValueSelectsItsItemAddingItWhenNotListed(string stored)
        {
            // The upload value is stored before the model is built, so the constructor must pick
            // it up. Each stored value ends up as the selected upload option and appears exactly
            // once in the list, whether it was already listed or had to be added. With nothing
            // stored, the download choice stays on the first item.
            preferences.setProperty("queue.upload.bandwidth.bytes", stored);

            var model = new BandwidthViewModel(preferences);

            Assert.Equal(stored, model.UploadThrottle.Option);
            Assert.Single(model.BandwidthItems, i => i.Option == stored);
            Assert.Same(model.BandwidthItems.First(), model.DownloadThrottle);
        }
    }
}
