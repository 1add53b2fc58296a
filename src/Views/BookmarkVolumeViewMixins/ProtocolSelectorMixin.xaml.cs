/*
 * Lets the user pick a bookmark's protocol from a selector whose selected item stays in two-way
 * sync with the view model, and hides the whole control when it is not available.
 */
using ch.iterate.mountainduck.windows.ViewModels;
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;
using System.Windows;
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class ProtocolSelectorMixin : ProtocolSelectorMixinBase {

    public ProtocolSelectorMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.SelectedProtocol, static v => v.SelectedProtocol.SelectedItem));
        });
    }
}
public abstract class ProtocolSelectorMixinBase : ReactiveUserControl<ProtocolSelectorViewModel> {
}
