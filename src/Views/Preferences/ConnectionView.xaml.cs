/*
 * Connection preferences page that, while active, two-way binds checkboxes, a protocol selector
 * and numeric fields to a ConnectionViewModel, and wires its proxy-settings and log commands to
 * buttons. Every binding is handed to the activation disposable, so deactivation removes them all.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    /// <summary>
    /// Interaction logic for ConnectionView.xaml
    /// </summary>
    public partial class ConnectionView : ConnectionViewBase
    {
        public ConnectionView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.Bind(this.ViewModel, vm => vm.ConfirmDisconnect, v => v.ConfirmDisconnect.IsChecked));
                d(this.Bind(this.ViewModel, vm => vm.DebugLogging, v => v.DebugLogging.IsChecked));
                d(this.Bind(this.ViewModel, vm => vm.DefaultProtocol, v => v.DefaultProtocol.SelectedItem));
                d(this.Bind(this.ViewModel, vm => vm.DelaySeconds, v => v.DelaySeconds.Value));
                d(this.Bind(this.ViewModel, vm => vm.NumberOfRetries, v => v.NumberOfRetries.Value));
                d(this.Bind(this.ViewModel, vm => vm.RepeatFailed, v => v.RepeatFailed.IsChecked));
                d(this.Bind(this.ViewModel, vm => vm.TimeoutSeconds, v => v.TimeoutSeconds.Value));
                d(this.Bind(this.ViewModel, vm => vm.UseKeychain, v => v.UseKeychain.IsChecked));
                // The UseProxy checkbox maps to the model's UseSystemProxy property, not to a
                // property of its own name.
                d(this.Bind(this.ViewModel, vm => vm.UseSystemProxy, v => v.UseProxy.IsChecked));
                // BindCommand attaches each command to its button, so the button's enabled state
                // also follows the command's CanExecute.
                d(this.BindCommand(this.ViewModel, vm => vm.ChangeSettingsCommand, v => v.ProxySettings));
                d(this.BindCommand(this.ViewModel, vm => vm.ShowLogCommand, v => v.Log));
                // RepeatFailed also drives whether the delay and retry-count fields are enabled,
                // so they are editable only while it is true.
                d(this.OneWayBind(this.ViewModel, vm => vm.RepeatFailed, v => v.DelaySeconds.IsEnabled));
                d(this.OneWayBind(this.ViewModel, vm => vm.RepeatFailed, v => v.NumberOfRetries.IsEnabled));
            });
        }
    }

    public abstract class ConnectionViewBase : ReactiveUserControl<ConnectionViewModel>
    {
    }
}
