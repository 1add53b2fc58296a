namespace ch.iterate.mountainduck.windows.Services;

/// <summary>
/// Time zones offered by the bookmark editor; registered with the container.
/// </summary>
public class TimezoneProvider
{
}
