/*
 * Code-behind for the CDN info panel. Its only logic sends each hyperlink navigation request's
 * absolute URI to the BrowserLauncher obtained from App.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ch.iterate.mountainduck.windows.Views.InfoViews
{
    /// <summary>
    /// Interaction logic for CDNUserControl.xaml
    /// </summary>
    public partial class CDNUserControl : UserControl
    {
        public CDNUserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App.GetInstance<ch.cyberduck.core.local.BrowserLauncher>().open(e.Uri.AbsoluteUri);
        }
    }
}
