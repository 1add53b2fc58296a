// Stand-in for the CsWin32-generated Windows.Win32.UI.Shell types (the generator is not served):
// the ShellWindows coclass, IShellWindows, IWebBrowser2 and the two event dispinterfaces, with
// their real CLSID/IIDs and DISPIDs. Vtable slots before the called ones are kept as placeholders.
using System.Runtime.InteropServices;

namespace Windows.Win32.UI.Shell
{
    [ComImport, Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")]
    public class ShellWindows
    {
    }

    [ComImport, Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IShellWindows
    {
        /// <summary>
        /// Only Count and Item are declared; the real interface continues after them with _NewEnum,
        /// Register, Revoke, FindWindowSW and others.
        /// </summary>
        int Count { get; }
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item(object index);
    }

    /// <summary>The browser of one shell window (IWebBrowser, IWebBrowserApp, IWebBrowser2 slots in order).</summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWebBrowser2
    {
        void GoBack(); void GoForward(); void GoHome(); void GoSearch();
        void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
        void Refresh(); void Refresh2(ref object Level); void Stop();
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Document { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        short TopLevelContainer { get; }
        string Type { get; }
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        string LocationName { get; }
        string LocationURL { get; }
        short Busy { get; }
        void Quit();
        void ClientToWindow(ref int pcx, ref int pcy);
        void PutProperty(string Property, object vtValue);
        object GetProperty(string Property);
        string Name { get; }
        /// <summary>
        /// The declarations stop at HWND; the real interface goes on with FullName, Path, Visible
        /// and the IWebBrowser2 members such as Navigate2.
        /// </summary>
        nint HWND { get; }
    }

    [ComImport, Guid("FE4106E0-399A-11D0-A48C-00A0C90A8F39"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DShellWindowsEvents
    {
        [DispId(200)] void WindowRegistered(int lCookie);
        [DispId(201)] void WindowRevoked(int lCookie);
    }

    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWebBrowserEvents2
    {
        [DispId(252)] void NavigateComplete2([MarshalAs(UnmanagedType.IDispatch)] object pDisp, in string URL);
        [DispId(259)] void DocumentComplete([MarshalAs(UnmanagedType.IDispatch)] object pDisp, in string URL);
    }
}
