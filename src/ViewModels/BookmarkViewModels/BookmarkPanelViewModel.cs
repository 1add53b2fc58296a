using System;
using ch.cyberduck.core;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// Base of the bookmark editor's panels: each reads and writes fields of the edited host and
/// reports every write, so the editor saves the bookmark and refreshes the other panels.
/// </summary>
public abstract class BookmarkPanelViewModel : ReactiveObject
{
    protected BookmarkPanelViewModel(BackedHostBridge bookmark)
    {
        Bookmark = bookmark;
    }

    public event EventHandler Written;

    /// <summary>
    /// Whether the panel applies to the host's protocol; hidden panels keep their values.
    /// </summary>
    public virtual bool Available => true;

    protected BackedHostBridge Bookmark { get; }

    protected Host Host => Bookmark.Host;

    /// <summary>
    /// Raises a change for every property, so the view re-reads the host.
    /// </summary>
    public void Refresh()
    {
        foreach (var property in GetType().GetProperties())
        {
            this.RaisePropertyChanged(property.Name);
        }
    }

    protected void Write(Action change)
    {
        change();
        Written?.Invoke(this, EventArgs.Empty);
    }
}
