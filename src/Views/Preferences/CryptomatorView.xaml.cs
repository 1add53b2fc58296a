/*
 * Cryptomator preferences page that, while active, two-way binds the auto-detect and keychain
 * checkboxes to a CryptomatorViewModel. The bindings are disposed when the view deactivates.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    /// <summary>
    /// Interaction logic for CryptomatorView.xaml
    /// </summary>
    public partial class CryptomatorView : CryptomatorViewBase
    {
        public CryptomatorView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.AutoDetect, v => v.AutoDetect.IsChecked));
                d(this.Bind(ViewModel, vm => vm.UseKeychain, v => v.UseKeychain.IsChecked));
            });
        }
    }

    /// <summary>
    /// Non-generic base class that lets the XAML root name a concrete type standing for
    /// ReactiveUserControl of this view model.
    /// </summary>
    public abstract class CryptomatorViewBase : ReactiveUserControl<CryptomatorViewModel>
    {
    }
}
