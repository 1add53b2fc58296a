/*
 * Bandwidth preferences page that binds a download selector and an upload selector to a
 * BandwidthViewModel while the view is active. The bindings are disposed when the view
 * deactivates.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    /// <summary>
    /// Interaction logic for BandwidthView.xaml
    /// </summary>
    public partial class BandwidthView : BandwidthViewBase
    {
        public BandwidthView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Both selectors are filled from the same BandwidthItems collection, one-way from
                // the model.
                d(this.OneWayBind(this.ViewModel, vm => vm.BandwidthItems, v => v.DownloadBandwidth.ItemsSource));
                d(this.OneWayBind(this.ViewModel, vm => vm.BandwidthItems, v => v.UploadBandwidth.ItemsSource));
                // Each selection binds two-way to its own throttle property, so download and
                // upload are limited independently.
                d(this.Bind(this.ViewModel, vm => vm.DownloadThrottle, v => v.DownloadBandwidth.SelectedItem));
                d(this.Bind(this.ViewModel, vm => vm.UploadThrottle, v => v.UploadBandwidth.SelectedItem));
            });
        }
    }

    public abstract class BandwidthViewBase : ReactiveUserControl<BandwidthViewModel>
    {
    }
}
