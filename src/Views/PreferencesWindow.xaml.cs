/*
 * Builds the preferences window once, in its constructor: the factory makes each page's view
 * model, Add finds the view for it and puts it in a tab, and the tabs appear in the order of the
 * calls.
 */
using System.Windows;
using System.Windows.Controls;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.ViewModels.Factories;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views
{
    /// <summary>
    /// One tab per preferences page, each showing the view registered for its view model.
    /// </summary>
    public partial class PreferencesWindow : Window
    {
        public PreferencesWindow(IPreferencesViewModelFactory pages)
        {
            InitializeComponent();
            Title = PreferencesStrings.Preferences;
            Add(PreferencesStrings.General, pages.CreateAutostart());
            Add(PreferencesStrings.Connection, pages.CreateConnection());
            Add(PreferencesStrings.Bandwidth, pages.CreateBandwidth());
            Add(PreferencesStrings.Versioning, pages.CreateVersions());
            Add(PreferencesStrings.Cryptomator, pages.CreateCryptomator());
        }

        private void Add(string header, object viewModel)
        {
            // The view is looked up for the view model passed in and receives that view model
            // before it becomes the tab's content.
            IViewFor view = ViewLocator.Current.ResolveView(viewModel);
            view.ViewModel = viewModel;
            Pages.Items.Add(new TabItem { Header = header, Content = view });
        }
    }
}
