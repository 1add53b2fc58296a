namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Restarts the program; registered with the container.
/// </summary>
public class RestartHelper
{
}
