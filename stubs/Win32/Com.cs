// Stand-in for the CsWin32-generated Windows.Win32.System.Com interfaces (the generator is not
// served): running object table, monikers and connection points with their real IIDs. Slots that
// are never called keep their place in the vtable with the native signature.
using System;
using System.Runtime.InteropServices;

namespace Windows.Win32.System.Com
{
    /// <summary>Passed through only; no IMoniker method is called.</summary>
    [ComImport, Guid("0000000F-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMoniker
    {
    }

    [ComImport, Guid("00000010-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRunningObjectTable
    {
        void Register(uint grfFlags, [MarshalAs(UnmanagedType.IUnknown)] object punkObject, IMoniker pmkObjectName, out uint pdwRegister);
        void Revoke(uint dwRegister);
        [PreserveSig] int IsRunning(IMoniker pmkObjectName);
        void GetObject(IMoniker pmkObjectName, [MarshalAs(UnmanagedType.IUnknown)] out object ppunkObject);
    }

    [ComImport, Guid("B196B284-BAB4-101B-B69C-00DD010EF7EB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionPointContainer
    {
        void EnumConnectionPoints([MarshalAs(UnmanagedType.IUnknown)] out object ppEnum);
        void FindConnectionPoint(in Guid riid, out IConnectionPoint ppCP);
    }

    [ComImport, Guid("B196B286-BAB4-101B-B69C-00DD010EF7EB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionPoint
    {
        void GetConnectionInterface(out Guid pIID);
        void GetConnectionPointContainer(out IConnectionPointContainer ppCPC);
        void Advise([MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, out uint pdwCookie);
        void Unadvise(uint dwCookie);
    }
}
