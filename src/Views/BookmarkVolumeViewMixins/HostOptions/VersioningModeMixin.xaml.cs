/*
 * Versioning panel: Available sets its visibility and the Versioning checkbox is bound both ways
 * to the view model; the disposer passed to WhenActivated ends both bindings on deactivation.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins.HostOptions;
public partial class VersioningModeMixin : VersioningModeMixinBase {

    public VersioningModeMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.Versioning, static v => v.Versioning.IsChecked));
        });
    }
}
public abstract class VersioningModeMixinBase : ReactiveUserControl<VersioningViewModel> {
}
