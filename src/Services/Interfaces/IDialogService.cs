using System;
using Ch.Cyberduck.Core.TaskDialog;
using Windows.Win32.UI.Controls;

namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// Shows task dialogs. The result's Button is the common button's id, or the index of the
    /// chosen command link or custom button (command links first).
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// A confirmation: the action button <paramref name="cancelButton"/> beside the common
        /// Cancel button, so any result other than IDCANCEL confirms.
        /// </summary>
        TaskDialogResult Show(bool enableParentWindow, string title, TaskDialogIcon? icon, string mainInstruction, string content, string cancelButton);

        /// <summary>
        /// The dialog is owned by <paramref name="hWndParent"/>; when that is zero and
        /// <paramref name="enableParentWindow"/> is set, by the application's active window.
        /// </summary>
        TaskDialogResult Show(IntPtr hWndParent, bool enableParentWindow, string title, TaskDialogIcon? icon, string mainInstruction, string content,
            string expandedInfo = null, bool expandedByDefault = false, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons = default,
            string[] commandLinks = null, string[] radioButtons = null, string[] customButtons = null,
            bool showMarqueeProgressBar = false, bool showProgressBar = false, string verificationText = null, string footer = null,
            bool verificationChecked = false, TaskDialogIcon? footerIcon = null, bool allowDialogCancellation = false,
            TaskDialog.TaskDialogHandler callback = null, bool enableCallbackTimer = false);
    }
}
