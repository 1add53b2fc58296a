/*
 * Offers a time zone list from the view model and keeps the chosen zone in two-way sync, hiding
 * when unavailable.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class TimezoneMixin : TimezoneMixinBase {

    public TimezoneMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            // The list is bound before the selection so the selected zone can be matched against
            // filled items.
            din(this.OneWayBind(ViewModel!, static vm => vm.Timezones, static v => v.Timezone.ItemsSource));
            din(this.Bind(ViewModel!, static vm => vm.TimeZone, static v => v.Timezone.SelectedItem));
        });
    }
}
public abstract class TimezoneMixinBase : ReactiveUserControl<TimezoneViewModel> {
}
