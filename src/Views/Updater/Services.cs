using Microsoft.Extensions.DependencyInjection;

namespace ch.iterate.mountainduck.windows.Views.Updater
{
    /// <summary>
    /// Registration point for the updater's views. The update checker here reports through the
    /// tray menu item and notifications only, so there is no view to register.
    /// </summary>
    public static class Services
    {
        public static void RegisterUpdaterViews(this IServiceCollection services)
        {
        }
    }
}
