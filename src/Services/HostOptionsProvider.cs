namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Options offered by the bookmark editor; registered with the container for the editor panels.
/// </summary>
public class HostOptionsProvider
{
}
