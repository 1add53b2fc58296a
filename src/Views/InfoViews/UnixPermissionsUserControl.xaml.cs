/*
 * Code-behind for the Unix permissions panel; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.InfoViews
{
    /// <summary>
    /// Interaction logic for UnixPermissionsUserControl.xaml
    /// </summary>
    public partial class UnixPermissionsUserControl : UserControl
    {
        public UnixPermissionsUserControl()
        {
            InitializeComponent();
        }
    }
}
