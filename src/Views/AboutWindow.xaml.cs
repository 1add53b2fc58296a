/*
 * Fills the window once, in the constructor, from the preferences and the running assembly;
 * nothing updates it later.
 */
using System.Windows;
using ch.cyberduck.core.preferences;

namespace ch.iterate.mountainduck.windows.Views
{
    /// <summary>
    /// Application name, version and revision.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            var preferences = PreferencesFactory.get();
            Title = ApplicationName.Text = preferences.getProperty("application.name");
            // Assembly version, then the revision in parentheses.
            Version.Text = $"{App.CurrentAssembly.GetName().Version} ({preferences.getProperty("application.revision")})";
        }
    }
}
