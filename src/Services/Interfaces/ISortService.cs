namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// The property the bookmarks are sorted by ("nickname", "hostname" or "protocol") and its
    /// submenu.
    /// </summary>
    public interface ISortService : IMenu
    {
        string SortProperty { get; }
    }
}
