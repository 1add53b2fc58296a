/*
 * Code-behind for the general info panel. It loads the layout and forwards each hyperlink
 * navigation request's absolute URI to App's BrowserLauncher.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ch.iterate.mountainduck.windows.Views.InfoViews
{
    /// <summary>
    /// Interaction logic for GeneralUserControl.xaml
    /// </summary>
    public partial class GeneralUserControl : UserControl
    {
        public GeneralUserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App.GetInstance<ch.cyberduck.core.local.BrowserLauncher>().open(e.Uri.AbsoluteUri);
        }
    }
}
