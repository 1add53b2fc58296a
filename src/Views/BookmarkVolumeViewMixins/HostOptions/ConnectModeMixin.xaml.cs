/*
 * Connect-mode panel: while active, Available sets its visibility, and a combo box lists
 * ConnectModes with the chosen ConnectMode bound both ways; the bindings end when the control
 * deactivates.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins.HostOptions;
public partial class ConnectModeMixin : ConnectModeMixinBase {

    public ConnectModeMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.OneWayBind(ViewModel!, static vm => vm.ConnectModes, static v => v.ConnectMode.ItemsSource));
            // Bound after ItemsSource, so the selection is set into a filled list.
            din(this.Bind(ViewModel!, static vm => vm.ConnectMode, static v => v.ConnectMode.SelectedItem));
        });
    }
}
public abstract class ConnectModeMixinBase : ReactiveUserControl<ConnectModeViewModel> {
}
