using Ch.Cyberduck.Core.Refresh.ViewModels.Dialogs;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views;

/// <summary>
/// The view registered for the copy-URL dialog's view model.
/// </summary>
public partial class CopyUrlWindow : CopyUrlWindowBase
{
    public CopyUrlWindow()
    {
        InitializeComponent();
    }
}

public abstract class CopyUrlWindowBase : ReactiveWindow<CopyUrlViewModel>
{
}
