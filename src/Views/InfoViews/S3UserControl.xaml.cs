/*
 * Code-behind for the S3 info panel. Beyond loading its layout, it hands each hyperlink navigation
 * request's absolute URI to App's BrowserLauncher.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ch.iterate.mountainduck.windows.Views.InfoViews
{
    /// <summary>
    /// Interaction logic for S3UserControl.xaml
    /// </summary>
    public partial class S3UserControl : UserControl
    {
        public S3UserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App.GetInstance<ch.cyberduck.core.local.BrowserLauncher>().open(e.Uri.AbsoluteUri);
        }
    }
}
