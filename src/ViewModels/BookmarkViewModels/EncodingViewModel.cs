using System.Collections.ObjectModel;
using ch.iterate.mountainduck.windows.Services;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// The first entry of the list ("Default") stands for no encoding set on the bookmark.
/// </summary>
public class EncodingViewModel : BookmarkPanelViewModel
{
    public EncodingViewModel(BackedHostBridge bookmark, EncodingsProvider encodings) : base(bookmark)
    {
        Encodings = encodings.Encodings;
    }

    public override bool Available => Host.getProtocol().isEncodingConfigurable();

    public string Encoding
    {
        get { return Host.getEncoding() ?? Encodings[0]; }
        set
        {
            if (value != null)
            {
                Write(() => Host.setEncoding(value == Encodings[0] ? null : value));
            }
        }
    }

    public ReadOnlyCollection<string> Encodings { get; }
}
