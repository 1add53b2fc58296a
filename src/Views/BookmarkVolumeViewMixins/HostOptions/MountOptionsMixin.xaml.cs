/*
 * Mount options panel: Available sets its visibility, and the AutoConnect and AutoDisconnect
 * checkboxes are bound both ways to the view model's flags of the same names for as long as the
 * control is active.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins.HostOptions;
public partial class MountOptionsMixin : MountOptionsMixinBase {

    public MountOptionsMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.AutoConnect, static v => v.AutoConnect.IsChecked));
            din(this.Bind(ViewModel!, static vm => vm.AutoDisconnect, static v => v.AutoDisconnect.IsChecked));
        });
    }
}
public abstract class MountOptionsMixinBase : ReactiveUserControl<MountOptionsViewModel> {
}
