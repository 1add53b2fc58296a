/*
 * Presents the connection history from its default collection as one History submenu whose entries
 * are produced on demand by HistoryFactory. Collection changes mark that lazy list as changed, and
 * once Load has subscribed, mount and unmount events refresh the affected host's view model. Load
 * reads the store and tolerates an access denied error.
 */
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Media;
using Ch.Cyberduck.Core.Refresh.Services;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.iterate.mountainduck.windows.Collections;
using ch.iterate.mountainduck.windows.Controls;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.iterate.mountainduck.windows.ViewModels;
using org.apache.logging.log4j;
using Image = System.Windows.Controls.Image;
using ImageSource = System.Windows.Media.ImageSource;
using MenuItem = System.Windows.Controls.MenuItem;
using Separator = System.Windows.Controls.Separator;

namespace ch.iterate.mountainduck.windows.Controller
{
    public partial class HistoryController : AppController, IHistoryService, IMenu, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// StaysOpenOnClick keeps the submenu open after Clear is clicked.
        /// </summary>
        private readonly MenuItem clearHistoryMenuItem = new MenuItem()
            { Header = LocalizableStrings.ClearMenu, StaysOpenOnClick = true };

        /// <summary>
        /// Calls HistoryFactory to produce the submenu entries and is told of each history change.
        /// </summary>
        private readonly CallbackMenuEnumerable historyItems;

        private readonly MenuItem historyMenuItem = new MenuItem() { Header = LocalizableStrings.History };

        private Command clearCommand;

        public HistoryController(WpfIconProvider iconProvider,
            IMountService mountService)
        {
            MountService = mountService;

            clearHistoryMenuItem.Command = ClearCommand;
            History = new CyberduckCollection<AbstractHostCollection, Host>(Backing);
            History.CollectionChanged += History_CollectionChanged;
            ViewModels = new DerivedCyberduckCollection<Host, HostViewModel>(History, h => new HostViewModel(h, false));

            // A 16-pixel icon from the "history" resource.
            historyMenuItem.Icon = new Image
            {
                Source = (ImageSource)iconProvider.GetResource("history", 16),
                Width = 16,
            };
            historyItems = new CallbackMenuEnumerable(HistoryFactory);
            historyMenuItem.ItemsSource = historyItems;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public HistoryCollection Backing { get; } = HistoryCollection.defaultCollection();

        public CyberduckCollection<AbstractHostCollection, Host> History { get; }

        public bool HistoryAvailable => History.Count > 0;

        public bool HistoryUnavailable => History.Count == 0;
        public override Logger Log { get; } = LogManager.getLogger("HistoryController");

        public IMountService MountService { get; }

        public DerivedCyberduckCollection<Host, HostViewModel> ViewModels { get; }

        public void Load()
        {
            try
            {
                Backing.load();
            }
            catch (ch.cyberduck.core.exception.AccessDeniedException e)
            {
                // Access denied is logged at debug level and swallowed; the history then holds
                // whatever the collection has.
                Log.debug(e.Message, e);
            }

            // Subscribed in Load, not in the constructor, so mount changes before Load do not
            // reach the history view models.
            MountService.Mounted += MountService_Changed;
            MountService.Unmounted += MountService_Changed;
        }

        System.Collections.IEnumerable IMenu.Menu()
        {
            yield return historyMenuItem;
        }

        void IMenu.UpdateMenu()
        {
            if (HistoryAvailable)
            {
                foreach (var viewModel in ViewModels)
                {
                    viewModel.Changed();
                }
            }
        }

        private void History_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            historyItems.Changed();
        }

        /// <summary>
        /// Lists the entries in ViewModels order, followed by a separator and Clear; an empty
        /// history yields only one disabled "None" item.
        /// </summary>
        private System.Collections.IEnumerable HistoryFactory()
        {
            if (HistoryAvailable)
            {
                foreach (var viewModel in ViewModels)
                {
                    yield return new HostMenuItem()
                    {
                        ViewModel = viewModel,
                    };
                }

                yield return new Separator();
                yield return clearHistoryMenuItem;
            }
            else
            {
                yield return new MenuItem() { Header = LocalizableStrings.None, IsEnabled = false };
            }
        }

        private void MountService_Changed(object sender, Host e)
        {
            // Nothing happens when no history view model matches the host.
            var found = ViewModels.Find(x => Equals(x, e));

            found?.Changed();
        }
    }
}
