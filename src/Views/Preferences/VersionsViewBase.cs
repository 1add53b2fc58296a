/*
 * Gives VersionsView a non-generic base, closed over VersionsViewModel, that XAML can name.
 */
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    public abstract class VersionsViewBase : ReactiveUserControl<VersionsViewModel>{}
}
