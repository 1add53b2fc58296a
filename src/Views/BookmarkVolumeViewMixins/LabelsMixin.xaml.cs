/*
 * Labels panel: Available sets its visibility, and the Labels text box edits the view model's
 * Labels text both ways while the control is active.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class LabelsMixin : LabelsMixinBase {

    public LabelsMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.Labels, static v => v.Labels.Text));
        });
    }
}
public abstract class LabelsMixinBase : ReactiveUserControl<LabelsViewModel> {
}
