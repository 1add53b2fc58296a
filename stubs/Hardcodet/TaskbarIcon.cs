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
    }
}
