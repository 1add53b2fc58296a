namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// The recently mounted hosts shown in the history submenu.
    /// </summary>
    public interface IHistoryService : IMenu
    {
        void Load();
    }
}
