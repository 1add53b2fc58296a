using System.Windows;

namespace ch.iterate.mountainduck.windows.Views
{
    /// <summary>
    /// Information on the files selected in a mount; its DataContext is the InfoController.
    /// </summary>
    public partial class InfoWindow : Window
    {
        public InfoWindow()
        {
            InitializeComponent();
        }
    }
}
