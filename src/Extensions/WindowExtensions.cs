using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace ch.iterate.mountainduck.windows.Extensions
{
    /// <summary>
    /// Shows windows owned by a native window given by its handle, for example an Explorer window
    /// that asked for the dialog. Without a handle the window has no owner.
    /// </summary>
    public static class WindowExtensions
    {
        public static void ShowWithOwner(this Window window, IntPtr? owner)
        {
            SetOwner(window, owner);
            window.Show();
        }

        /// <summary>
        /// Queues the modal dialog on the window's dispatcher; the task completes with the dialog
        /// result once the window closes.
        /// </summary>
        public static Task<bool?> ShowWithOwnerDialog(this Window window, IntPtr? owner)
        {
            SetOwner(window, owner);
            return window.Dispatcher.InvokeAsync(window.ShowDialog).Task;
        }

        private static void SetOwner(Window window, IntPtr? owner)
        {
            if (owner.HasValue)
            {
                new WindowInteropHelper(window).Owner = owner.Value;
            }
        }
    }
}
