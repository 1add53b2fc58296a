/*
 * Code-behind for the ACL permissions panel. It opens clicked hyperlinks through the
 * BrowserLauncher obtained from App, and makes a split button show its context menu when opened.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ch.iterate.mountainduck.windows.Views.InfoViews
{
    /// <summary>
    /// Interaction logic for AclPermissionsUserControl.xaml
    /// </summary>
    public partial class AclPermissionsUserControl : UserControl
    {
        public AclPermissionsUserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Passes the clicked link's absolute URI string to the launcher.
            App.GetInstance<ch.cyberduck.core.local.BrowserLauncher>().open(e.Uri.AbsoluteUri);
        }

        private void SplitButton_Opened(object sender, RoutedEventArgs e)
        {
            // Workaround for bug in WPF, see https://stackoverflow.com/a/16129067
            var splitButton = sender as FrameworkElement;
            // Returns without action when the sender is not a FrameworkElement or has no context
            // menu attached.
            if (splitButton == null)
            {
                return;
            }
            if (splitButton.ContextMenu == null)
            {
                return;
            }
            // Sets the button as the menu's placement target before opening, so the menu is
            // positioned against that button.
            splitButton.ContextMenu.PlacementTarget = splitButton;
            splitButton.ContextMenu.IsOpen = true;
        }
    }
}
