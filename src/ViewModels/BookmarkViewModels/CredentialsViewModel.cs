/*
 * Credentials panel: username and password pass through the wrapper into the host's credentials,
 * each write reported to the editor; the panel shows only where the protocol lets the username be
 * set.
 */
namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

public class CredentialsViewModel : BookmarkPanelViewModel
{
    private readonly CredentialsWrapper credentials;

    public CredentialsViewModel(BackedHostBridge bookmark, CredentialsWrapper credentials) : base(bookmark)
    {
        this.credentials = credentials;
    }

    public override bool Available => Host.getProtocol().isUsernameConfigurable();

    /// <summary>
    /// The password field may stay disabled while the panel shows.
    /// </summary>
    public bool IsPasswordEnabled => Host.getProtocol().isPasswordConfigurable();

    public string Password
    {
        get { return credentials.Password; }
        set { Write(() => credentials.Password = value); }
    }

    public string Username
    {
        get { return credentials.Username; }
        set { Write(() => credentials.Username = value); }
    }
}
