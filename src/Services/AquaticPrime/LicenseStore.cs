namespace ch.iterate.mountainduck.windows.Services.AquaticPrime;

/// <summary>
/// Keeps the registration keys of the program; registered with the container.
/// </summary>
public class LicenseStore
{
}
