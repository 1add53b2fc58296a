// Stand-in for the CsWin32-generated Win32 enums and structs that the program uses (the generator
// is not served): message box results, task dialog buttons, device broadcast headers, restart
// manager process records, minidump parameters and MSI UI levels, laid out as in the headers.
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.UI.WindowsAndMessaging
{
    public enum MESSAGEBOX_RESULT
    {
        IDOK = 1,
        IDCANCEL = 2,
        IDRETRY = 4,
        IDYES = 6,
        IDNO = 7,
        IDCLOSE = 8,
    }

    public readonly record struct HDEVNOTIFY(nint Value);

    public enum REGISTER_NOTIFICATION_FLAGS : uint
    {
        DEVICE_NOTIFY_WINDOW_HANDLE = 0,
    }

    public enum DEV_BROADCAST_HDR_DEVICE_TYPE : uint
    {
        DBT_DEVTYP_VOLUME = 2,
    }

    public struct DEV_BROADCAST_HDR
    {
        public uint dbch_size;
        public DEV_BROADCAST_HDR_DEVICE_TYPE dbch_devicetype;
        public uint dbch_reserved;
    }

    public struct DEV_BROADCAST_VOLUME
    {
        public uint dbcv_size;
        public uint dbcv_devicetype;
        public uint dbcv_reserved;
        public uint dbcv_unitmask;
        public ushort dbcv_flags;
    }
}

namespace Windows.Win32.UI.Controls
{
    [Flags]
    public enum TASKDIALOG_COMMON_BUTTON_FLAGS
    {
        TDCBF_OK_BUTTON = 0x1,
        TDCBF_YES_BUTTON = 0x2,
        TDCBF_NO_BUTTON = 0x4,
        TDCBF_CANCEL_BUTTON = 0x8,
        TDCBF_RETRY_BUTTON = 0x10,
        TDCBF_CLOSE_BUTTON = 0x20,
    }
}

namespace Windows.Win32.System.RestartManager
{
    public struct RM_UNIQUE_PROCESS
    {
        public uint dwProcessId;
        public global::System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }

    public unsafe struct RM_PROCESS_INFO
    {
        public RM_UNIQUE_PROCESS Process;
        public __char_256 strAppName;
        public fixed char strServiceShortName[64];
        public int ApplicationType;
        public uint AppStatus;
        public uint TSSessionId;
        public BOOL bRestartable;
    }

    /// <summary>A fixed WCHAR[256] field that prints as its null-terminated text.</summary>
    public unsafe struct __char_256
    {
        public fixed char Value[256];

        public override string ToString()
        {
            fixed (char* p = Value)
            {
                ReadOnlySpan<char> text = new(p, 256);
                int end = text.IndexOf('\0');
                return new string(end < 0 ? text : text[..end]);
            }
        }
    }
}

namespace Windows.Win32.System.Diagnostics.Debug
{
    public enum MINIDUMP_TYPE
    {
        MiniDumpNormal = 0,
    }

    /// <summary>The record and context are only passed on to the dump writer.</summary>
    public unsafe struct EXCEPTION_POINTERS
    {
        public void* ExceptionRecord;
        public void* ContextRecord;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct MINIDUMP_EXCEPTION_INFORMATION
    {
        public uint ThreadId;
        public EXCEPTION_POINTERS* ExceptionPointers;
        public BOOL ClientPointers;
    }
}

namespace Windows.Win32.System.ApplicationInstallationAndServicing
{
    [Flags]
    public enum INSTALLUILEVEL
    {
        INSTALLUILEVEL_NONE = 2,
        INSTALLUILEVEL_SOURCERESONLY = 0x100,
    }
}

namespace Windows.Win32.System.Environment
{
    /// <summary>The namespace is imported by the program, but nothing from it is called.</summary>
    internal static class NamespaceAnchor
    {
    }
}
