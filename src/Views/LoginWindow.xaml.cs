using Ch.Cyberduck.Core.Refresh.ViewModels.Dialogs;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views;

/// <summary>
/// The view registered for the login prompt's view model.
/// </summary>
public partial class LoginWindow : LoginWindowBase
{
    public LoginWindow()
    {
        InitializeComponent();
    }
}

public abstract class LoginWindowBase : ReactiveWindow<LoginViewModel>
{
}
