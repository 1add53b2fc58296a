/*
 * Displays a bookmark's URL as both a link target and visible text, plus an alert element whose
 * visibility the view model controls, all one-way from view model to view.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;
using System.Windows;
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class URLDisplayMixin : URLDisplayMixinBase {

    public URLDisplayMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.OneWayBind(ViewModel, static vm => vm.Alert, static v => v.Alert.Visibility));
            // Url is bound twice so the link target and the displayed text stay equal.
            din(this.OneWayBind(ViewModel, static vm => vm.Url, static v => v.UrlLink.NavigateUri));
            din(this.OneWayBind(ViewModel, static vm => vm.Url, static v => v.UrlText.Text));
        });
    }
}
public abstract class URLDisplayMixinBase : ReactiveUserControl<URLDisplayViewModel> {
}
