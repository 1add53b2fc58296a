// Stand-in for the maker's .NET core helpers (Ch.Cyberduck.Core.Utils): whether the process runs
// as a packaged (Store) app.
using System;
using System.Runtime.InteropServices;

namespace Ch.Cyberduck.Core
{
    public static class Utils
    {
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        /// <summary>True when the process has a package identity. Asked once.</summary>
        public static bool IsRunningAsUWP { get; } = HasPackageIdentity();

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, char[] packageFullName);

        private static bool HasPackageIdentity()
        {
            try
            {
                int length = 0;
                return GetCurrentPackageFullName(ref length, null) != APPMODEL_ERROR_NO_PACKAGE;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
