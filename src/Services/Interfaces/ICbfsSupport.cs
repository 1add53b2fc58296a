namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// Makes sure the file system driver is installed in the version the program needs and
    /// initialized before a drive is mounted.
    /// </summary>
    public interface ICbfsSupport
    {
        void Setup(callback.CBFSConnect.Cbfs cbfs);
    }
}
