// Stand-in for the maker's task dialog library (Ch.Cyberduck.Core.TaskDialog). Instead of the
// Win32 task dialog it builds a plain WPF window with the same parts: icon, instruction, content,
// buttons, footer with links, progress bar and the callback (created, timer, hyperlink).
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public enum TaskDialogIcon
    {
        Warning,
        Error,
        Information,
        INFORMATION = Information,
        Question,
        License,
    }

    /// <summary>Button is the id of the button that closed the dialog: a common button's
    /// MESSAGEBOX_RESULT, or a custom button's index (command links follow the custom buttons).</summary>
    public readonly record struct TaskDialogResult(MESSAGEBOX_RESULT Button);

    public abstract class TaskDialogEventArgs : EventArgs
    {
        protected readonly TaskDialog Dialog;

        protected TaskDialogEventArgs(TaskDialog dialog)
        {
            Dialog = dialog;
        }
    }

    public sealed class TaskDialogCreatedEventArgs : TaskDialogEventArgs
    {
        internal TaskDialogCreatedEventArgs(TaskDialog dialog) : base(dialog) { }

        public void SetProgressBarRange(short min, short max)
        {
            Dialog.progress.Minimum = min;
            Dialog.progress.Maximum = max;
        }
    }

    public sealed class TaskDialogTimerEventArgs : TaskDialogEventArgs
    {
        internal TaskDialogTimerEventArgs(TaskDialog dialog) : base(dialog) { }

        public void SetProgressBarPosition(uint position)
        {
            Dialog.progress.Value = position;
        }

        public void ClickButton(int button)
        {
            Dialog.Close((MESSAGEBOX_RESULT)button);
        }
    }

    public sealed class TaskDialogHyperlinkClickedEventArgs : TaskDialogEventArgs
    {
        private readonly string href;

        internal TaskDialogHyperlinkClickedEventArgs(TaskDialog dialog, string href) : base(dialog)
        {
            this.href = href;
        }

        /// <summary>Opens the link through the core's browser launcher.</summary>
        public void Open()
        {
            ch.cyberduck.core.local.BrowserLauncherFactory.get().open(href);
        }
    }

    public class TaskDialog
    {
        /// <summary>Return true to mark a notification as handled.</summary>
        public delegate bool TaskDialogHandler(object sender, EventArgs e);

        private static readonly Regex Link = new Regex("<a href=\"([^\"]*)\">(.*?)</a>");
        private static readonly (TASKDIALOG_COMMON_BUTTON_FLAGS Flag, MESSAGEBOX_RESULT Id, string Text)[] Common =
        {
            (TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, MESSAGEBOX_RESULT.IDOK, "OK"),
            (TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_YES_BUTTON, MESSAGEBOX_RESULT.IDYES, "Yes"),
            (TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_NO_BUTTON, MESSAGEBOX_RESULT.IDNO, "No"),
            (TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_RETRY_BUTTON, MESSAGEBOX_RESULT.IDRETRY, "Retry"),
            (TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON, MESSAGEBOX_RESULT.IDCANCEL, "Cancel"),
            (TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CLOSE_BUTTON, MESSAGEBOX_RESULT.IDCLOSE, "Close"),
        };

        internal readonly ProgressBar progress = new ProgressBar { Height = 16, Margin = new Thickness(0, 8, 0, 0) };
        private Window window;
        private MESSAGEBOX_RESULT? button;

        public string Title { get; set; }
        public TaskDialogIcon? MainIcon { get; set; }
        public string MainInstruction { get; set; }
        public string Content { get; set; }
        public TASKDIALOG_COMMON_BUTTON_FLAGS CommonButtons { get; set; }
        public string[] CustomButtons { get; set; }
        public string[] CommandLinks { get; set; }
        public bool ShowProgressBar { get; set; }
        public TaskDialogIcon? FooterIcon { get; set; }
        public string Footer { get; set; }
        public TaskDialogHandler Callback { get; set; }
        public bool EnableCallbackTimer { get; set; }
        public bool AllowDialogCancellation { get; set; }

        /// <summary>Shows the dialog modally, owned by the given window handle when not zero. Its X and
        /// Escape close it (as IDCANCEL) only when cancellation is allowed or a Cancel button is shown.</summary>
        public TaskDialogResult Show(IntPtr owner)
        {
            StackPanel body = new StackPanel { Margin = new Thickness(12) };
            StackPanel head = new StackPanel { Orientation = Orientation.Horizontal };
            if (MainIcon is TaskDialogIcon icon)
            {
                head.Children.Add(new Image { Source = IconSource(icon), Width = 32, Height = 32, Margin = new Thickness(0, 0, 12, 0) });
            }
            head.Children.Add(new TextBlock { Text = MainInstruction, FontSize = 16, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center });
            body.Children.Add(head);
            if (!string.IsNullOrEmpty(Content))
            {
                body.Children.Add(Text(Content));
            }
            if (ShowProgressBar)
            {
                body.Children.Add(progress);
            }
            int id = 0;
            foreach (string link in CommandLinks ?? Array.Empty<string>())
            {
                body.Children.Add(Button(link, (MESSAGEBOX_RESULT)id++, HorizontalAlignment.Stretch));
            }
            WrapPanel buttons = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            foreach (string custom in CustomButtons ?? Array.Empty<string>())
            {
                buttons.Children.Add(Button(custom, (MESSAGEBOX_RESULT)id++, HorizontalAlignment.Right));
            }
            foreach (var common in Common)
            {
                if (CommonButtons.HasFlag(common.Flag))
                {
                    buttons.Children.Add(Button(common.Text, common.Id, HorizontalAlignment.Right));
                }
            }
            body.Children.Add(buttons);
            if (!string.IsNullOrEmpty(Footer))
            {
                StackPanel foot = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 12, 0, 0) };
                if (FooterIcon is TaskDialogIcon footerIcon)
                {
                    foot.Children.Add(new Image { Source = IconSource(footerIcon), Width = 16, Height = 16, Margin = new Thickness(0, 0, 6, 0) });
                }
                foot.Children.Add(Text(Footer));
                body.Children.Add(foot);
            }

            window = new Window
            {
                Title = Title,
                Content = body,
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 520,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = owner == IntPtr.Zero ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
            };
            if (owner != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = owner;
            }
            DispatcherTimer timer = null;
            window.Loaded += (_, _) =>
            {
                Callback?.Invoke(this, new TaskDialogCreatedEventArgs(this));
                if (EnableCallbackTimer)
                {
                    // The Win32 dialog sends its timer notification about every 200 ms.
                    timer = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Normal,
                        (_, _) => Callback?.Invoke(this, new TaskDialogTimerEventArgs(this)), window.Dispatcher);
                }
            };
            bool cancellable = AllowDialogCancellation || CommonButtons.HasFlag(TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON);
            window.Closing += (_, e) => e.Cancel = button == null && !cancellable;
            window.KeyDown += (_, e) =>
            {
                if (e.Key == Key.Escape && cancellable)
                {
                    Close(MESSAGEBOX_RESULT.IDCANCEL);
                }
            };
            window.Closed += (_, _) => timer?.Stop();
            window.ShowDialog();
            return new TaskDialogResult(button ?? MESSAGEBOX_RESULT.IDCANCEL);
        }

        internal void Close(MESSAGEBOX_RESULT id)
        {
            button = id;
            window.Close();
        }

        private Button Button(string text, MESSAGEBOX_RESULT id, HorizontalAlignment alignment)
        {
            Button result = new Button { Content = text, MinWidth = 80, Padding = new Thickness(8, 2, 8, 2), Margin = new Thickness(4), HorizontalAlignment = alignment };
            result.Click += (_, _) => Close(id);
            return result;
        }

        /// <summary>Text in which every &lt;a href="..."&gt;label&lt;/a&gt; becomes a hyperlink that raises
        /// the hyperlink notification.</summary>
        private TextBlock Text(string text)
        {
            TextBlock block = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) };
            int last = 0;
            foreach (Match match in Link.Matches(text))
            {
                block.Inlines.Add(new Run(text.Substring(last, match.Index - last)));
                Hyperlink link = new Hyperlink(new Run(match.Groups[2].Value));
                string href = match.Groups[1].Value;
                link.Click += (_, _) => Callback?.Invoke(this, new TaskDialogHyperlinkClickedEventArgs(this, href));
                block.Inlines.Add(link);
                last = match.Index + match.Length;
            }
            block.Inlines.Add(new Run(text.Substring(last)));
            return block;
        }

        private static BitmapSource IconSource(TaskDialogIcon icon)
        {
            System.Drawing.Icon system = icon switch
            {
                TaskDialogIcon.Warning => System.Drawing.SystemIcons.Warning,
                TaskDialogIcon.Error => System.Drawing.SystemIcons.Error,
                TaskDialogIcon.Question => System.Drawing.SystemIcons.Question,
                TaskDialogIcon.License => System.Drawing.SystemIcons.Shield,
                _ => System.Drawing.SystemIcons.Information,
            };
            return Imaging.CreateBitmapSourceFromHIcon(system.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
