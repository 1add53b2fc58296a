// Stand-in for the CsWin32-generated Windows.Win32.Foundation types (the generator is not served):
// handles, BOOL, HRESULT, string pointers and WIN32_ERROR, laid out as in the Win32 headers.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    public readonly record struct HWND(nint Value)
    {
        public static explicit operator HWND(nint value) => new(value);
    }

    public readonly record struct HANDLE(nint Value)
    {
        public static explicit operator HANDLE(nint value) => new(value);
    }

    public readonly record struct BOOL(int Value)
    {
        public static implicit operator BOOL(bool value) => new(value ? 1 : 0);
        public static implicit operator bool(BOOL value) => value.Value != 0;
    }

    public readonly record struct HRESULT(int Value)
    {
        public bool Succeeded => Value >= 0;
        public HRESULT ThrowOnFailure()
        {
            Marshal.ThrowExceptionForHR(Value);
            return this;
        }
    }

    /// <summary>A pointer to a writable, null-terminated UTF-16 string.</summary>
    public readonly unsafe struct PWSTR
    {
        public readonly char* Value;
        public PWSTR(char* value) => Value = value;
        /// <summary>The span must not move while the pointer is used (stack or pinned memory).</summary>
        public static PWSTR DangerousFromSpan(ref Span<char> buffer) => new((char*)Unsafe.AsPointer(ref MemoryMarshal.GetReference(buffer)));
    }

    /// <summary>A pointer to a constant, null-terminated UTF-16 string.</summary>
    public readonly unsafe struct PCWSTR
    {
        public readonly char* Value;
        public PCWSTR(char* value) => Value = value;
        /// <summary>Copies the string to unmanaged memory that stays valid for the rest of the process.</summary>
        public static PCWSTR DangerousFromString(string value) => new((char*)Marshal.StringToHGlobalUni(value));
    }

    public enum WIN32_ERROR : uint
    {
        NO_ERROR = 0,
        ERROR_SUCCESS = 0,
        ERROR_MORE_DATA = 234,
        ERROR_SUCCESS_REBOOT_INITIATED = 1641,
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
        ERROR_SUCCESS_RESTART_REQUIRED = 3011,
    }
}
