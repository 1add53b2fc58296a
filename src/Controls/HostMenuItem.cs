using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services;
using ch.iterate.mountainduck.windows.ViewModels;

namespace ch.iterate.mountainduck.windows.Controls
{
    /// <summary>
    /// Menu entry of one bookmark or history entry: checked while mounted, with the protocol icon
    /// and a submenu whose entries show as the view model's mount state allows. Bindings listen
    /// weakly, so entries of an earlier menu build are not kept alive by the view model.
    /// </summary>
    public class HostMenuItem : MenuItem
    {
        private static readonly BooleanToVisibilityConverter Visible = new BooleanToVisibilityConverter();

        private HostViewModel viewModel;

        public HostViewModel ViewModel
        {
            get { return viewModel; }
            set
            {
                viewModel = value;
                DataContext = value;
                Items.Clear();
                Items.Add(Entry(ConnectionStrings.Connect, value.ConnectCommand, nameof(HostViewModel.CanConnect)));
                Items.Add(Entry(MainStrings.Disconnect, value.DisconnectCommand, nameof(HostViewModel.IsMounted)));
                Items.Add(Entry(MainStrings.Localize("Reveal in Explorer"), value.RevealCommand, nameof(HostViewModel.IsMounted)));
                Items.Add(Entry(MainStrings.Localize("Open in Terminal"), value.TerminalCommand, nameof(HostViewModel.CanTerminal)));
                Items.Add(new Separator());
                Items.Add(Entry(MainStrings.Localize("Edit Bookmark"), value.EditCommand, nameof(HostViewModel.CanEdit)));
                Items.Add(Entry(LocalizableStrings.Delete, value.DeleteCommand, nameof(HostViewModel.CanDelete)));
            }
        }

        public HostMenuItem()
        {
            SetBinding(HeaderProperty, new Binding(nameof(HostViewModel.Name)));
            SetBinding(IsCheckedProperty, new Binding(nameof(HostViewModel.IsMounted)) { Mode = BindingMode.OneWay });
            Image icon = new Image { Width = BookmarkMenuIconSizeProvider.Instance.HostMenuIconWidth };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(HostViewModel.Icon)));
            Icon = icon;
        }

        private MenuItem Entry(string header, ICommand command, string visibleWhen)
        {
            MenuItem item = new MenuItem { Header = header, Command = command };
            item.SetBinding(VisibilityProperty, new Binding(visibleWhen) { Source = viewModel, Converter = Visible });
            return item;
        }
    }
}
