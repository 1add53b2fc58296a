using System;
using System.Windows;
using System.Windows.Interop;
using Ch.Cyberduck.Core.TaskDialog;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using Windows.Win32.UI.Controls;

namespace ch.iterate.mountainduck.windows.Services.Dialog
{
    /// <summary>
    /// Shows a failure of work started from a window as an error dialog owned by that window.
    /// Choosing Try Again asks the caller to retry.
    /// </summary>
    public class WindowReferenceAlertCallback : AlertCallback
    {
        private readonly Window window;

        public WindowReferenceAlertCallback(Window window)
        {
            this.window = window;
        }

        public bool alert(Host host, BackgroundException failure)
        {
            IntPtr owner = window.Dispatcher.Invoke(() => new WindowInteropHelper(window).Handle);
            // Work that belongs to no single host reports a failure without one.
            string title = host == null ? ch.cyberduck.core.preferences.PreferencesFactory.get().getProperty("application.name") : BookmarkNameProvider.toString(host);
            return App.GetInstance<IDialogService>().Show(owner, false, title, TaskDialogIcon.Error,
                failure.Message, failure.getDetail(),
                commonButtons: TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON,
                customButtons: new[] { AlertStrings.TryAgain }).Button == 0;
        }
    }
}
