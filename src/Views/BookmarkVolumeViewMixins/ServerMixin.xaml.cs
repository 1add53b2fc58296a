/*
 * Edits a bookmark's server hostname and port, each bound two-way to the view model, while
 * separate view-model flags decide whether each field can be edited.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class ServerMixin : ServerMixinBase {
    public ServerMixin() {
        InitializeComponent();
        // The enabled-state bindings sit beside the value bindings, so a locked field still shows
        // its current value.
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.OneWayBind(ViewModel, static vm => vm.IsHostEnabled, static v => v.Hostname.IsEnabled));
            din(this.Bind(ViewModel, static vm => vm.Hostname, static v => v.Hostname.Text));
            din(this.OneWayBind(ViewModel, static vm => vm.IsPortEnabled, static v => v.Port.IsEnabled));
            din(this.Bind(ViewModel, static vm => vm.Port, static v => v.Port.Value));
        });
    }
}
public abstract class ServerMixinBase : ReactiveUserControl<ServerViewModel> {
}
