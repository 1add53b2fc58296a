/*
 * Implements IDialogService on top of TaskDialog. Both overloads end in the long one. It moves to
 * the dispatcher's thread, maps its arguments onto TaskDialog properties, picks the owner window
 * handle and returns the dialog's result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Ch.Cyberduck.Core.TaskDialog;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using Windows.Win32.UI.Controls;

namespace ch.iterate.mountainduck.windows.Services
{
    /// <summary>
    /// Shows task dialogs on the UI thread; a caller on another thread waits for the result. The
    /// dialog has no radio buttons, verification check box or marquee bar, so those arguments
    /// (which every caller leaves unset) are not shown; expanded information follows the content.
    /// </summary>
    public class TaskDialogService : IDialogService
    {
        /// <summary>
        /// The dispatcher of the UI thread; every dialog is created and shown on its thread.
        /// </summary>
        private readonly Dispatcher dispatcher;

        public TaskDialogService(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public TaskDialogResult Show(bool enableParentWindow, string title, TaskDialogIcon? icon, string mainInstruction, string content, string cancelButton)
        {
            // Passes a zero owner, so the dialog is owned by the active window only when
            // enableParentWindow is set, and by no window otherwise.
            return Show(IntPtr.Zero, enableParentWindow, title, icon, mainInstruction, content,
                commonButtons: TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON, customButtons: new[] { cancelButton });
        }

        public TaskDialogResult Show(IntPtr hWndParent, bool enableParentWindow, string title, TaskDialogIcon? icon, string mainInstruction, string content,
            string expandedInfo = null, bool expandedByDefault = false, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons = default,
            string[] commandLinks = null, string[] radioButtons = null, string[] customButtons = null,
            bool showMarqueeProgressBar = false, bool showProgressBar = false, string verificationText = null, string footer = null,
            bool verificationChecked = false, TaskDialogIcon? footerIcon = null, bool allowDialogCancellation = false,
            TaskDialog.TaskDialogHandler callback = null, bool enableCallbackTimer = false)
        {
            // Off the UI thread the method calls itself again through a synchronous Invoke with
            // the same arguments. The calling thread blocks until the dialog on the UI thread
            // returns its result.
            if (!dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() => Show(hWndParent, enableParentWindow, title, icon, mainInstruction, content, expandedInfo,
                    expandedByDefault, commonButtons, commandLinks, radioButtons, customButtons, showMarqueeProgressBar, showProgressBar,
                    verificationText, footer, verificationChecked, footerIcon, allowDialogCancellation, callback, enableCallbackTimer));
            }
            // For content "Failed" with expanded info "Timeout", the content becomes
            // "Failed\n\nTimeout"; a null or empty expanded info leaves the content unchanged.
            TaskDialog dialog = new TaskDialog
            {
                Title = title,
                MainIcon = icon,
                MainInstruction = mainInstruction,
                Content = string.IsNullOrEmpty(expandedInfo) ? content : $"{content}\n\n{expandedInfo}",
                CommonButtons = commonButtons,
                CommandLinks = commandLinks,
                CustomButtons = customButtons,
                ShowProgressBar = showProgressBar,
                FooterIcon = footerIcon,
                Footer = footer,
                Callback = callback,
                EnableCallbackTimer = enableCallbackTimer,
                AllowDialogCancellation = allowDialogCancellation,
            };
            IntPtr owner = hWndParent;
            // A nonzero handle from the caller always wins; the active window is looked up only
            // when no handle is given and enableParentWindow is set.
            if (owner == IntPtr.Zero && enableParentWindow)
            {
                // Application.Current is null outside a WPF application; when no window is active,
                // the owner stays zero.
                Window active = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
                if (active != null)
                {
                    owner = new WindowInteropHelper(active).Handle;
                }
            }
            return dialog.Show(owner);
        }
    }
}
