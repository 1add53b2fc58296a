namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// The connection protocols the program offers and the URL schemes it handles.
    /// </summary>
    public interface IProtocolsService
    {
        void Register();

        void SetDefaultHandlers();
    }
}
