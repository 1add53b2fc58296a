// Stand-in for the CsWin32-generated Windows.Win32.PInvoke class (the generator is not served):
// the Win32 functions the program calls, as [DllImport]s with the friendly overloads it uses.
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.ApplicationInstallationAndServicing;
using Windows.Win32.System.Com;
using Windows.Win32.System.Diagnostics.Debug;
using Windows.Win32.System.RestartManager;
using Windows.Win32.UI.WindowsAndMessaging;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using SafeHandle = System.Runtime.InteropServices.SafeHandle;

namespace Windows.Win32
{
    public static unsafe partial class PInvoke
    {
        public static readonly Guid DIID_DShellWindowsEvents = new("FE4106E0-399A-11D0-A48C-00A0C90A8F39");
        public static readonly Guid DIID_DWebBrowserEvents2 = new("34A715A0-6587-11D0-924A-0020AFC7AC4D");

        /// <summary>
        /// CsWin32 also marks its imports DefaultDllImportSearchPaths(System32), so their DLLs load
        /// only from the system folder; these imports lack that attribute and use the default
        /// search order.
        /// </summary>
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern BOOL SetProcessShutdownParameters(uint dwLevel, uint dwFlags);

        [DllImport("KERNEL32.dll", ExactSpelling = true)]
        public static extern uint GetCurrentThreadId();

        public static BOOL SetFileTime(SafeHandle hFile, FILETIME? lpCreationTime, FILETIME? lpLastAccessTime, FILETIME? lpLastWriteTime)
        {
            FILETIME c = lpCreationTime.GetValueOrDefault(), a = lpLastAccessTime.GetValueOrDefault(), w = lpLastWriteTime.GetValueOrDefault();
            return SetFileTime(hFile, lpCreationTime.HasValue ? &c : null, lpLastAccessTime.HasValue ? &a : null, lpLastWriteTime.HasValue ? &w : null);
        }

        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern BOOL SetFileTime(SafeHandle hFile, FILETIME* lpCreationTime, FILETIME* lpLastAccessTime, FILETIME* lpLastWriteTime);

        [DllImport("OLE32.dll", ExactSpelling = true)]
        public static extern HRESULT GetRunningObjectTable(uint reserved, out IRunningObjectTable pprot);

        [DllImport("OLE32.dll", ExactSpelling = true)]
        public static extern HRESULT CreateItemMoniker([MarshalAs(UnmanagedType.LPWStr)] string lpszDelim, [MarshalAs(UnmanagedType.LPWStr)] string lpszItem, out IMoniker ppmk);

        [DllImport("USER32.dll", EntryPoint = "RegisterDeviceNotificationW", ExactSpelling = true, SetLastError = true)]
        public static extern HDEVNOTIFY RegisterDeviceNotification(HANDLE hRecipient, void* NotificationFilter, REGISTER_NOTIFICATION_FLAGS Flags);

        [DllImport("USER32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern BOOL UnregisterDeviceNotification(HDEVNOTIFY Handle);

        public static BOOL MiniDumpWriteDump(SafeHandle hProcess, uint ProcessId, SafeHandle hFile, MINIDUMP_TYPE DumpType,
            MINIDUMP_EXCEPTION_INFORMATION? ExceptionParam, void* UserStreamParam, void* CallbackParam)
        {
            MINIDUMP_EXCEPTION_INFORMATION e = ExceptionParam.GetValueOrDefault();
            return MiniDumpWriteDump(hProcess, ProcessId, hFile, DumpType, ExceptionParam.HasValue ? &e : null, UserStreamParam, CallbackParam);
        }

        [DllImport("DbgHelp.dll", ExactSpelling = true, SetLastError = true)]
        private static extern BOOL MiniDumpWriteDump(SafeHandle hProcess, uint ProcessId, SafeHandle hFile, MINIDUMP_TYPE DumpType,
            MINIDUMP_EXCEPTION_INFORMATION* ExceptionParam, void* UserStreamParam, void* CallbackParam);

        /// <summary>The reserved session flags are passed as zero.</summary>
        public static WIN32_ERROR RmStartSession(out uint pSessionHandle, PWSTR strSessionKey) => RmStartSession(out pSessionHandle, 0, strSessionKey);

        [DllImport("rstrtmgr.dll", ExactSpelling = true)]
        private static extern WIN32_ERROR RmStartSession(out uint pSessionHandle, uint dwSessionFlags, PWSTR strSessionKey);

        [DllImport("rstrtmgr.dll", ExactSpelling = true)]
        public static extern WIN32_ERROR RmEndSession(uint dwSessionHandle);

        public static WIN32_ERROR RmRegisterResources(uint dwSessionHandle, ReadOnlySpan<PCWSTR> rgsFileNames, ReadOnlySpan<RM_UNIQUE_PROCESS> rgApplications, ReadOnlySpan<PCWSTR> rgsServiceNames)
        {
            fixed (PCWSTR* files = rgsFileNames)
            fixed (RM_UNIQUE_PROCESS* apps = rgApplications)
            fixed (PCWSTR* services = rgsServiceNames)
            {
                return RmRegisterResources(dwSessionHandle, (uint)rgsFileNames.Length, files, (uint)rgApplications.Length, apps, (uint)rgsServiceNames.Length, services);
            }
        }

        [DllImport("rstrtmgr.dll", ExactSpelling = true)]
        private static extern WIN32_ERROR RmRegisterResources(uint dwSessionHandle, uint nFiles, PCWSTR* rgsFileNames, uint nApplications, RM_UNIQUE_PROCESS* rgApplications, uint nServices, PCWSTR* rgsServiceNames);

        /// <summary>The buffer's length is passed in as its capacity; pnProcInfo returns the count filled.</summary>
        public static WIN32_ERROR RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, out uint pnProcInfo, Span<RM_PROCESS_INFO> rgAffectedApps, out uint lpdwRebootReasons)
        {
            pnProcInfo = (uint)rgAffectedApps.Length;
            fixed (RM_PROCESS_INFO* apps = rgAffectedApps)
            {
                return RmGetList(dwSessionHandle, out pnProcInfoNeeded, ref pnProcInfo, apps, out lpdwRebootReasons);
            }
        }

        [DllImport("rstrtmgr.dll", ExactSpelling = true)]
        private static extern WIN32_ERROR RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, RM_PROCESS_INFO* rgAffectedApps, out uint lpdwRebootReasons);

        [DllImport("msi.dll", ExactSpelling = true)]
        public static extern INSTALLUILEVEL MsiSetInternalUI(INSTALLUILEVEL dwUILevel, HWND* phWnd);

        [DllImport("msi.dll", EntryPoint = "MsiInstallProductW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern uint MsiInstallProduct(string szPackagePath, string szCommandLine);
    }
}
