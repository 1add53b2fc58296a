using System.Collections;

namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// A part of the tray menu. Menu yields the entries at each build, UpdateMenu refreshes the
    /// entries already built.
    /// </summary>
    public interface IMenu
    {
        IEnumerable Menu();

        void UpdateMenu();
    }
}
