/*
 * Offers bandwidth throttle choices for downloads and uploads. The list starts with an unlimited
 * item, followed by one item per configured rate. Each throttle property maps its stored
 * preference string to the matching item and appends a new item when the stored value is not
 * listed. Selecting an item writes its Option string back to the preference, and that preference's
 * change notification then reselects the item.
 */
using System.ComponentModel;
using ReactiveUI;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using ch.cyberduck.core.formatter;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.iterate.mountainduck.windows.i18n;

namespace ch.iterate.mountainduck.windows.ViewModels.Preferences
{
    /// <summary>
    /// One throttle choice: Option is the string stored in preferences, and Display is the label
    /// shown for it.
    /// </summary>
    public class BandwidthItemViewModel
    {
        public int Bandwidth { get; }

        public string Display { get; }

        public string Option { get; }

        public BandwidthItemViewModel() : this(default)
        {
        }

        /// <summary>
        /// Three cases. A number such as "1024" gives Bandwidth 1024 and a formatted size with
        /// "/s". Null gives the unlimited item, with Bandwidth -1 and Option "-1". Any other text
        /// keeps Bandwidth 0 and the error label, and keeps its own Option.
        /// </summary>
        public BandwidthItemViewModel(string option)
        {
            Bandwidth = 0;
            Display = LocalizableStrings.Error;
            Option = option;
            if (int.TryParse(option, out int b))
            {
                Bandwidth = b;
                Display = SizeFormatterFactory.get(true).format(b) + "/s";
            }
            else
            {
                if (option == default)
                {
                    Bandwidth = -1;
                    Display = PreferencesStrings.UnlimitedBandwidth;
                    Option = "-1";
                }
            }
        }
    }

    public class BandwidthViewModel : ReactiveObject
    {
        private readonly ObservableAsPropertyHelper<BandwidthItemViewModel> downloadThrottleProperty;
        private readonly ch.cyberduck.core.preferences.Preferences preferences;
        private readonly ObservableAsPropertyHelper<BandwidthItemViewModel> uploadThrottleProperty;

        /// <summary>
        /// Lists the unlimited item and the rates of "queue.bandwidth.options" (comma separated bytes
        /// per second). Each throttle shows the item of its stored value, added when not listed.
        /// </summary>
        public BandwidthViewModel(ch.cyberduck.core.preferences.Preferences preferences)
        {
            this.preferences = preferences;
            BandwidthItems = new BindingList<BandwidthItemViewModel> { new BandwidthItemViewModel() };
            // Empty entries are dropped and spaces are trimmed, so "1024, 2048,," yields two
            // items. A missing property yields only the unlimited item.
            foreach (string option in (preferences.getProperty("queue.bandwidth.options") ?? string.Empty).Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries))
            {
                BandwidthItems.Add(new BandwidthItemViewModel(option));
            }
            // WhenAnyValue emits the current preference at once and again after each setter raises
            // its change, so the selected item follows the stored value.
            downloadThrottleProperty = this.WhenAnyValue(v => v.DownloadThrottleValue).Select(Item).ToProperty(this, nameof(DownloadThrottle));
            uploadThrottleProperty = this.WhenAnyValue(v => v.UploadThrottleValue).Select(Item).ToProperty(this, nameof(UploadThrottle));
        }

        /// <summary>
        /// Matches on Option and treats a null preference as "-1", so it finds the unlimited item.
        /// An unlisted value, such as "3000" or unparsable text, is added to BandwidthItems, so the
        /// returned item is always in the list.
        /// </summary>
        private BandwidthItemViewModel Item(string option)
        {
            BandwidthItemViewModel item = System.Linq.Enumerable.FirstOrDefault(BandwidthItems, i => i.Option == (option ?? "-1"));
            if (item == null)
            {
                BandwidthItems.Add(item = new BandwidthItemViewModel(option));
            }
            return item;
        }
        public BindingList<BandwidthItemViewModel> BandwidthItems { get; }

        public BandwidthItemViewModel DownloadThrottle
        {
            get { return downloadThrottleProperty.Value; }
            // Stores the chosen item's Option. The item shown is then recomputed through
            // DownloadThrottleValue and Item.
            set { DownloadThrottleValue = value.Option; }
        }

        public string DownloadThrottleValue
        {
            get { return preferences.getProperty("queue.download.bandwidth.bytes"); }
            set
            {
                // The preference is written before the change is raised, so the getter that
                // WhenAnyValue reads already returns the new value.
                preferences.setProperty("queue.download.bandwidth.bytes", value);

                this.RaisePropertyChanged(nameof(DownloadThrottleValue));
            }
        }

        public BandwidthItemViewModel UploadThrottle
        {
            get { return uploadThrottleProperty.Value; }
            // Same path as DownloadThrottle: the Option string goes to UploadThrottleValue, and
            // the item is looked up again from there.
            set { UploadThrottleValue = value.Option; }
        }

        public string UploadThrottleValue
        {
            get { return preferences.getProperty("queue.upload.bandwidth.bytes"); }
            set
            {
                preferences.setProperty("queue.upload.bandwidth.bytes", value);

                this.RaisePropertyChanged(nameof(UploadThrottleValue));
            }
        }
    }
}
