/*
 * Shows the host's label set as one line of text and turns each edit back into a new set.
 */
using System;
using System.Linq;
using ch.iterate.mountainduck.windows.Interop;

namespace ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;

/// <summary>
/// Labels as one comma separated text, for example "work, backup".
/// </summary>
public class LabelsViewModel : BookmarkPanelViewModel
{
    public LabelsViewModel(BackedHostBridge bookmark) : base(bookmark)
    {
    }

    public string Labels
    {
        get { return string.Join(", ", JavaSet<string>.Select(Host.getLabels())); }
        set
        {
            Write(() =>
            {
                java.util.HashSet labels = new java.util.HashSet();
                // Pieces are trimmed and blanks and repeats dropped, so " work,, backup ,work"
                // stores {work, backup}; null or empty text stores an empty set.
                foreach (string label in (value ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct())
                {
                    labels.add(label);
                }
                Host.setLabels(labels);
            });
        }
    }
}
