/*
 * Preferences view for sync conflict handling and versioning, whose controls are bound to a
 * VersionsViewModel each time the view is activated.
 */
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using ReactiveUI;
using System.Windows;
using System.Windows.Controls;


namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    /// <summary>
    /// Interaction logic for VersionsView.xaml
    /// </summary>
    public partial class VersionsView : VersionsViewBase
    {
        /// <summary>
        /// Initializes a new instance of the VersionsView class
        /// </summary>
        public VersionsView()
        {
            this.InitializeComponent();
            // Bindings are created on activation, and each is passed to d so it is disposed on
            // deactivation. ConflictActions flows one way into the list, while the selected action
            // and the versioning checkbox bind both ways.
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(this.ViewModel, vm => vm.ConflictActions, v => v.SyncConflictAction.ItemsSource));
                d(this.Bind(this.ViewModel, vm => vm.ConflictAction, v => v.SyncConflictAction.SelectedItem));
                d(this.Bind(this.ViewModel, vm => vm.Versioning, v => v.EnableVersioning.IsChecked));
            });
        }
    }
}
