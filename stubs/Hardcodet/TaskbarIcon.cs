// Stand-in for Hardcodet.NotifyIcon.Wpf's TaskbarIcon (package not served): hands on to the
// served H.NotifyIcon.Wpf TaskbarIcon (Icon, IconSource, ToolTipText, ContextMenu, Dispose ...).
// Like the original, the tray icon is created as soon as the control is constructed in code,
// rather than when it is loaded into a window.
namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        public TaskbarIcon()
        {
            ForceCreate(false);
        }

        /// <summary>Like the original's, settable from any thread (the tray animation sets it from a timer).</summary>
        public new System.Drawing.Icon Icon
        {
            set
            {
                if (Dispatcher.CheckAccess())
                {
                    base.Icon = value;
                }
                else
                {
                    Dispatcher.InvokeAsync(() => base.Icon = value);
                }
            }
        }
    }
}
