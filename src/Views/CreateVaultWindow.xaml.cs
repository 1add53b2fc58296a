using System.Windows;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.ViewModels;

namespace ch.iterate.mountainduck.windows.Views
{
    /// <summary>
    /// Asks for a vault's name, passphrase and region; its DataContext is a NewVaultViewModel.
    /// </summary>
    public partial class CreateVaultWindow : Window
    {
        public CreateVaultWindow()
        {
            InitializeComponent();
            DataContext = new NewVaultViewModel();
            Title = FolderStrings.Create;
            Create.Content = FolderStrings.Create;
            Cancel.Content = FolderStrings.Cancel;
        }

        private void Create_Click(object sender, RoutedEventArgs e)
        {
            // A blank name keeps the dialog open.
            if (!string.IsNullOrWhiteSpace(((NewVaultViewModel)DataContext).Name))
            {
                DialogResult = true;
            }
        }

        private void Passphrase_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((NewVaultViewModel)DataContext).Passphrase = Passphrase.Password;
        }
    }
}
