/*
 * Drive-letter panel: while active, Available sets its visibility, and a combo box lists
 * DriveLetters with the chosen DriveLetter bound both ways; the bindings end when the control
 * deactivates.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins.HostOptions;
public partial class DriveLetterMixin : DriveLetterMixinBase {

    public DriveLetterMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.OneWayBind(ViewModel!, static vm => vm.DriveLetters, static v => v.DriveLetter.ItemsSource));
            // Bound after ItemsSource, so the selection is set into a filled list.
            din(this.Bind(ViewModel!, static vm => vm.DriveLetter, static v => v.DriveLetter.SelectedItem));
        });
    }
}
public abstract class DriveLetterMixinBase : ReactiveUserControl<DriveLetterViewModel> {
}
