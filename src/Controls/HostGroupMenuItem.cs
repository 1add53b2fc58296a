using System.Windows.Controls;
using System.Windows.Data;
using ch.iterate.mountainduck.windows.ViewModels;

namespace ch.iterate.mountainduck.windows.Controls
{
    /// <summary>
    /// Submenu of one bookmark label. Its header is the label of the HostGroupViewModel set as
    /// DataContext, and it is checked while any host of the label is mounted.
    /// </summary>
    public class HostGroupMenuItem : MenuItem
    {
        public HostGroupMenuItem()
        {
            SetBinding(HeaderProperty, new Binding(nameof(HostGroupViewModel.Label)));
            SetBinding(IsCheckedProperty, new Binding(nameof(HostGroupViewModel.IsMounted)) { Mode = BindingMode.OneWay });
        }
    }
}
