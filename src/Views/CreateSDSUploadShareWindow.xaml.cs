using System.Windows;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.ViewModels.SDS;

namespace ch.iterate.mountainduck.windows.Views
{
    /// <summary>
    /// Asks for the options of an upload share; its DataContext is the view model it is given,
    /// which closes the window itself.
    /// </summary>
    public partial class CreateSDSUploadShareWindow : Window
    {
        public CreateSDSUploadShareWindow(CreateSDSUploadShareViewModel model)
        {
            InitializeComponent();
            DataContext = model;
            Title = UploadStrings.CreateUploadShare;
            Create.Content = FolderStrings.Create;
            Cancel.Content = FolderStrings.Cancel;
        }

        private void Passphrase_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((CreateSDSUploadShareViewModel)DataContext).Passphrase = Passphrase.Password;
        }

        private void PassphraseConfirmation_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((CreateSDSUploadShareViewModel)DataContext).PassphraseConfirmation = PassphraseConfirmation.Password;
        }
    }
}
