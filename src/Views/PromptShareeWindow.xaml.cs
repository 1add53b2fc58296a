using Ch.Cyberduck.Core.Refresh.ViewModels.Dialogs;
using Ch.Cyberduck.Core.Refresh.Views;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views;

/// <summary>
/// The view for the prompt asking whom to share with; windows are made by its Factory.
/// </summary>
public partial class PromptShareeWindow : PromptShareeWindowBase
{
    public PromptShareeWindow()
    {
        InitializeComponent();
    }

    public class Factory : IWindowFactory<PromptShareeViewModel>
    {
    }
}

public abstract class PromptShareeWindowBase : ReactiveWindow<PromptShareeViewModel>
{
}
