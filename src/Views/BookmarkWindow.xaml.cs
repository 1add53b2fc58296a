using System;
using System.Windows;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views;

/// <summary>
/// The bookmark editor: shows the view registered for each panel of the view model, and tells
/// the bookmark service when it closes so the next edit opens a new window.
/// </summary>
public partial class BookmarkWindow : BookmarkWindowBase
{
    private readonly IBookmarkService bookmarks;

    public BookmarkWindow(IBookmarkService bookmarks)
    {
        this.bookmarks = bookmarks;
        InitializeComponent();
        Connect.Content = ConnectionStrings.Connect;
        this.WhenActivated(d =>
        {
            d(this.BindCommand(ViewModel, vm => vm.Connect, v => v.Connect));
            Title = BookmarkNameProvider.toString(ViewModel.Host);
            if (Panels.Children.Count == 0)
            {
                foreach (BookmarkPanelViewModel panel in ViewModel.Panels)
                {
                    IViewFor view = ViewLocator.Current.ResolveView(panel);
                    view.ViewModel = panel;
                    Panels.Children.Add((UIElement)view);
                }
            }
        });
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        bookmarks.Closed(ViewModel.Host);
    }
}

/// <summary>
/// XAML cannot use a generic type as its root.
/// </summary>
public abstract class BookmarkWindowBase : ReactiveWindow<BookmarkViewModel>
{
}
