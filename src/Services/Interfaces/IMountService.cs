using System;
using ch.cyberduck.core;
using ch.iterate.mountainduck.service;

namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// Mounts hosts as drives, unmounts them and tells listeners about both.
    /// </summary>
    public interface IMountService
    {
        event EventHandler<Host> Mounted;

        event EventHandler<Host> Unmounted;

        void Disconnect(Host bookmark, bool delete, bool await);

        bool IsMounted(Host host);

        void Mount(Host host);

        void Mount(Host host, MountService.RevealCallback reveal);

        /// <summary>
        /// Adds the registry listeners and reconnects the sessions saved at the last quit.
        /// </summary>
        void Restore();

        void Reveal(Host host);

        void Reveal(Local directory);

        void Terminal(Host bookmark);

        /// <summary>
        /// Asks about every busy mount; false when the user declined any.
        /// </summary>
        bool TryDisconnectAll();
    }
}
