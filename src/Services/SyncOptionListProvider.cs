namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Synchronisation options offered by the bookmark editor; registered with the container.
/// </summary>
public class SyncOptionListProvider
{
}
