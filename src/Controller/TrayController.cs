/*
 * Drives the notification-area icon and its context menu. Menu yields the menu items in display
 * order, and preferences decide whether the quota and help entries appear. SyncState switches
 * between a static idle or pause icon and a 100 ms timer that steps through ten numbered frames.
 * SyncState and the timer callback share the animation fields under syncLock. Every icon change
 * goes through UpdateTaskbarIcon, which looks up the current IconRef under the color provider's
 * base tray path through a cache, so a color change reloads the same icon from a different path.
 */
using Hardcodet.Wpf.TaskbarNotification;
using ReactiveUI;
using Splat;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Controls;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Services;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.iterate.mountainduck.windows.ViewModels;
using Ch.Cyberduck.Core.Refresh.Services;
using org.apache.logging.log4j;

namespace ch.iterate.mountainduck.windows.Controller
{
    public class TrayController : AppController
    {
        private readonly MenuItem AboutMenuItem = new MenuItem
        {
            Header = Localization.About
        };

        private readonly IAppService appService;
        private readonly MenuItem HelpMenuItem = new MenuItem { Header = MainStrings.Help };

        /// <summary>
        /// Keyed by base path and icon, so each color scheme keeps its own entries. A null resource
        /// is cached too and is not looked up again.
        /// </summary>
        private readonly Dictionary<(string BaseTrayPath, IconRef icon), Icon> iconCache = new();
        private readonly Win32IconProvider iconProvider;
        private readonly IconRef[] icons;
        private readonly IconRef idleIcon;
        private readonly IconRef pauseIcon;
        private readonly PlatformColorProvider platformColorProvider;
        private readonly MenuItem ExtendQuotaMenuItem = new MenuItem { Header = DiskStrings.ExtendQuota };
        private readonly MenuItem PreferencesMenuItem = new MenuItem { Header = MainStrings.Preferences };
        private readonly MenuItem QuitMenuItem = new MenuItem { Header = LocalizableStrings.Exit };
        /// <summary>
        /// When true, frames run 0 to 9 and back again instead of wrapping from 9 to 0. It is read
        /// once, at construction.
        /// </summary>
        private readonly bool syncAnimationReverse;
        /// <summary>
        /// Guards syncAnimation, syncAnimationState and currentIcon between SyncState and the timer
        /// callback.
        /// </summary>
        private readonly object syncLock = new();
        private readonly System.Threading.Timer timer;
        private IconRef currentIcon;
        private bool syncAnimation;
        /// <summary>
        /// Angle is the index of the next frame in icons. Step is the change per tick: 1 or -1
        /// while animating, 0 when stopped, which makes a pending tick do nothing.
        /// </summary>
        private (int Angle, int Step) syncAnimationState;

        public TrayController(TaskbarIcon taskbarIcon, PlatformColorProvider platformColorProvider, Win32IconProvider iconProvider, IAppService appService)
        {
            Log = LogManager.getLogger("TrayController");

            TaskbarIcon = taskbarIcon;
            this.platformColorProvider = platformColorProvider;
            this.iconProvider = iconProvider;
            this.appService = appService;

            AboutMenuItem.Command = new AboutWindowCommand();
            ExtendQuotaMenuItem.Command = new ExtendQuotaCommand();
            HelpMenuItem.Command = new HelpCommand();
            PreferencesMenuItem.Command = new PreferencesCommand();
            QuitMenuItem.Command = new ShutdownCommand();

            idleIcon = new IconRef(Preferences.getProperty("app.icon.idle.index"));
            pauseIcon = new IconRef(Preferences.getProperty("app.icon.pause.index"));
            // Ten frames named after their indexes, "0" to "9". The reverse animation's bounds of
            // 0 and 9 rely on this length.
            icons = new IconRef[10];
            for (var i = icons.Length - 1; i >= 0; i--)
            {
                icons[i] = new IconRef(i.ToString());
            }
            currentIcon = idleIcon;
            syncAnimationReverse = Preferences.getBoolean("app.icon.animation.reverse");
            // Created with no due time, so it fires only after SyncState calls Change.
            timer = new Timer(OnSync);

            // Shows the idle icon at once. It must come after currentIcon and the providers that
            // Resolve reads are assigned.
            UpdateTaskbarIcon();

            platformColorProvider.PlatformColorChanged += PlatformColorProvider_PlatformColorChanged;
        }

        public override Logger Log { get; }

        public TaskbarIcon TaskbarIcon { get; }

        /// <summary>
        /// Lazy: preferences are read, and a new Separator is created, each time the sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable Menu()
        {
            yield return AboutMenuItem;
            if (Preferences.getBoolean("menu.quota.enable"))
                yield return ExtendQuotaMenuItem;
            yield return PreferencesMenuItem;
            if (Preferences.getBoolean("menu.help.enable"))
                yield return HelpMenuItem;
            yield return new Separator();
            yield return QuitMenuItem;
        }

        /// <summary>
        /// true starts the animation, false shows the idle icon and null the pause icon. A repeated
        /// true leaves a running animation and its frame alone. Starting resets to frame 0 with
        /// step 1 and fires the first tick immediately.
        /// </summary>
        public void SyncState(bool? syncing)
        {
            lock (syncLock)
            {
                if (syncing.GetValueOrDefault())
                {
                    if (!syncAnimation)
                    {
                        syncAnimation = true;
                        syncAnimationState = (0, 1);
                        timer.Change(0, 100);
                    }
                }
                else
                {
                    if (syncAnimation)
                    {
                        syncAnimation = false;
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    // Resets even when the animation is already stopped. A tick that read the old
                    // state then fails the comparison in OnSync and cannot overwrite the static
                    // icon.
                    syncAnimationState = (0, 0);
                    currentIcon = syncing != null ? idleIcon : pauseIcon;
                    UpdateTaskbarIcon();
                }
            }
        }

        /// <summary>
        /// Stops the timer before disposing the tray icon it draws on, and unsubscribes so color
        /// changes no longer call into this controller.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            timer.Dispose();
            platformColorProvider.PlatformColorChanged -= PlatformColorProvider_PlatformColorChanged;
            TaskbarIcon.Dispose();
        }

        /// <summary>
        /// Runs on a timer thread. The next state is computed outside the lock and stored only if
        /// syncAnimationState has not changed meanwhile, so a tick that raced with SyncState is
        /// dropped.
        /// </summary>
        private void OnSync(object? _)
        {
            var localState = syncAnimationState;
            if (localState.Step == 0)
                return;
            var newState = localState;
            newState.Angle += newState.Step;
            // Ping-pong: from (8, 1) the angle becomes 9, is held at 9 and the step flips, giving
            // (9, -1). The frames then count down to 0, where the step flips back to 1.
            if (syncAnimationReverse)
            {
                var (angle, step) = newState;
                if (angle <= 0 || angle >= 9)
                {
                    if (angle >= 9)
                        angle = 9;
                    else
                        angle = 0;
                    step = -step;
                }
                newState = (angle, step);
            }
            else
            {
                // Wraps forward: from (9, 1) the angle 10 becomes (10 + 10) % 10 = 0. Adding the
                // length first keeps the result in 0 to 9 even for a negative angle.
                newState.Angle = (newState.Angle + icons.Length) % icons.Length;
            }
            var lockTaken = false;
            try
            {
                // Does not wait: if SyncState holds the lock, this tick is skipped and the next
                // one tries again.
                Monitor.TryEnter(syncLock, ref lockTaken);
                if (!lockTaken)
                    return;
                if (!localState.Equals(syncAnimationState))
                    return;
                syncAnimationState = newState;
                // Shows the frame from before the advance, so the first tick after starting shows
                // frame 0. Under the lock, so a stop right after this tick keeps its icon.
                currentIcon = icons[localState.Angle];
                UpdateTaskbarIcon();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(syncLock);
            }
        }

        private void PlatformColorProvider_PlatformColorChanged(object sender, EventArgs e)
        {
            UpdateTaskbarIcon();
        }

        private void UpdateTaskbarIcon()
        {
            TaskbarIcon.Icon = Resolve(currentIcon);
        }
        /// <summary>
        /// Locked because it runs on timer threads as well as from SyncState and the color handler.
        /// The resource path is the base tray path followed by "/app-" and the icon name.
        /// </summary>
        private Icon? Resolve(IconRef icon)
        {
            Icon? result;
            lock (iconCache)
            {
                var key = (platformColorProvider.BaseTrayPath, icon);
                if (!iconCache.TryGetValue(key, out result))
                {
                    iconCache[key] = result = iconProvider.GetResource($"{key.BaseTrayPath}/app-{key.icon.IconName}");
                }
            }
            return result;
        }

        /// <summary>
        /// Record struct equality compares IconName, so equal names share cache entries.
        /// </summary>
        private readonly record struct IconRef(string IconName) : IEquatable<IconRef>
        {
            public string IconName { get; init; } = IconName;
        }
    }
}
