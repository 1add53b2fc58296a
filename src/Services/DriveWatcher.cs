/*
 * Reports removal of drive-lettered volumes, but only for letters the caller opted into.
 * DriveWatcher keeps the watched letters as a bit mask, which Filter sets. The nested
 * DeviceChangeSink owns a window that is registered for volume notifications. It decodes each
 * remove-complete broadcast into one letter, checks that letter against the mask and queues
 * DriveRemoved onto the thread pool. Disposing the watcher destroys the window and unregisters the
 * notification.
 */
using MountainDuck.Core.Events;
using MountainDuck.Core.RpcService;
using MountainDuck.Core.Services.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using org.apache.logging.log4j;
using Windows.Win32;
using Windows.Win32.UI.WindowsAndMessaging;

namespace ch.iterate.mountainduck.windows.Services
{
    public sealed class DriveWatcher : IDriveService, IDisposable
    {
        public static readonly Logger Log = LogManager.getLogger("DriveWatcher");

        public event EventHandler<DriveChangedEventArgs> DriveRemoved;

        private readonly object sync = new object();

        /// <summary>
        /// Bit n stands for letter 'A' + n, so bit 0 is A and bit 25 is Z. Removals are reported
        /// only for letters whose bit is set.
        /// </summary>
        private int filterMask;

        private DeviceChangeSink eventWindow;

        public DriveWatcher()
        {
            eventWindow = new DeviceChangeSink(this);
        }

        private bool disposedValue;

        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    eventWindow.Dispose();
                }

                eventWindow = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Case does not matter. For 'c' the letter becomes 'C', and 'C' - 'A' is 2, so mask is
        /// 0b100 and bit 2 is set or cleared. The lock keeps concurrent updates from losing each
        /// other's bits.
        /// </summary>
        public void Filter(char letter, bool filter)
        {
            letter = char.ToUpper(letter);
            // A-Z
            int mask = (1 << (letter - 'A'));
            lock (sync)
            {
                if (filter)
                {
                    filterMask |= mask;
                }
                else
                {
                    filterMask &= ~mask;
                }
            }
        }

        // Needs to be thread-safe
        internal bool Filtered(char letter)
        {
            letter = char.ToUpper(letter);
            // A-Z
            int mask = (1 << (letter - 'A'));
            // Reads the mask without taking the lock. The sink's window procedure calls this for
            // each removed volume.
            return (filterMask & mask) != 0;
        }

        // Needs to be thread-safe
        internal void OnDriveRemoved(object args)
        {
            DriveRemoved?.Invoke(this, (DriveChangedEventArgs)args);
        }

        /// <summary>
        /// The window handle must exist before RegisterDeviceNotification is called, which is why
        /// the constructor creates it first.
        /// </summary>
        private sealed class DeviceChangeSink : NativeWindow, IDisposable
        {
            private readonly HDEVNOTIFY notifyHandle;

            private readonly DriveWatcher watcher;

            private static readonly CreateParams HiddenWindowParams = new();

            public unsafe DeviceChangeSink(DriveWatcher watcher)
            {
                this.watcher = watcher;
                CreateHandle(HiddenWindowParams);
                
                DEV_BROADCAST_VOLUME devBroadcastVolume = new()
                {
                    dbcv_size = (uint)Marshal.SizeOf(typeof(DEV_BROADCAST_VOLUME)),
                    dbcv_devicetype = (int)DEV_BROADCAST_HDR_DEVICE_TYPE.DBT_DEVTYP_VOLUME
                };

                notifyHandle = PInvoke.RegisterDeviceNotification((Windows.Win32.Foundation.HANDLE)Handle, &devBroadcastVolume, REGISTER_NOTIFICATION_FLAGS.DEVICE_NOTIFY_WINDOW_HANDLE);
            }

            /// <summary>
            /// When the sink is finalized without Dispose, only the notification is unregistered;
            /// the window handle is not destroyed here.
            /// </summary>
            ~DeviceChangeSink()
            {
                Dispose(disposing: false);
            }

            public void Dispose()
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Returns '\0' unless exactly one of bits 0-25 is set. The loop scans down from bit
            /// 25: n leaves its sentinel 26 at the first set bit and becomes -1 at a second set
            /// bit, which ends the loop. Example: 0x4 gives n = 2 and so 'C'. For 0x6, n becomes 2
            /// at bit 2 and then -1 at bit 1, so '\0' is returned and the mask is logged when debug
            /// logging is on.
            /// </summary>
            private static char DriveLetter(uint mask)
            {
                if ((mask & 0x3FFFFFF) == 0)
                {
                    return '\0';
                }

                sbyte n = 26;

                for (sbyte b = 25; n != -1 && b >= 0; b--)
                {
                    if (((mask >> b) & 1) == 1)
                    {
                        n = n == 26 ? b : (sbyte)(-1);
                    }
                }

                if (n == -1 && Log.isDebugEnabled())
                {
                    Log.warn($"Device Changed Drive Letter Mask: {mask:X}");
                }

                return n != -1 ? (char)('A' + n) : '\0';
            }

            private bool disposedValue;

            private void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        DestroyHandle();
                    }

                    PInvoke.UnregisterDeviceNotification(notifyHandle);

                    disposedValue = true;
                }
            }

            /// <summary>
            /// The header's device type is checked before LParam is read as a DEV_BROADCAST_VOLUME.
            /// All other events and device types are ignored.
            /// </summary>
            private unsafe void OnDeviceChanged(System.IntPtr WParam, System.IntPtr LParam)
            {
                if (WParam.ToInt64() == 0x8004) // DBT_DEVICEREMOVECOMPLETE
                {
                    DEV_BROADCAST_HDR* hdr = (DEV_BROADCAST_HDR*)LParam;

                    if (hdr->dbch_devicetype != DEV_BROADCAST_HDR_DEVICE_TYPE.DBT_DEVTYP_VOLUME)
                    {
                        return;
                    }

                    DEV_BROADCAST_VOLUME* vol = (DEV_BROADCAST_VOLUME*)LParam;

                    char letter = DriveLetter(vol->dbcv_unitmask);

                    if (letter != 0 && watcher.Filtered(letter))
                    {
                        DriveChangedEventArgs args = new($@"{letter}:\");
                        // The event is raised off the window thread, so subscribers cannot hold up
                        // message handling.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(watcher.OnDriveRemoved), args);
                    }
                }
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x219) // WM_DEVICECHANGE
                {
                    OnDeviceChanged(m.WParam, m.LParam);
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }
    }
}
