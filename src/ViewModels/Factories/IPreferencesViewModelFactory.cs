using ch.iterate.mountainduck.windows.ViewModels.Preferences;

namespace ch.iterate.mountainduck.windows.ViewModels.Factories;

/// <summary>
/// Builds the preferences pages' view models (implemented by AddAutoFactory).
/// </summary>
public interface IPreferencesViewModelFactory
{
    AutostartViewModel CreateAutostart();

    BandwidthViewModel CreateBandwidth();

    ConnectionViewModel CreateConnection();

    CryptomatorViewModel CreateCryptomator();

    VersionsViewModel CreateVersions();
}
