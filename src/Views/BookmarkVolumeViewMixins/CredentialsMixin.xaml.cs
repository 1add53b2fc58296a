/*
 * Credentials panel of the bookmark editor: while active, Available sets its visibility, the user
 * name is bound both ways, and IsPasswordEnabled enables the password box.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;
using System.Windows;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public partial class CredentialsMixin : CredentialsMixinBase {

    public CredentialsMixin() {
        InitializeComponent();
        this.WhenActivated(din => {
            din(this.OneWayBind(ViewModel, static vm => vm.Available, static v => v.Visibility));
            din(this.Bind(ViewModel!, static vm => vm.Username, static v => v.Username.Text));
            din(this.OneWayBind(ViewModel, static vm => vm.IsPasswordEnabled, static v => v.Password.IsEnabled));
            // PasswordBox.Password is no dependency property, so it is filled once and written
            // back from PasswordChanged.
            Password.Password = ViewModel?.Password ?? string.Empty;
        });
    }

    private void Password_PasswordChanged(object sender, RoutedEventArgs e) {
        // Null counts as empty, so the echo of filling the box on activation, or an unchanged
        // value, writes nothing back.
        if (ViewModel != null && (ViewModel.Password ?? string.Empty) != Password.Password) {
            ViewModel.Password = Password.Password;
        }
    }
}
/// <summary>
/// Non-generic base that the XAML can use as its root.
/// </summary>
public abstract class CredentialsMixinBase : ReactiveUserControl<CredentialsViewModel> {
}
