// Stand-in for the maker's .NET service libraries (MountainDuck.Interfaces, MountainDuck.Core.*):
// the COM interface the running instance publishes, the drive-change event and the service
// interfaces the filesystems are given.
using System;
using System.Runtime.InteropServices;

namespace MountainDuck.Interfaces
{
    /// <summary>Published by the running instance in the running object table; a second start
    /// hands its arguments over through these calls.</summary>
    [ComVisible(true)]
    [Guid("92f48b87-e256-43bb-94b7-d25c51049b8f")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMountainDuckApplication
    {
        void NewInstance();

        bool UrlHandler(string uri);

        void QuickConnect(string uri);

        void QueryProperty(string propertyName);

        void SetProperty(string propertyName, string value);
    }
}

namespace MountainDuck.Core.Events
{
    public class DriveChangedEventArgs : EventArgs
    {
        public DriveChangedEventArgs(string letter)
        {
            Letter = letter;
        }

        /// <summary>Root of the drive, e.g. "X:\".</summary>
        public string Letter { get; }
    }
}

namespace MountainDuck.Core.Services.Interfaces
{
    using MountainDuck.Core.Events;

    /// <summary>Reports removed drives whose letter was switched on through Filter.</summary>
    public interface IDriveService
    {
        event EventHandler<DriveChangedEventArgs> DriveRemoved;

        void Filter(char letter, bool filter);
    }

    /// <summary>Overlay icons for mounted volumes; handed to the filesystems, which never call it.</summary>
    public interface IMountIconService
    {
    }
}

namespace MountainDuck.Core.RpcService
{
    // The program imports this namespace of the service-host library but uses none of its types.
    internal static class Namespace
    {
    }
}
