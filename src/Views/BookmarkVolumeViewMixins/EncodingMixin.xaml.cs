/*
 * Encoding panel: Available sets its visibility, and the combo box lists the view model's
 * encodings with the choice bound both ways.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class EncodingMixin : EncodingMixinBase {

    public EncodingMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            // The list is bound before the selection, so the selected item can be found in it.
            din(this.OneWayBind(ViewModel!, static vm => vm.Encodings, static v => v.Encoding.ItemsSource));
            din(this.Bind(ViewModel!, static vm => vm.Encoding, static v => v.Encoding.SelectedItem));
        });
    }
}
public abstract class EncodingMixinBase : ReactiveUserControl<EncodingViewModel> {
}
