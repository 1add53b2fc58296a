using System;
using ch.cyberduck.core;
using ch.iterate.mountainduck.fs;
using ch.iterate.mountainduck.service;
using ch.iterate.mountainduck.windows.Extensions;
using ch.iterate.mountainduck.windows.Model.Shares.SDS;
using ch.iterate.mountainduck.windows.ViewModels.SDS;
using ch.iterate.mountainduck.windows.Views;
using System.Threading;
using System.Windows;

namespace ch.iterate.mountainduck.windows.Services;

using Controller = ch.cyberduck.core.Controller;

/// <summary>
/// Receives the parent window handle from shared code and opens the upload-share dialog for a
/// folder on a data-room mount, on the UI thread. The dialog creates the share and closes itself.
/// </summary>
public class UploadShareController : UploadShareService, WindowAwareService
{
    private nint? windowParent;

    public UploadShareController(Controller c)
    {
    }

    void WindowAwareService.withWindow(Object window)
    {
        // Other handle types keep the previous parent.
        windowParent = window switch
        {
            java.lang.Integer intHandle => intHandle.intValue(),
            java.lang.Long longHandle => (nint)longHandle.longValue(),
            nint ptr => ptr,
            _ => windowParent
        };
    }

    public void create(Filesystem fs, Path folder)
    {
        if (Thread.CurrentThread != Application.Current.Dispatcher.Thread)
        {
            Application.Current.Dispatcher.Invoke(() => create(fs, folder));
            return;
        }
        new CreateSDSUploadShareWindow(new CreateSDSUploadShareViewModel(new CreateSDSUploadShareModel(fs, folder)))
            .ShowWithOwnerDialog(windowParent);
    }
}
