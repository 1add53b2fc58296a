using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// The bookmark's credentials as plain properties for the credentials panel.
/// </summary>
public class CredentialsWrapper
{
    public CredentialsWrapper(Credentials credentials)
    {
        Credentials = credentials;
    }

    public Credentials Credentials { get; }

    public string Password
    {
        get { return Credentials.getPassword(); }
        set { Credentials.setPassword(value); }
    }

    public string Username
    {
        get { return Credentials.getUsername(); }
        set { Credentials.setUsername(value); }
    }
}
