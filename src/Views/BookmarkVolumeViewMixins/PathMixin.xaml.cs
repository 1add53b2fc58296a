/*
 * Shows a bookmark's path as an editable text box that appears only while the view model reports
 * it available.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class PathMixin : PathMixinBase {

    public PathMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.Path, static v => v.Path.Text));
        });
    }
}
/// <summary>
/// Non-generic base so the XAML root can derive from the generic control.
/// </summary>
public abstract class PathMixinBase : ReactiveUserControl<PathViewModel> {
}
