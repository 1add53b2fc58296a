/*
 * Nickname panel: Available sets its visibility, and the Nickname text box is bound both ways to
 * the view model's Nickname while the control is active.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class NicknameMixin : NicknameMixinBase {

    public NicknameMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.Nickname, static v => v.Nickname.Text));
        });
    }
}
public abstract class NicknameMixinBase : ReactiveUserControl<NicknameViewModel> {
}
