/*
 * Keeps a bookmark sort preference in step with a "Sort by" menu of three checkable items. A menu
 * click or SortCommand writes a sort key string through SortProperty into the "bookmark.sort"
 * preference. The setter then re-marks the matching item, raises PropertyChanged and asks the app
 * service to rebuild the menu. The submenu is offered only while "menu.sort.enable" is true.
 */
using System.Windows.Controls;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using System.Collections;
using ch.iterate.mountainduck.windows.i18n;

namespace ch.iterate.mountainduck.windows.Controller
{
    public class SortController : AppController, ISortService, IMenu, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly IAppService appService;
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        private readonly MenuItem sortMenuItem = new() {Header = MainStrings.SortBy};

        public override org.apache.logging.log4j.Logger Log { get; } = org.apache.logging.log4j.LogManager.getLogger("SortController");

        private Command<string> sortCommand;
        /// <summary>
        /// Created on first access and reused afterwards; running it with a key takes the same path
        /// as a menu click.
        /// </summary>
        public Command<string> SortCommand => sortCommand ??= new Command<string>(s => SortProperty = s);

        public string SortProperty
        {
            // Read from preferences on every access, so there is no cached copy to go stale.
            get => Preferences.getProperty("bookmark.sort");
            set
            {
                // Stored first so that UpdateChecked and PropertyChanged listeners read the new
                // value.
                Preferences.setProperty("bookmark.sort", value);
                UpdateChecked();
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(SortProperty)));
                appService.RebuildMenu();
            }
        }

        public SortController(IAppService appService)
        {
            this.appService = appService;

            var nickNameMenu = new MenuItem {Header = MainStrings.Nickname, IsCheckable = true, StaysOpenOnClick = true, Tag = "nickname"};
            sortMenuItem.Items.Add(nickNameMenu);

            var hostMenu = new MenuItem {Header = MainStrings.Hostname, IsCheckable = true, StaysOpenOnClick = true, Tag = "hostname"};
            sortMenuItem.Items.Add(hostMenu);

            var protocolMenu = new MenuItem {Header = MainStrings.Protocol, IsCheckable = true, StaysOpenOnClick = true, Tag = "protocol"};
            sortMenuItem.Items.Add(protocolMenu);

            nickNameMenu.Click += SortByMenuItem_Click;
            hostMenu.Click += SortByMenuItem_Click;
            protocolMenu.Click += SortByMenuItem_Click;

            // Marks the item for the stored preference; if the stored value matches no tag, no
            // item is checked.
            UpdateChecked();
        }

        IEnumerable IMenu.Menu()
        {
            if (this.Preferences.getBoolean("menu.sort.enable"))
            {
                yield return sortMenuItem;
            }
        }

        void IMenu.UpdateMenu() { }

        private void SortByMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The tag is the sort key, so clicking Hostname stores "hostname".
            SortProperty = (string)((MenuItem)sender).Tag;
        }

        private void UpdateChecked()
        {
            foreach (MenuItem subMenu in sortMenuItem.Items)
            {
                // Every item is cleared first, so with distinct tags at most one stays checked.
                subMenu.IsChecked = false;

                if (Equals(subMenu.Tag, SortProperty))
                {
                    subMenu.IsChecked = true;
                }
            }
        }
    }
}
