/*
 * Panel editing the bookmark's nickname directly on the host, reporting each write to the editor.
 */
namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

public class NicknameViewModel : BookmarkPanelViewModel
{
    public NicknameViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public string Nickname
    {
        get { return Host.getNickname(); }
        set { Write(() => Host.setNickname(value)); }
    }
}
