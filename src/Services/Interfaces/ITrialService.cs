using ch.cyberduck.core.aquaticprime;

namespace ch.iterate.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// Checks the licence at start and ends the countdown to quit once a valid key is installed.
    /// </summary>
    public interface ITrialService
    {
        void register(License license);

        void unregister();
    }
}
